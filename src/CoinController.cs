/*
 * Collects the coin when its renderer bounds overlap the bunny's, with both centres flattened to z
 * 0 so depth does not block the test. Deactivation counts it once until ResetCoin.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
	public AudioSource coinSound;
	public GameObject bunny;

	void FixedUpdate()
	{
		if (GetComponent<Renderer>().enabled == false || Singleton<Manager>.Instance.isGameOver)
		{
			return;
		}

		Bounds bounds = GetComponent<Renderer>().bounds;
		bounds.center = new Vector3(bounds.center.x, bounds.center.y, 0);

		Bounds bunnyBounds = bunny.GetComponent<Renderer>().bounds;
		bunnyBounds.center = new Vector3(bunnyBounds.center.x, bunnyBounds.center.y, 0);

		if (bounds.Intersects(bunnyBounds))
		{
			gameObject.SetActive(false);
			Singleton<Manager>.Instance.coins++;
			if (!Singleton<Manager>.Instance.soundMuted)
			{
				coinSound.Play();
			}
		}
	}

	public void ResetCoin()
	{
		gameObject.SetActive(true);
	}
}
