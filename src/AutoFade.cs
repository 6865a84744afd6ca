using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the screen to a colour, loads a scene by build index, fades back, then removes itself. One fade runs
/// at a time: a call while one runs is ignored.
/// </summary>
public class AutoFade : MonoBehaviour {

	private static AutoFade fader;

	private Color color;
	private float alpha;

	public static void LoadLevel (int level, float fadeOutTime, float fadeInTime, Color color) {
		if (fader != null) {
			return;
		}
		GameObject go = new GameObject ("AutoFade");
		// The fader lives on through the load to fade the new scene in.
		DontDestroyOnLoad (go);
		fader = go.AddComponent<AutoFade> ();
		fader.color = color;
		fader.StartCoroutine (fader.Fade (level, fadeOutTime, fadeInTime));
	}

	IEnumerator Fade (int level, float fadeOutTime, float fadeInTime) {
		while (alpha < 1) {
			yield return new WaitForEndOfFrame ();
			alpha = Mathf.Min (1, alpha + Time.deltaTime / fadeOutTime);
		}
		SceneManager.LoadScene (level);
		while (alpha > 0) {
			yield return new WaitForEndOfFrame ();
			alpha = Mathf.Max (0, alpha - Time.deltaTime / fadeInTime);
		}
		Destroy (gameObject);
	}

	void OnGUI () {
		color.a = alpha;
		GUI.color = color;
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
	}
}
