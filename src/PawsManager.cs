/*
 * Handles 2D collisions on the bunny's paws, ignoring them once the game is over. It first applies
 * the bunny's default collision handling. For a live object tagged "Bird", it marks the bird dead,
 * then either kills the whole parent formation in a coroutine if the bird is a queen or kills just
 * that bird.
 */
using UnityEngine;

public class PawsManager : MonoBehaviour {

	public GameObject bunny;
	private BunnyController bunnyController;

	// Use this for initialization
	void Start () {
		bunnyController = bunny.GetComponent<BunnyController>();
	}
	
	void OnCollisionEnter2D(Collision2D collision) {		
		if(Singleton<Manager>.Instance.isGameOver) return;
		
		bunnyController.DefaultCollision(collision);

		string hitTag = collision.collider.tag;
		
		if(hitTag.Equals("Bird")) {
			BirdController birdController = collision.collider.GetComponent<BirdController>();
			
			// The isDead check means a second contact with the same bird only resets the jump
			// count.
			if(!birdController.isDead) {
				birdController.isDead = true;
				if(birdController.isQueen) {
					Transform formation = collision.collider.transform.parent;
					StartCoroutine(bunnyController.KillAllBirdsInFormation(formation));
				} else {
					bunnyController.KillBird(collision.gameObject);
				}
			}
			// Runs on every bird hit, dead or alive.
			bunnyController.jumpCount = 0;
		}
	}
}
