using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The row of bars: placed from the right edge of the view, moved left while moving is set, and each bar
/// that leaves the view on the left is moved past the last one, with a new height and its coins back.
/// </summary>
public class BarsManager : MonoBehaviour {

	public GameObject barPrototype;
	public int count = 6;
	// Between the centres of two neighbouring bars.
	public float gap = 4f;
	public float speed = 3f;
	// The most a bar's height differs from the one placed before it.
	public float maxStep = 1f;
	public float minHeight = -2f;
	public float maxHeight = 0.5f;
	public bool moving = true;

	private List<GameObject> bars = new List<GameObject> ();

	public void AddBars () {
		while (bars.Count < count) {
			GameObject bar = Instantiate (barPrototype);
			bar.transform.parent = transform;
			bar.SetActive (true);
			Place (bar);
			bars.Add (bar);
		}
	}

	/// <summary>
	/// The first bar goes just past the right edge of the view, each next one a gap past the last.
	/// </summary>
	void Place (GameObject bar) {
		float x = Camera.main.ViewportToWorldPoint (new Vector3 (1, 0, 0)).x + gap / 2;
		if (bars.Count > 0) {
			x = bars[bars.Count - 1].transform.position.x + gap;
		}
		Manager manager = Singleton<Manager>.Instance;
		float height = Mathf.Clamp (manager.lastBarHeight + Random.Range (-maxStep, maxStep), minHeight, maxHeight);
		bar.transform.position = new Vector3 (x, height, barPrototype.transform.position.z);
		manager.lastBarHeight = height;
		if (height > manager.highestBar) {
			manager.highestBar = height;
		}
	}

	void Update () {
		if (!moving || bars.Count == 0) {
			return;
		}
		foreach (GameObject bar in bars) {
			bar.transform.position -= new Vector3 (speed * Time.deltaTime, 0, 0);
		}

		GameObject first = bars[0];
		float rightEdge = first.transform.position.x + first.GetComponent<BoxCollider2D> ().size.x / 2;
		if (Camera.main.WorldToViewportPoint (new Vector3 (rightEdge, 0, 0)).x < 0) {
			bars.RemoveAt (0);
			Place (first);
			foreach (CoinController coin in first.GetComponentsInChildren<CoinController> (true)) {
				coin.ResetCoin ();
			}
			bars.Add (first);
		}
	}
}
