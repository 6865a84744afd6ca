using System;
using System.IO;
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;

public class GameOverTests : Play
{
	/// <summary>
	/// WWW completes the request before it returns, so the score is stored when this returns.
	/// </summary>
	static void Post(string serverUrl, string name, int kills, int coins)
	{
		var form = new WWWForm();
		form.AddField("name", name);
		form.AddField("kills", kills);
		form.AddField("coins", coins);
		Assert.Null(new WWW(serverUrl + "/scores", form).error);
	}

	static string Text(string name) => Find(name).GetComponent<TextMesh>().text;

	[Fact]
	public void TheWindowCountsUpKeepsTheHiscoreAndCoinsAndPostsAndRanksTheScore()
	{
		// The server ranks by coins + kills: ann's 18 sits above and bob's 1 below this run's 3 +
		// 2 = 5, so the run should come second; the saved best of 4 is below 5 and must be
		// replaced.
		Post(url, "ann", 9, 9);
		Post(url, "bob", 0, 1);
		PlayerPrefs.SetString("NickName", "eve");
		PlayerPrefs.SetInt("score", 4);
		M.data.totalCoins = 10;
		Do("load 1");
		Do("tap");
		M.touchedBarOnce = true;
		M.coins = 3;
		M.kills = 2;
		Do("wait 2");
		Assert.Equal("4", Text("Best"));
		// Between 3.7 and 4.7 seconds the total is still counting toward 5, so only a range is
		// checked.
		Do("wait 1.7");
		Assert.InRange(int.Parse(Text("Total")), 1, 4);
		Do("wait 1");
		Assert.Equal("5", Text("Total"));
		Assert.Equal("5", Text("Best"));
		Assert.Equal(5, PlayerPrefs.GetInt("score"));
		Assert.Equal(13, M.data.totalCoins);
		// Dropping the data and loading it again shows the 13 coins reached the save file, not
		// only memory.
		M.data = null;
		SaveLoad.Load();
		Assert.Equal(13, M.data.totalCoins);
		Assert.Equal(new[] { "ann 9 9", "eve 2 3", "bob 0 1" }, TodaysScores());
		Assert.Equal("#2 today", Text("Rank"));
		Assert.True(M.justGotRanked);
		Assert.Equal(1, Find("Rank").transform.localScale.x);
	}

	[Fact]
	public void AScoreEqualToTheBestIsNoNewHiscore()
	{
		PlayerPrefs.SetInt("score", 5);
		LoseRound(3, 2);
		Assert.False(Find("GameOver").GetComponent<GameOverController>().newHiscore);
		Assert.Equal("5", Text("Best"));
	}

	[Fact]
	public void ShareAsksForANicknamePostsLogsInSharesAndOpensTheLeaderboard()
	{
		LoseRound(3, 0);
		Assert.Empty(TodaysScores());
		var log = new StringWriter();
		// Console output is captured to catch the share's FeedShare line, and is restored in the
		// finally.
		var console = Console.Out;
		Console.SetOut(log);
		try
		{
			Do("send GameOver ShareClick");
			Do("wait 1.2");
			var dialog = Find("Dialog").GetComponent<InputDialog>();
			Assert.True(dialog.isOpen);
			Assert.Contains("Please enter a nickname for posting the worldwide score.", UnityStandIn.Engine.Drawn);
			Assert.Contains("[" + dialog.defaultValue + "]", UnityStandIn.Engine.Drawn);
			Rect field = dialog.convertedRectTF;
			// The dialog's rect has y growing downward while tap counts y from the bottom, so the
			// field's center is flipped: a field at y 300, 40 high, is tapped at 640 - 300 - 20 =
			// 320.
			Do($"tap {field.x + field.width / 2} {Screen.height - field.y - field.height / 2}");
			Do("type bob");
			Do("send Dialog OkClick");
			Do("wait 1.2");
		}
		finally { Console.SetOut(console); }
		Assert.Equal("bob", PlayerPrefs.GetString("NickName"));
		Assert.Equal(new[] { "bob 0 3" }, TodaysScores());
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		Assert.Contains("FeedShare: New hiscore! I just got 3 coins!", log.ToString());
		Assert.Contains("1. bob  3", UnityStandIn.Engine.Drawn);
		Assert.Null(Find("Dialog"));
		Do("send Leaderboard HideDialog");
		Assert.Null(Find("Leaderboard"));
	}

