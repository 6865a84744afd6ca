/*
 * Handles collisions against this zone: unless the game is over, not yet begun, or the bunny is in
 * safeChecking, it applies the bunny's default collision handling and ends the game when a live
 * bird hits, except right after the queen is killed.
 */
using System;
using UnityEngine;







public class GameOverZoneController : MonoBehaviour
{
	public GameObject bunny;
	BunnyController bunnyController;
	void Start () {
		bunnyController = bunny.GetComponent<BunnyController>();
	}
	
	void OnCollisionEnter2D (Collision2D collision) {
		string tag = collision.collider.tag;
		if (Manager.Instance.isGameOver||bunnyController.safeChecking||!Manager.Instance.isBegan) return;
			bunnyController.DefaultCollision(collision);
		
		
		// bird?
		if (tag.Equals("Bird")&&!bunnyController.justKilledQueen) {
			BirdController birdController = collision.collider.GetComponent<BirdController>();
			if (!birdController.isDead) {
				bunnyController.GameOver(); 
			}
		}
		
		
		
		
		
		
		
		
	}
}
