using UnityEngine;

public class OutlineUpdater : MonoBehaviour {

	/// <summary>
	/// Copies this TextMesh's text to the outline TextMeshes under it.
	/// </summary>
	public void UpdateOutline () {
		TextMesh text = GetComponent<TextMesh> ();
		foreach (TextMesh outline in GetComponentsInChildren<TextMesh> ()) {
			outline.text = text.text;
		}
	}
}
