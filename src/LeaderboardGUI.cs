/*
 * Opening the leaderboard clears the list and, unless offline, requests scores from seconds since
 * midnight UTC. Fetch replaces the list when an error-free reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists today's scores from the score server while open.
/// </summary>
public class LeaderboardGUI : MonoBehaviour {
	public bool isOpen;
	public int rows = 10;
	List<ScoreEntry> scoreList = new List<ScoreEntry>();

	public void ShowDialog () {
		gameObject.SetActive(true);
		isOpen = true;
		// Clearing first means an offline or failed fetch shows an empty board, not the previous
		// one.
		scoreList = new List<ScoreEntry>();
		if (Manager.Instance.NoInternet()) return;
		DateTime now = DateTime.UtcNow;
		// Seconds since midnight UTC, as in GameOverController.Open.
		int ts = (int)now.Subtract(now.Date).TotalSeconds;
		StartCoroutine(Fetch(new WWW(Main.main.scoreServer+"?from_ts="+ts)));
	}

	public void HideDialog () {
		isOpen = false;
		gameObject.SetActive(false);
	}

	IEnumerator Fetch (WWW www) {
		yield return www;
		if (www.error == null) scoreList = ScoreEntry.jsonToEntries(www.text);
		else Debug.Log("WWW Error: " + www.error);
	}

	void OnGUI () {
		if (!isOpen) return;
		float h = Screen.height / 16f;
		for (int i = 0; i < scoreList.Count && i < rows; i++) {
			ScoreEntry e = scoreList[i];
			// Each row is a sixteenth of the screen high, and the first row starts three rows
			// down.
			GUI.Label(new Rect(Screen.width * 0.2f, h * (i + 3), Screen.width * 0.6f, h), (i + 1) + ". " + e.name + "  " + (e.coins + e.kills));
		}
	}
}