	[Fact]
	public void AnEmptyNicknameFallsBackToTheOfferedOneWhichLaterRoundsUseWithoutAsking()
	{
		LoseRound(1, 1);
		Do("send GameOver ShareClick");
		Do("wait 1.2");
		var dialog = Find("Dialog").GetComponent<InputDialog>();
		string offered = dialog.defaultValue;
		Rect field = dialog.convertedRectTF;
		Do($"tap {field.x + 1} {Screen.height - field.y - 1}");
		Assert.Equal("", dialog.currentValue);
		Do("send Dialog OkClick");
		Do("wait 1.2");
		Assert.Equal(offered, PlayerPrefs.GetString("NickName"));
		Do("send Leaderboard HideDialog");

		// This run posts on its own with the stored name; ordered by coins + kills, its 4 comes
		// before the first run's 2.
		LoseRound(2, 2);
		Assert.Equal(new[] { offered + " 2 2", offered + " 1 1" }, TodaysScores());
		Do("send GameOver ShareClick");
		Assert.False(Find("GameOver").GetComponent<GameOverController>().inputDialog.isShowing);
		Assert.NotNull(Find("Leaderboard"));
	}

	[Fact]
	public void AWatchedAdRevivesTheRabbitOnABarOnceARun()
	{
		LoseRoundAmongBars();
		Assert.True(Find("Spotlight").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("instantreplay_balloon_shown"));
		Do("send Replay InstantReplayVideo");
		Assert.Equal(1, Time.timeScale);
		Do("wait 0.6");
		Assert.Equal(0, Find("GameOver").transform.localScale.x);
		Assert.False(M.isGameOver);
		Assert.NotNull(Find("Hand"));
		Do("wait 3");
		Assert.False(Bunny.safeChecking);
		// The bar within 1.25 of x = -3 is the one the rabbit rests on, 0.7 above its y to one
		// decimal place.
		var bar = Bars.Single(b => Mathf.Abs(b.transform.position.x + 3) < 1.25f);
		Assert.Equal(bar.transform.position.y + 0.7f, Find("Rabbit").transform.position.y, 1);
		Do("wait 1");
		Assert.Equal(bar.transform.position.y + 0.7f, Find("Rabbit").transform.position.y, 1);
		Assert.False(Find("Bars").GetComponent<BarsManager>().moving);

		Do("tap");
		Assert.True(M.isBegan);
		Assert.True(Find("Bars").GetComponent<BarsManager>().moving);
		Assert.True(Find("Barriers").GetComponent<BarrierManager>().active);
		Place("Barrier", -2.5f, Find("Rabbit").transform.position.y);
		Do("wait 0.1");
		Assert.True(M.isGameOver);
		Do("wait 3");
		// After the second loss in the run the button is off and the replay command answers
		// disabled: the revive works once a run.
		Assert.False(Find("Replay").GetComponent<BoxCollider>().enabled);
		Assert.Equal("disabled\n", Player.Do("send Replay InstantReplayVideo"));
	}

	[Fact]
	public void TheReplayButtonIsDisabledWithNoAdReady()
	{
		HZIncentivizedAd.ready = false;
		LoseRound();
		var replay = Find("Replay");
		Assert.False(replay.GetComponent<BoxCollider>().enabled);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), replay.GetComponent<tk2dSlicedSprite>().color);
		Assert.False(Find("GameOver").transform.Find("Spotlight").gameObject.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("instantreplay_balloon_shown"));
	}

	static void LoseRoundAmongBars()
	{
		// Unlike LoseRound, the rabbit jumps again once the flag is set, and the run must end
		// within those 2 seconds.
		Do("load 1");
		Do("tap");
		Do("wait 2");
		M.touchedBarOnce = true;
		Do("tap");
		Do("wait 2");
		Assert.True(M.isGameOver);
		Do("wait 3");
	}
}
