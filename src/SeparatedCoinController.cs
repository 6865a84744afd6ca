using UnityEngine;

public class SeparatedCoinController : MonoBehaviour {

	public AudioSource coinSound;

	public GameObject bunny;
	
	public float deadSpeed;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Drifts left at deadSpeed units per second.
		transform.position -= new Vector3(deadSpeed * Time.fixedDeltaTime, 0, 0);
		
		// The right edge is x plus half the X scale. The coin is removed once that edge passes the
		// screen's left side.
		Vector3 coinViewport = Camera.main.WorldToViewportPoint(new Vector3(transform.position.x + transform.localScale.x / 2, transform.position.y, 0));
		if (coinViewport.x < 0) {
			Destroy(this.gameObject);
			return;
		}
		
		Bounds coinBounds = GetComponent<Renderer>().bounds;
		// Z is zeroed on both boxes so that only X and Y overlap counts.
		coinBounds.center = new Vector3(coinBounds.center.x, coinBounds.center.y, 0);
		Bounds bunnyBounds = bunny.GetComponent<Renderer>().bounds;
		bunnyBounds.center = new Vector3(bunnyBounds.center.x, bunnyBounds.center.y, 0);
		
		if(coinBounds.Intersects(bunnyBounds)) {
			// Destroy takes effect at frame end, so the count and sound below still run.
			Destroy(this.gameObject);
			// Disabled, the coin is not counted again by a later fixed step of the same frame.
			enabled = false;
			Singleton<Manager>.Instance.coins++;
			
			if(!Singleton<Manager>.Instance.soundMuted) {
				coinSound.Play();
			}
		}
	}
	
}
