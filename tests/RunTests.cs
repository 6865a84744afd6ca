/*
 * Scripted play-throughs of the running game check its behaviour: scrolling and recycled bars, the
 * two-jump limit, stomping birds, obstacles ending the run, menus, power-ups and parallax cameras.
 * Every test starts from "load 1", either directly or through JumpToTheTop. The expected values
 * come from timing. The waits are chosen against when the bars arrive and how fast things move, so
 * changing speeds or delays shifts these numbers.
 */
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class RunTests : Play
{
	[Fact]
	public void FirstTapHidesTheHandAndBarsComeInThenScrollAndRecycle()
	{
		Do("load 1");
		Do("tap");
		Assert.Null(Find("Hand"));
		// At 1.4 s after the first tap there are no bars yet, and by 1.6 s all six are in.
		Do("wait 1.4");
		Assert.Empty(Bars);
		Do("wait 0.2");
		Assert.Equal(6, Bars.Length);
		var first = Bars[0];
		float x = first.transform.position.x;
		first.GetComponentsInChildren<CoinController>()[0].gameObject.SetActive(false);
		Do("wait 1");
		// The bar has moved 3 units left in 1 s, checked to one decimal place.
		Assert.Equal(x - 3, first.transform.position.x, 1);
		Do("wait 6");
		Assert.Same(first, Bars[5]);
		// The recycled bar sits 4 units right of the one before it.
		Assert.Equal(Bars[4].transform.position.x + 4, first.transform.position.x, 3);
		Assert.Equal(3, first.GetComponentsInChildren<CoinController>().Length);
		Assert.False(M.isGameOver);
	}

	[Fact]
	public void TwoJumpsAtMostUntilTheRabbitLands()
	{
		Do("load 1");
		var body = Find("Rabbit").GetComponent<Rigidbody2D>();
		Do("tap");
		Do("wait 0.2");
		Do("tap");
		Assert.True(body.velocity.y > 7);
		Do("wait 0.3");
		Do("tap");
		// A third tap while still airborne gives no new jump, so the upward speed stays below 5.
		Assert.True(body.velocity.y < 5);
		Do("wait 3");
		Assert.Equal(0, Bunny.jumpCount);
		Assert.False(M.isGameOver);
		Do("tap");
		Assert.True(body.velocity.y > 7);
	}

	// The run has started and the rabbit is at the top of its jump; bars come in 0.75 s later.
	static void JumpToTheTop(float wait = 0)
	{
		Do("load 1");
		Do("tap");
		Do("wait " + wait);
		// With wait 2 the first jump has landed, so this tap jumps again from the grass. With the
		// default of 0 there is only one tap.
		if (wait > 0) Do("tap");
		Do("wait 0.75");
	}

	// With the bars in and stopped, a bar is put below the rabbit at the top of a jump from the grass.
	static void BarBelowTheJump()
	{
		JumpToTheTop(2);
		// Pausing keeps the moved bar from scrolling out from under the rabbit.
		M.PauseGame();
		Bars[0].transform.position = new Vector3(-3, -1.5f, 0);
	}

	[Fact]
	public void LandingOnABarRefillsTheJumpsAndCollectsItsCoinThenTheGrassEndsTheRun()
	{
		BarBelowTheJump();
		Do("wait 1");
		Assert.Equal(0, Bunny.jumpCount);
		Assert.True(M.touchedBarOnce);
		Assert.Equal(1, M.coins);
		Assert.Equal("1", Find("Coins").GetComponent<TextMesh>().text);
		Assert.Equal("1", Find("Coins").transform.Find("Outline").GetComponent<TextMesh>().text);
		Assert.False(M.isGameOver);
		M.ResumeGame();
		// Once resumed, the bar scrolls away and the rabbit drops to the grass. That ends the run
		// only after a bar has been touched.
		Do("wait 2");
		Assert.True(M.isGameOver);
		Assert.True(Find("GameOver").activeSelf);
	}

	[Theory]
	[InlineData("Bar(Clone)")]
	[InlineData("Barrier")]
	public void RunningIntoABarSideOrABarrierEndsTheRun(string obstacle)
	{
		Do("load 1");
		Do("tap");
		Do("wait 2");
		Assert.False(M.isGameOver);
		// The obstacle is put in the rabbit's path at ground level.
		Place(obstacle, -2.5f, -3);
		Do("wait 0.2");
		Assert.True(M.isGameOver);
		float x = Bars[0].transform.position.x;
		Do("wait 1");
		// Bars stop scrolling once the run is over.
		Assert.Equal(x, Bars[0].transform.position.x);
	}

	[Fact]
	public void AStompedBirdDiesButALiveOneHittingTheBodyEndsTheRun()
	{
		JumpToTheTop();
		// The formation sits just under the rabbit, so child 1 gets stomped.
		Place("Formation", -3.8f, -1.8f);
		var bird = Find("Formation").transform.GetChild(1).gameObject;
		Until(() => M.kills == 1);
		Assert.True(bird.GetComponent<BirdController>().isDead);
		Assert.False(bird.GetComponent<Renderer>().enabled);
		Assert.Single(Named("Poof(Clone)"));
		Assert.False(M.isGameOver);
		Do("wait 0.5");
		Assert.Empty(Named("Poof(Clone)"));

		Place("Formation", -100, 0);
		// RestorePositions makes the dead bird visible again.
		Find("Formation").GetComponent<FormationController>().RestorePositions();
		Assert.True(bird.GetComponent<Renderer>().enabled);
		Do("wait 2");
		// Placed 1.1 units lower, the bird meets the rabbit's body instead of its feet.
		Place("Formation", -3.8f, -2.9f);
		Do("wait 0.1");
		Assert.True(M.isGameOver);
		Assert.Equal(1, M.kills);
	}

	[Fact]
	public void StompingTheQueenKillsHerFormationAndEachBirdDropsACoin()
	{
		JumpToTheTop();
		Place("Formation", -3, -1.8f);
		Do("wait 0.8");
		Assert.Equal(3, M.kills);
		var birds = Find("Formation").GetComponentsInChildren<BirdController>(true);
		Assert.All(birds, b => Assert.True(b.isDead && !b.gameObject.activeSelf));
		// Each of the three birds drops a coin, which is either still lying around or already
		// collected.
		Assert.Equal(3, Named("Dropped Coin(Clone)").Length + M.coins);
		Assert.True(M.coins >= 1);
		Assert.False(M.isGameOver);
	}

	[Fact]
	public void AFormationWithAScoreWindowComesInOnlyInsideIt()
	{
		Do("load 1");
		Place("Formation", 0, 0);
		Place("Barrier", 0, 0);
		Find("Barriers").SendMessage("BringIn");
		// With 0 coins the formation stays parked at -100. At 3 coins it comes in at 9.5.
		Assert.Equal(-100, Find("Late Formation").transform.position.x);
		M.coins = 3;
		Find("Barriers").SendMessage("BringIn");
		Assert.Equal(9.5f, Find("Late Formation").transform.position.x);
		Assert.True(M.birdsAdded);
	}

	[Fact]
	public void EscapeInTheRunAndTheWindowsButtonsLoadTheMenuAndTheGame()
	{
		Do("load 1");
		Do("key escape");
		Do("wait 1.5");
		Assert.NotNull(Find("Canvas"));
		Do("press Play");
		Do("wait 1.5");
		Assert.NotNull(Find("Bars"));
		LoseRound();
		Do("send GameOver TryAgainClick");
		Do("wait 1.5");
		Assert.False(M.isGameOver);
		Assert.NotNull(Find("Hand"));
		LoseRound();
		Do("send GameOver MenuClick");
		Do("wait 1.5");
		Assert.NotNull(Find("Canvas"));
		Assert.Equal(0, Engine.Exceptions);
	}

	[Fact]
	public void UsingAPowerUpPutsItInUseAndUsingItAgainRefillsIt()
	{
		Do("load 1");
		var inUse = Find("Rabbit").GetComponent<PowerUpController>().powerUpsInUse;
		Do("send Rabbit UsePowerUp Rocket");
		Do("send Rabbit UsePowerUp Rocket");
		// Using the same power-up twice keeps a single entry, and a different one adds a second.
		Assert.Equal("Rocket", inUse.Single().name);
		Do("send Rabbit UsePowerUp PowerUp");
		Assert.Equal(2, inUse.Count);
	}

	[Fact]
	public void CloudsDriftAndRecycleTexturesScrollThingsSpinAndCamerasFollow()
	{
		Do("load 1");
		var clouds = Find("Clouds").GetComponentsInChildren<Renderer>();
		var cloudCam = Find("Cloud Camera").GetComponent<Camera>();
		float[] xs = clouds.Select(c => c.transform.position.x).ToArray();
		Do("wait 1");
		// Each cloud drifts 0.5 units left per second.
		Assert.All(clouds.Select((c, i) => xs[i] - c.transform.position.x), d => Assert.Equal(0.5f, d, 2));
		Do("wait 40");
		// After 40 s the clouds are still near the view, so they have been moved back.
		Assert.All(clouds, c => Assert.InRange(cloudCam.WorldToViewportPoint(c.transform.position).x, -0.3f, 2));
		Assert.NotEqual(0, Find("Grass").GetComponent<Renderer>().material.mainTextureOffset.x);

		Do("tap");
		Do("wait 2");
		Assert.NotEqual(0, Bars[0].transform.Find("Coin").eulerAngles.z);
		Do("tap");
		Do("wait 0.3");
		Do("tap");
		Do("wait 0.3");
		float y = Find("Rabbit").transform.position.y;
		Assert.True(y > 0.3f);
		// The cameras follow the rabbit's height minus 0.3 with parallax factors. For example, y =
		// 1.3 puts the main camera at 1.0, the cloud camera at -49.9 and the forest camera at
		// -89.25.
		Assert.Equal(y - 0.3f, Camera.main.transform.position.y, 3);
		Assert.Equal((y - 0.3f) * 0.1f - 50, cloudCam.transform.position.y, 3);
		Assert.Equal((y - 0.3f) * 0.75f - 90, Find("Forest Camera").transform.position.y, 3);

		var gone = (GameObject)Object.Instantiate(Bunny.separatedCoin);
		var kept = (GameObject)Object.Instantiate(Bunny.separatedCoin);
		foreach (var coin in new[] { gone, kept })
		{
			// Disabling the controller leaves both coins where they are put.
			coin.GetComponent<SeparatedCoinController>().enabled = false;
			coin.SetActive(true);
		}
		gone.transform.position = new Vector3(-10, 0, 0);
		Do("wait 1.1");
		// The coin at x -10 is destroyed within 1.1 s. Unity's == reports it as null.
		Assert.True(gone == null);
		Assert.False(kept == null);
	}
}
