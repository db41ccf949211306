// Stand-in for MyGalvolia, the maker's online service (player avatar, score table, awards), which
// is not rebuilt: it keeps what the game sends it in memory for the run and answers from it.
using System.Collections.Generic;
using System.Linq;

public enum EDataState { kUNINITIALISED, kLOADING, kVALID }

public class Achievement
{
	public readonly int id;
	public readonly string name;

	public Achievement(int id, string name)
	{
		this.id = id;
		this.name = name;
	}

	/// <summary>
	/// The first field is the key this achievement is saved under.
	/// </summary>
	public override string ToString() { return "achievement" + id + "," + name; }
}

public static class MyGalvolia
{
	/// <summary>
	/// Named after CGameData's ACHIEVEMENT_ ids 0..7.
	/// </summary>
	static readonly string[] awardNames = { "Three In A Row", "Long Shot", "Moving Target", "High Score", "Finish Level 1", "Finish Level 4", "Finish Level 8", "Finish Level 11" };
	static readonly List<KeyValuePair<int, int>> scores = new List<KeyValuePair<int, int>>();
	static readonly HashSet<int> awarded = new HashSet<int>();
	static bool initialised;

	public static string headType = "0";
	/// <summary>
	/// "m" unless the host sets "f".
	/// </summary>
	public static string gender = "m";

	/// <summary>
	/// The host's part: a new run starts with nothing sent.
	/// </summary>
	public static void reset()
	{
		scores.Clear();
		awarded.Clear();
		initialised = false;
		gender = "m";
	}

	public static void init(string gameId, float version) { initialised = true; }

	public static void startNewGame() { }

	public static void postScoreToServer(int score, int level) { scores.Add(new KeyValuePair<int, int>(score, level)); }

	public static bool isValidUser() { return initialised; }

	public static bool isScoresValid() { return initialised; }

	public static EDataState getScoreDataState() { return initialised ? EDataState.kVALID : EDataState.kUNINITIALISED; }

	/// <summary>
	/// The posted scores, best first.
	/// </summary>
	public static string getHighScoresString()
	{
		return "High scores: " + string.Join(", ", scores.OrderByDescending(s => s.Key).Select(s => s.Key + " (level " + s.Value + ")"));
	}

	/// <summary>
	/// The awards are held here already, so there is nothing to fetch.
	/// </summary>
	public static void getAwardsfromServer() { }

	public static bool isAwardsValid() { return initialised; }

	public static string getAwardsString() { return "Awards: " + string.Join(", ", awarded.OrderBy(i => i).Select(i => awardNames[i])); }

	public static void awardAchievement(int id) { awarded.Add(id); }

	public static bool isAwardCompleted(int id) { return awarded.Contains(id); }

	public static Achievement getAchievement(int id) { return new Achievement(id, awardNames[id]); }
}
