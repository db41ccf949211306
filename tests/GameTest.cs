using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does, with its own PlayerPrefs file and a fresh
/// CGameData, and reads what the stand-ins write.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		typeof(CGameData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Console.SetOut(output);
		Play.Start();
	}

	/// <summary>
	/// A script's exception is logged and play goes on, as in Unity, so none may show.
	/// </summary>
	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
		Assert.DoesNotContain("error: ", Shown);
	}

	protected string Shown { get { return output.ToString(); } }

	/// <summary>
	/// Plays an input script; returns what it showed.
	/// </summary>
	protected string Run(string script)
	{
		int from = output.ToString().Length;
		Play.Run(new StringReader(script.Replace(";", "\n")));
		return output.ToString().Substring(from);
	}

	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	protected static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	protected static CTarget[] Targets() { return UnityEngine.Object.FindObjectsOfType(typeof(CTarget)).Cast<CTarget>().ToArray(); }

	/// <summary>
	/// Loads the level as Continue would and waits for its first message.
	/// </summary>
	protected void LoadLevel(int level)
	{
		CGameData.Instance.setLevel(level);
		Application.LoadLevel("TheGame");
		Run("wait 3");
	}

	/// <summary>
	/// Loads the level, closes its first message and waits for the club camera.
	/// </summary>
	protected CGame StartLevel(int level)
	{
		LoadLevel(level);
		Run("tap gameGUI clickOKButton;wait 170");
		return Find<CGame>("game");
	}

	/// <summary>
	/// Presses on the ball (screen 400 310), drags down to y and releases.
	/// </summary>
	protected string Swing(int y, int waitAfter) { return Run("press 400 310;wait 2;move 400 " + y + ";wait 5;release;wait " + waitAfter); }

	/// <summary>
	/// Sends the ball into the target as if in flight.
	/// </summary>
	protected static void Hit(CTarget target)
	{
		GameObject ball = GameObject.Find("ball");
		ball.GetComponent<CProjectileScript>().gotHit = true;
		ball.transform.position = target.transform.position - new Vector3(6, 0, 0);
		ball.rigidbody.velocity = new Vector3(40, 5, 0);
		Play.Frames(10);
	}
}
