using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as the player starts: a fresh world at scene 0, its own data folder and its own
/// stand-in server.
/// </summary>
public abstract class Play : IDisposable
{
	static int port = new System.Random().Next(40000, 60000);
	protected string url;
	protected readonly string data = Path.Combine(Path.GetTempPath(), "bunny-test-" + Guid.NewGuid().ToString("N"));
	HttpListener server;

	protected static string Shipped => Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "store_preload");

	protected Play()
	{
		Heyzap.HZIncentivizedAd.ready = true;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Serve(0, Shipped);
	}

	/// <summary>
	/// A new server holding the given store version, and the game started afresh against it.
	/// </summary>
	protected void Serve(int storeVersion, string storeDir)
	{
		server?.Close();
		// A port a recent run has just closed may still be held: the next one is taken.
		while (true)
		{
			try { server = Server.Start(++port, storeVersion, storeDir); break; }
			catch (HttpListenerException) { }
		}
		url = "http://127.0.0.1:" + port;
		Player.Boot(url, data);
	}

	public void Dispose()
	{
		server.Close();
		Directory.Delete(data, true);
	}

	protected static void Do(string command) => Player.Do(command);
	protected static Manager M => Manager.Instance;
	protected static GameObject Find(string name) => GameObject.Find(name);
	protected static BunnyController Bunny => Find("Rabbit").GetComponent<BunnyController>();
	protected static GameObject[] Named(string name) => UnityStandIn.Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).ToArray();
	protected static GameObject[] Bars => Named("Bar(Clone)").OrderBy(b => b.transform.position.x).ToArray();

	/// <summary>
	/// Runs frames until the condition holds, for ten seconds at most.
	/// </summary>
	protected static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition(); i++) UnityStandIn.Engine.Frame();
		Assert.True(condition());
	}

	protected static void Place(string name, float x, float y) => Find(name).transform.position = new Vector3(x, y, 0);

	/// <summary>
	/// Starts a run and ends it on the grass after a bar landing; the window has opened and counted.
	/// </summary>
	protected static void LoseRound(int coins = 0, int kills = 0)
	{
		Do("load 1");
		Do("tap");
		M.touchedBarOnce = true;
		M.coins = coins;
		M.kills = kills;
		Do("wait 2");
		Assert.True(M.isGameOver);
		Do("wait 3");
	}

	protected string[] TodaysScores() =>
		ScoreEntry.jsonToEntries(new WWW(url + "/scores?from_ts=86400").text).Select(e => $"{e.name} {e.kills} {e.coins}").ToArray();
}
