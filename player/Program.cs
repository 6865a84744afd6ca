/*
 * Drives the game from a console. Main reads the server and data settings, and Boot points the
 * engine, the save file and the server address at them before loading the menu scene. After that,
 * each input line goes through Do, which simulates taps, the Escape key, button clicks, messages,
 * typed text and elapsed time, or prints a report with Show. Boot has to run before Do, because
 * the commands look for objects that only the loaded scene creates.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// Does the Unity player's part: registers the two scenes, starts at scene 0 and runs the frame loop on
/// commands typed one a line. Settings: --server URL (or BUNNY_SERVER), the stand-in server's address, and
/// --data DIR (or BUNNY_DATA), the persistent data folder.
/// </summary>
public static class Player
{
	public static void Boot(string server, string dataFolder)
	{
		Engine.Clear();
		// A start is a new process, where the mute button's once-only flag is still unset.
		typeof(MuteController).GetField("initedOnce", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = dataFolder;
		SaveLoad.currentFilePath = Path.Combine(dataFolder, "SaveGame");
		Scenes.server = server.TrimEnd('/');
		Engine.Scenes[0] = Scenes.Menu;
		Engine.Scenes[1] = Scenes.Game;
		Engine.LoadScene(0);
		Engine.Frame();
	}

	/// <summary>
	/// Returns the index-th active object with exactly this name, in Engine.Objects order, or null.
	/// The index lets press reach the second of two buttons that share a name.
	/// </summary>
	static GameObject Named(string name, int index = 0) =>
		Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).Skip(index).FirstOrDefault();

	/// <summary>
	/// Runs one command and returns what it prints.
	/// </summary>
	public static string Do(string line)
	{
		// Splits into at most four pieces, the fourth keeping the rest of the line, and drops
		// empty entries from repeated spaces. "send Rabbit Foo Some.Type" gives four words.
		var words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		string Arg(int i, string otherwise) => words.Length > i ? words[i] : otherwise;
		switch (Arg(0, ""))
		{
			case "tap":
				// Without coordinates the tap lands at the screen centre; the defaults are built
				// as strings so one float.Parse reads either source.
				Engine.Tap(float.Parse(Arg(1, Screen.width / 2 + "")), float.Parse(Arg(2, Screen.height / 2 + "")));
				return "";
			case "key":
				Engine.Key(KeyCode.Escape);
				return "";
			case "press":
				// Runs the button's click listeners directly, then a frame lets their effects
				// settle.
				var button = Named(Arg(1, ""), int.Parse(Arg(2, "0")))?.GetComponent<Button>();
				if (button == null) return "no such button\n";
				button.onClick.Invoke();
				Engine.Frame();
				return "";
			case "send":
				var target = Named(Arg(1, ""));
				if (target == null) return "no such object\n";
				// A tk2d button with its collider off takes no clicks.
				var collider = target.GetComponent<BoxCollider>();
				if (collider != null && !collider.enabled) return "disabled\n";
				// An optional fourth word names a type in Assembly-CSharp, and a new default
				// instance of it becomes the message argument. An unknown name gives null, and the
				// message is sent with a null argument.
				var type = words.Length > 3 ? Type.GetType(words[3] + ", Assembly-CSharp") : null;
				target.SendMessage(Arg(2, ""), type == null ? null : Activator.CreateInstance(type));
				Engine.Frame();
				return "";
			case "type":
				// Substring(4) drops the command word itself, so "type  hello" types "hello".
				Engine.Type(line.Trim().Substring(4).Trim());
				return "";
			case "wait":
				Engine.Run(float.Parse(Arg(1, "1")));
				return "";
			case "load":
				Engine.LoadScene(int.Parse(Arg(1, "0")));
				Engine.Frame();
				return "";
			case "show":
				return Show();
			default:
				return "commands: tap [x y], key escape, press NAME [N], send NAME METHOD [TYPE], type TEXT, wait SECONDS, show, load N, quit\n";
		}
	}

	static string Show()
	{
		var s = new StringBuilder();
		foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			if (o.GetComponent<TextMesh>() is TextMesh tm && tm.text != "") s.AppendLine($"{o.name}: {tm.text}");
			if (o.GetComponent<Text>() is Text t && t.text != "") s.AppendLine($"{o.name}: {t.text}");
		}
		foreach (var d in Engine.Drawn) s.AppendLine("GUI: " + d);
		s.AppendLine("buttons: " + string.Join(", ", Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Button>() != null).Select(o => o.name)));
		var m = Manager.Instance;
		s.AppendLine($"coins {m.coins}, kills {m.kills}, lifetime coins {m.data.totalCoins}, began {m.isBegan}, game over {m.isGameOver}, muted {m.soundMuted}");
		var worn = m.data.wearingItems.Select(item => item.name).ToList();
		string wears = worn.Count > 0 ? "wears " + string.Join(", ", worn) : "";
		var bunny = GameObject.Find("Rabbit")?.GetComponent<BunnyController>();
		if (bunny == null)
		{
			if (wears != "") s.AppendLine("rabbit " + wears);
			return s.ToString();
		}
		s.AppendLine($"rabbit at {bunny.transform.position}, jumps {bunny.jumpCount}, safe checking {bunny.safeChecking}, power-ups {bunny.GetComponent<PowerUpController>().powerUpsInUse.Count}" + (wears != "" ? ", " + wears : ""));
		// The active objects, but for the formations and barrier parked at x = -100 until they are brought in.
		var inPlay = Engine.Objects.Where(o => o.activeInHierarchy && o.transform.position.x != -100).ToList();
		foreach (var bar in inPlay.Where(o => o.tag == "Bar"))
			s.AppendLine($"bar at {bar.transform.position}, coins {bar.GetComponentsInChildren<CoinController>().Length}");
		foreach (var formation in inPlay.Select(o => o.GetComponent<FormationController>()).Where(f => f != null))
		{
			var birds = formation.GetComponentsInChildren<BirdController>().Where(bird => !bird.isDead).Select(bird => bird.transform.position);
			s.AppendLine($"formation at {formation.transform.position}, live birds at {string.Join(", ", birds)}");
		}
		foreach (var barrier in inPlay.Where(o => o.tag == "Barrier"))
			s.AppendLine($"barrier at {barrier.transform.position}");
		foreach (var coin in inPlay.Where(o => o.GetComponent<SeparatedCoinController>() != null))
			s.AppendLine($"dropped coin at {coin.transform.position}");
		return s.ToString();
	}

	static void Main(string[] args)
	{
		string Setting(string flag, string env, string otherwise)
		{
			int i = Array.IndexOf(args, flag);
			// A flag followed by a value wins, then the environment variable, then the default. A
			// flag that ends the argument list has no value and falls through to the environment.
			return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env) ?? otherwise;
		}
		Boot(Setting("--server", "BUNNY_SERVER", "http://127.0.0.1:5080"), Setting("--data", "BUNNY_DATA", Path.Combine(Path.GetTempPath(), "bunny-data")));
		Console.WriteLine("scene 0 loaded; type help for the commands");
		// Stops at end of input or at a line reading quit. Every other line goes to Do, and an
		// unknown word prints the command list.
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
			Console.Write(Do(line));
	}
}
