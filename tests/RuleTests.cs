/*
 * Tests game rules through the GameTest harness: how save data is encoded and when a saved game
 * counts, how queued GL shapes draw in one frame, how a message box wraps and is dismissed, how
 * queued events are dispatched, how camera turns stop, and how plunger power is read. Each test
 * drives the game through harness helpers such as Run with scripted input, LoadLevel, StartLevel,
 * Find, Engine.Frame and the Shown log, then checks the state with xUnit assertions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Records the string payload of each event it is handed. Its takes flag is what HandleEvent
	/// returns, so a test decides whether dispatch stops at this listener.
	/// </summary>
	class Listener : IEventListener
	{
		public readonly List<string> seen = new List<string>();
		public bool takes;

		public bool HandleEvent(IEvent evt)
		{
			// The cast needs string data; these tests register the listener only for
			// EventCreateDialogBox.
			seen.Add((string)evt.GetData());
			return takes;
		}
	}

	[Fact]
	public void SaveDataRoundTripsTheTipsAndNeedsLevelAndScore()
	{
		CGameData data = CGameData.Instance;
		bool[] tips = { true, false, true, false };
		Assert.Equal("True,False,True,False", data.boolArrayToString(tips));
		Assert.Equal(tips, data.StringToBoolArray(data.boolArrayToString(tips)));
		// An empty string decodes to a single false, not to an empty array.
		Assert.Equal(new[] { false }, data.StringToBoolArray(""));

		// A score of 400 at level 1 is not enough, level 2 with that score is, and a score of 0
		// cancels it again.
		Assert.False(data.hasSavedGame());
		PlayerPrefs.SetInt("level", 1);
		PlayerPrefs.SetInt("score", 400);
		Assert.False(data.hasSavedGame());
		PlayerPrefs.SetInt("level", 2);
		Assert.True(data.hasSavedGame());
		PlayerPrefs.SetInt("score", 0);
		Assert.False(data.hasSavedGame());
		// The level set here must come back from loadData, so setLevel has to persist it.
		data.setLevel(6);
		data.loadData();
		Assert.Equal(6, data.getLevel());
	}

	[Fact]
	public void ShapesDrawAQueuedRectangleOnce()
	{
		GameObject go = new GameObject("shapes");
		CSquare square = go.AddComponent<CSquare>();
		CLine line = go.AddComponent<CLine>();
		square.createShape(new Rect(10, 10, 50, 20));
		line.createShape(new Rect(0, 0, 100, 100));
		// Marks where the log stands, so only output from this frame is checked.
		int from = Shown.Length;
		square.render();
		line.render();
		square.render();
		line.render();
		Engine.Frame();
		string drawn = Shown.Substring(from);
		// Rendering each shape twice before the frame still gives exactly one quad draw and one
		// line draw.
		Assert.Single(drawn.Split('\n'), l => l.Contains("GL QUADS drawn: 4 vertices"));
		Assert.Single(drawn.Split('\n'), l => l.Contains("GL LINES drawn: 30 vertices"));
	}

	[Fact]
	public void MessageBoxWrapsToItsWidthAndOkHidesIt()
	{
		MessageBox box = new MessageBox(0, 0, 10, 10, string.Empty, null, true, true);
		// At width 120 the words wrap two to a line, each followed by a space.
		box.updateMessageBox(120, 100, "one two three four five six");
		Assert.Equal("one two \nthree four \nfive six ", box.text);
		Assert.True(box.isVisible);
		// Without a click the box stays up.
		box.doMessageBox();
		Assert.True(box.isVisible);
		// OK sits centred near the bottom of the box; GUI y runs down, the pointer's up.
		Input.mousePosition = new Vector3(box.textBox.x + 60, Screen.height - (box.textBox.y + 80), 0);
		Input.fire1 = true;
		box.doMessageBox();
		Assert.False(box.isVisible);
	}

	[Fact]
	public void EventsGoToTheFirstListenerThatTakesThemAndWaitOtherwise()
	{
		Listener first = new Listener(), second = new Listener { takes = true };
		EventManager events = EventManager.instance;
		events.AddListener(first, "EventCreateDialogBox");
		// The second add of the same listener is ignored, since "a" reaches it only once.
		events.AddListener(first, "EventCreateDialogBox");
		events.AddListener(second, "EventCreateDialogBox");
		events.QueueEvent(new EventCreateDialogBox("a"));
		events.QueueEvent(new EventTargetHit());
		Assert.Equal(2, events.getNumEvents());
		Run("wait 1");
		Assert.Equal(new[] { "a" }, first.seen);
		Assert.Equal(new[] { "a" }, second.seen);
		// EventTargetHit has no listener, so it stays queued.
		Assert.Equal(1, events.getNumEvents());

		second.takes = false;
		events.QueueEvent(new EventCreateDialogBox("b"));
		// Nobody takes "b", so it stays queued and goes to both listeners again on each of the two
		// frames.
		Run("wait 2");
		Assert.Equal(new[] { "a", "b", "b" }, first.seen);
		Assert.Equal(2, events.getNumEvents());

		// Loading a level swaps in a new manager with an empty queue.
		Application.LoadLevel("title");
		Run("wait 1");
		Assert.NotSame(events, EventManager.instance);
		Assert.Equal(0, EventManager.instance.getNumEvents());
	}

	[Fact]
	public void CameraTurnsStopAtTheirAngleAndTakeTheShortWayWhenAsked()
	{
		LoadLevel(2);
		CCameraController cameras = Find<CCameraController>("cameras");
		Transform club = cameras.cameras[0].transform, intro = cameras.cameras[1].transform;
		cameras.selectCamera(1);
		intro.eulerAngles = new Vector3(0, 64.9f, 0);
		// A step that would pass the target stops at 65.
		cameras.rotateCurCameraToAngle(new Vector3(0, 65, 0), 0.5f);
		Assert.Equal(65, intro.eulerAngles.y, 3);
		// A negative step moves one step from the current angle, not toward the target.
		cameras.rotateCurCameraToAngle(new Vector3(0, 10, 0), -0.5f);
		Assert.Equal(64.5f, intro.eulerAngles.y, 3);

		club.eulerAngles = new Vector3(0, 350, 0);
		intro.eulerAngles = new Vector3(0, 5, 0);
		// 350 and 5 are 15 apart across 0.
		Assert.Equal(15, cameras.angleDiff(0, 1), 3);
		cameras.alignCameraAngles(1, 0, false);
		Assert.Equal(4, intro.eulerAngles.y, 3);
		cameras.alignCameraAngles(0);
		Assert.Equal(5, intro.eulerAngles.y, 3);
		cameras.alignCameraAngles(1, 0, true);
		Assert.Equal(0, cameras.angleDiff(0, 1), 3);
	}

	[Fact]
	public void PlungerPowerComesOnlyFromDraggingDownAndIsCapped()
	{
		StartLevel(1);
		CGolfClub club = Find<CGolfClub>("golfClub");
		Run("press 400 310;wait 2;move 400 330;wait 2");
		Assert.Equal(0, club.powerPercent);
		Run("move 402 -50;wait 2");
		// Dragging far past the start caps power at 1.
		Assert.Equal(1, club.powerPercent);
		Assert.Equal(45, club.getAngle(), 3);
		// Down and to the left of the start aims 59 degrees lower, held at the plunger's 0.
		Run("move 300 250;wait 2");
		Assert.Equal(0, club.getAngle(), 3);
		// Releasing at the start point gives no power, so the club does not move.
		Run("move 400 310;wait 2;release;wait 2");
		Assert.False(club.clubInMotion);
	}
}
