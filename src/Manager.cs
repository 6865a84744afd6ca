using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared state of the game, kept across scene loads: the run's flags and counters, the save data and the
/// sound setting.
/// </summary>
public class Manager : Singleton<Manager> {

	public int queen;
	public bool isBegan;
	public bool isGameOver;
	public bool touchedBarOnce;
	public float lastBarHeight;
	public bool birdsAdded;
	public bool justGotRanked;
	public int coins;
	public int kills;
	public bool isInstantReplay;
	public bool blockInstantReplay;
	public float highestBar;
	public bool soundMuted;
	public SaveData data;
	public int itemVersion;
	public string FBUserID;
	public List<string> fbPerms = new List<string> { "public_profile" };
	public GameObject music;

	protected override void Awake () {
		base.Awake ();
		SaveLoad.Load ();
	}

	public void PauseGame () {
		SetAllBars (false);
	}

	public void ResumeGame () {
		SetAllBars (true);
	}

	public void SetAllBars (bool moving) {
		GameObject bars = GameObject.Find ("Bars");
		if (bars != null) {
			bars.GetComponent<BarsManager> ().moving = moving;
		}
	}

	public void SetMute (bool muted) {
		soundMuted = muted;
		if (music != null) {
			music.GetComponent<AudioSource> ().mute = muted;
		}
	}

	public bool NoInternet () {
		return Application.internetReachability == NetworkReachability.NotReachable;
	}

	public static void DeleteDirectory (string path) {
		Directory.Delete (path, true);
	}

	public string hiscoreString (int score) {
		return "New hiscore: " + score;
	}

	/// <summary>
	/// No analytics service is named, so the event is only logged.
	/// </summary>
	public void PostDefaultEvent (string name) {
		Debug.Log ("Event: " + name);
	}

	/// <summary>
	/// The GUI rect (y downward, in pixels) of the object's renderer bounds as the camera sees them.
	/// </summary>
	public static Rect GUIRectWithObject (GameObject go, Camera camera) {
		Bounds b = go.GetComponent<Renderer> ().bounds;
		Vector3 min = camera.WorldToScreenPoint (b.min);
		Vector3 max = camera.WorldToScreenPoint (b.max);
		return new Rect (min.x, Screen.height - max.y, max.x - min.x, max.y - min.y);
	}
}
