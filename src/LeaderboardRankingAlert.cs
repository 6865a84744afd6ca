using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Shows the round's rank among today's scores and pops in when the round makes the board.
/// </summary>
public class LeaderboardRankingAlert : MonoBehaviour {
	public List<ScoreEntry> scoreList;
	public int boardSize = 10;

	public void Refresh () {
		if (scoreList == null) return;
		int total = Manager.Instance.coins + Manager.Instance.kills;
		int rank = 1 + scoreList.FindAll(e => e.coins + e.kills > total).Count;
		GetComponent<TextMesh>().text = "#" + rank + " today";
		if (rank <= boardSize) {
			Manager.Instance.justGotRanked = true;
			ScaleTo(Vector3.one);
		}
	}

	public void HideRank () {
		ScaleTo(Vector3.zero);
	}

	public void KillTween () {
		HOTween.Kill(transform);
	}

	void ScaleTo (Vector3 scale) {
		HOTween.Kill(transform);
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseInOutSine));
	}
}
