using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brings the bird formations and barriers under this object in from the right of the view, one every few
/// seconds while active, and moves the ones on their way left at the bars' speed.
/// </summary>
public class BarrierManager : MonoBehaviour {

	public bool active = true;
	public float interval = 3f;
	public float heightAboveBars = 1.5f;
	// How far past the right edge a child is placed, and past the left edge before it counts as gone.
	public float margin = 2f;

	private BarsManager bars;
	private bool checking;

	public IEnumerator BarrierCheck (BarsManager bars) {
		// A replay's first tap starts a second check; the one already running carries on alone.
		if (checking) {
			yield break;
		}
		checking = true;
		this.bars = bars;
		while (this != null) {
			yield return new WaitForSeconds (interval);
			if (active) {
				BringIn ();
			}
		}
	}

	bool IsGone (Transform child) {
		return !child.gameObject.activeSelf || Camera.main.WorldToViewportPoint (new Vector3 (child.position.x + margin, 0, 0)).x < 0;
	}

	void BringIn () {
		Manager manager = Singleton<Manager>.Instance;
		int score = manager.coins + manager.kills;
		List<Transform> ready = new List<Transform> ();
		foreach (Transform child in transform) {
			FormationController formation = child.GetComponent<FormationController> ();
			bool allowed = formation == null || !formation.scoreContraint
				|| (score >= formation.availableAfterScore && score <= formation.availableBeforeScore);
			if (allowed && IsGone (child)) {
				ready.Add (child);
			}
		}
		if (ready.Count == 0) {
			return;
		}

		Transform next = ready[Random.Range (0, ready.Count)];
		// Activated first, so that birds never shown before have recorded their places in Awake.
		next.gameObject.SetActive (true);
		FormationController fc = next.GetComponent<FormationController> ();
		if (fc != null) {
			fc.RestorePositions ();
			manager.birdsAdded = true;
		}
		float x = Camera.main.ViewportToWorldPoint (new Vector3 (1, 0, 0)).x + margin;
		next.position = new Vector3 (x, manager.lastBarHeight + heightAboveBars, next.position.z);
	}

	void Update () {
		if (!active || bars == null) {
			return;
		}
		foreach (Transform child in transform) {
			if (!IsGone (child)) {
				child.position -= new Vector3 (bars.speed * Time.deltaTime, 0, 0);
			}
		}
	}
}
