using UnityEngine;

/// <summary>
/// The spotlight over the replay button.
/// </summary>
public class SpotlightFocus : MonoBehaviour {

	public void Fade (bool show) {
		gameObject.SetActive(show);
	}
}
