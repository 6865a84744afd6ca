using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public class ScoreEntry {
	public string name;
	public int kills;
	public int coins;

	/// <summary>
	/// Parses the score server's JSON array, best total (coins plus kills) first.
	/// </summary>
	public static List<ScoreEntry> jsonToEntries(string json) {
		List<ScoreEntry> list = new List<ScoreEntry>();
		foreach (JSONNode n in JSON.Parse(json).AsArray) {
			ScoreEntry se = new ScoreEntry();
			se.name = n["name"].Value;
			se.kills = n["kills"].AsInt;
			se.coins = n["coins"].AsInt;
			list.Add(se);
		}
		return list.OrderByDescending(e => e.coins + e.kills).ToList();
	}
}
