using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, played through the example's scenes and input.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void TitleShowsContinueOnlyWithASavedGame()
	{
		// The button is a private field of the menu, read by reflection; after the title reloads,
		// the field is read again from the menu found then, so the check does not rest on the
		// object taken before the load.
		GameObject button = (GameObject)Field(Find<CStartMenu>("startMenu"), "continueGameButton");
		Run("wait 2");
		Assert.False(button.active);
		// With both a saved level and a saved score, the reloaded title is expected to show
		// Continue.
		PlayerPrefs.SetInt("level", 2);
		PlayerPrefs.SetInt("score", 300);
		Application.LoadLevel("title");
		Run("wait 2");
		Assert.True(((GameObject)Field(Find<CStartMenu>("startMenu"), "continueGameButton")).active);
	}

	[Fact]
	public void NewGameClearsTheDataAndLoadsLevelOne()
	{
		// Level 5 and score 700 are set first so the checks show that startGame brings them back
		// to level 1 and 0 rather than keeping them.
		CGameData.Instance.setLevel(5);
		CGameData.Instance.score = 700;
		string shown = Run("wait 1;tap startMenu startGame;wait 3");
		Assert.Contains("scene TheGame loaded", shown);
		Assert.Equal(1, Find<CGame>("game").level);
		Assert.Equal(0, CGameData.Instance.score);
		Assert.Equal("false", PlayerPrefs.GetString("HowToShown"));
	}

	[Fact]
	public void ContinueRestoresTheSavedGame()
	{
		PlayerPrefs.SetInt("level", 4);
		PlayerPrefs.SetInt("score", 900);
		PlayerPrefs.SetInt("numBalls", 2);
		PlayerPrefs.SetInt("numShotsFired", 7);
		PlayerPrefs.SetInt("numShotsHit", 3);
		// The flags are read back per tutorial; the checks expect the moving-target one set and
		// the bonus-target one unset.
		PlayerPrefs.SetString("tutorialSeenString", "True,True,False,False");
		string shown = Run("wait 1;tap startMenu loadGame;wait 3");
		Assert.Equal(4, Find<CGame>("game").level);
		Assert.Contains("[scoreText] text: 900", shown);
		CGameData data = CGameData.Instance;
		Assert.Equal(new[] { 900, 2, 7, 3 }, new[] { data.score, data.numBalls, data.numShotsFired, data.numShotsHit });
		Assert.True(data.hasTutorialBeenSeen(CGameData.TUTORIAL_MOVING_TARGET));
		Assert.False(data.hasTutorialBeenSeen(CGameData.TUTORIAL_BONUS_TARGET));
	}

	[Fact]
	public void ScoresAndAwardsPanelsShowTheServiceTables()
	{
		// Scores go straight into MyGalvolia's in-memory list, which getHighScoresString sorts by
		// score, so 900 is listed before 500 though posted second.
		MyGalvolia.postScoreToServer(500, 1);
		MyGalvolia.postScoreToServer(900, 2);
		MyGalvolia.awardAchievement(CGameData.ACHIEVEMENT_FINISH_LEVEL_1);
		string scores = Run("wait 1;tap startMenu showScores");
		Assert.Contains("panel ScorePanel brought in", scores);
		Assert.Contains("log: High scores: 900 (level 2), 500 (level 1)", scores);
		// Showing awards dismisses the score panel first, so the two panels are never in together.
		string awards = Run("tap startMenu showAwards");
		Assert.Contains("panel ScorePanel dismissed", awards);
		Assert.Contains("panel AwardPanel brought in", awards);
		Assert.Contains("log: Awards: Finish Level 1", awards);
	}

	[Fact]
	public void QuittingSavesProgress()
	{
		CGameData.Instance.setLevel(3);
		CGameData.Instance.score = 650;
		Run("wait 1;tap startMenu quitGame");
		Assert.True(Engine.quit);
		Assert.Equal(3, PlayerPrefs.GetInt("level"));
		Assert.Equal(650, PlayerPrefs.GetInt("score"));

		// The second half starts over and plays as Android, where Escape in the game scene is
		// expected to quit and save the same keys.
		Play.Start();
		Application.platform = RuntimePlatform.Android;
		CGameData.Instance.setLevel(5);
		CGameData.Instance.score = 120;
		Application.LoadLevel("TheGame");
		Assert.Contains("application quit", Run("wait 3;key Escape"));
		Assert.Equal(5, PlayerPrefs.GetInt("level"));
		Assert.Equal(120, PlayerPrefs.GetInt("score"));
	}

	/// <summary>
	/// Columns are level, mandatory targets, red non-mandatory power-up targets, balls and
	/// auto-swing time; level 15, for example, expects 33 mandatory, 3 red, 36 balls and 2 seconds,
	/// and the slice meter only above level 6.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 0, 4, 4)]
	[InlineData(6, 4, 4, 7, 4)]
	[InlineData(11, 11, 11, 14, 3)]
	[InlineData(15, 33, 3, 36, 2)]
	public void LevelSetUp(int level, int mandatory, int red, int balls, float sliceTime)
	{
		LoadLevel(level);
		CTarget[] targets = Targets();
		Assert.Equal(mandatory, targets.Count(t => t.mandatoryTarget));
		Assert.Equal(red, targets.Count(t => !t.mandatoryTarget && t.powerUp == 1 && t.renderer.material.color.Equals(Color.red)));
		Assert.Equal(balls, Find<CGame>("game").numBalls);
		Assert.Equal(sliceTime, Find<CGolfClub>("golfClub").autoSwingTime);
		Assert.Equal(level > 6, Find<CGame>("game").sliceMeter);
	}

	[Fact]
	public void MessagesWaitForOkAndTheHowToShowsOncePerNewGame()
	{
		string tip = Run("wait 1;tap startMenu startGame;wait 3");
		Assert.Contains("[infoText] text: Welcome To", tip);
		// A message queued while another is shown must wait for OK; after 5 frames it has still
		// not appeared.
		EventManager.instance.QueueEvent(new EventCreateDialogBox("Second"));
		Assert.DoesNotContain("Second", Run("wait 5"));
		string ok = Run("tap gameGUI clickOKButton;wait 3");
		Assert.Contains("[howTo] panel HowToPanel brought in", ok);
		Assert.Contains("[infoText] text: Second", ok);
		Assert.Equal("true", PlayerPrefs.GetString("HowToShown"));

		// Loading the game again within the same new game skips the welcome and brings in the HUD;
		// going back to the title and starting a new game clears HowToShown, so the how-to panel
		// shows once more.
		Application.LoadLevel("TheGame");
		string again = Run("wait 3");
		Assert.DoesNotContain("Welcome", again);
		Assert.Contains("panel HUD brought in", again);
		Application.LoadLevel("title");
		Assert.Contains("HowToPanel brought in", Run("wait 2;tap startMenu startGame;wait 3;tap gameGUI clickOKButton"));
	}

	[Fact]
	public void IntroHandsOverToTheClubCameraAndSkyViewGoesAndComesBack()
	{
		// After OK the intro camera (index 1) is active with input off; about 170 frames in, the
		// club camera (index 0) has taken over and input is back on.
		LoadLevel(1);
		Run("tap gameGUI clickOKButton;wait 20");
		CCameraController cameras = Find<CCameraController>("cameras");
		CGolfClub club = Find<CGolfClub>("golfClub");
		Assert.Equal(1, cameras.getCurCameraIndex());
		Assert.True(club.disableInput);
		Run("wait 150");
		Assert.Equal(0, cameras.getCurCameraIndex());
		Assert.False(club.disableInput);
		Assert.True(cameras.cameras[0].enabled && !cameras.cameras[1].enabled);
		// The club camera keeps watching the ball: turned away, it is back on it next frame.
		cameras.cameras[0].transform.rotation = Quaternion.identity;
		Run("wait 1");
		Vector3 onScreen = cameras.cameras[0].WorldToScreenPoint(GameObject.Find("ball").transform.position);
		// WorldToScreenPoint gives half the screen size when the ball lies on the camera's axis,
		// so 400 and 300 here mean the club camera is looking straight at the ball.
		Assert.Equal(400, onScreen.x, 1);
		Assert.Equal(300, onScreen.y, 1);

		// Sky view moves camera 1 to skyPoint and keeps turning its yaw; a second tap returns to
		// the club camera with input on.
		Run("tap gameGUI SetSkyView;wait 160");
		Assert.Equal(1, cameras.getCurCameraIndex());
		Assert.True(Vector3.Distance(cameras.skyPoint, cameras.cameras[1].transform.position) < 0.01f);
		float yaw = cameras.cameras[1].transform.eulerAngles.y;
		Run("wait 10");
		Assert.NotEqual(yaw, cameras.cameras[1].transform.eulerAngles.y);
		Run("tap gameGUI SetSkyView;wait 170");
		Assert.Equal(0, cameras.getCurCameraIndex());
		Assert.False(club.disableInput);
	}

	[Fact]
	public void AimingDragTurnsCameraAndGolferAroundTheBall()
	{
		StartLevel(1);
		// A 150-pixel drag to the right turns the aim to 55 degrees; the camera looks at the ball
		// along 55 degrees and the golfer stands at 145, a quarter turn around the ball from the
		// aim.
		Run("press 400 500;wait 2;move 550 500;wait 3;release;wait 1");
		Assert.Equal(55, Find<CGolfClub>("golfClub").getAngle(), 1);
		Vector3 ball = GameObject.Find("ball").transform.position;
		Vector3 toBall = ball - Find<Camera>("clubCamera").transform.position;
		Assert.Equal(55, Mathf.Atan2(toBall.z, toBall.x) * Mathf.Rad2Deg, 1);
		Vector3 golfer = GameObject.Find("maleGolfer(Clone)").transform.position - ball;
		Assert.Equal(145, Mathf.Atan2(golfer.z, golfer.x) * Mathf.Rad2Deg, 1);
	}

	[Fact]
	public void SwingSendsTheBallInTheAimDirection()
	{
		StartLevel(1);
		string swing = Swing(120, 40);
		Assert.Contains("sound swing played", swing);
		Vector3 v = GameObject.Find("ball").rigidbody.velocity;
		Assert.True(v.x > 20 && v.y > 0);
		// Equal x and z speeds put the shot at 45 degrees across the ground.
		Assert.Equal(v.x, v.z, 1);
		// The camera follows from behind and above.
		Vector3 toBall = GameObject.Find("ball").transform.position - Find<Camera>("clubCamera").transform.position;
		// A negative y from camera to ball puts the camera above the ball, and a dot product near
		// 1 puts it behind the ball's horizontal heading.
		Assert.True(toBall.y < 0);
		Assert.True(Vector3.Dot(new Vector3(toBall.x, 0, toBall.z).normalized, new Vector3(v.x, 0, v.z).normalized) > 0.99f);
	}

	[Fact]
	public void AimToolToggleIsSavedAndReadAtTheNextStart()
	{
		StartLevel(1);
		Assert.Contains("[aimToolButton] text: AIMING TOOL ON", Run("tap game SetAimingTool"));
		// The toggle is saved as the string "true" or "false", which the next start of the game
		// scene reads back.
		Assert.Equal("true", PlayerPrefs.GetString("UseAimPointer"));
		Application.LoadLevel("TheGame");
		Run("wait 2");
		Assert.True(Find<CGame>("game").useAimPointer);
		Assert.Contains("[aimToolButton] text: AIMING TOOL OFF", Run("tap game SetAimingTool"));
		Assert.Equal("false", PlayerPrefs.GetString("UseAimPointer"));
	}

	[Fact]
	public void LandingShowsTheDistanceAndTheTurnResets()
	{
		StartLevel(1);
		string flight = Swing(256, 200);
		Assert.Contains("sound bounce played", flight);
		Assert.Contains("label: Distance: ", flight);
		Assert.Contains("sound sad played", flight);
		string reset = Run("wait 100");
		// Shots read 3, one fewer than level 1's four balls, once the turn resets and the ball is
		// back at its tee position.
		Assert.Contains("[shotsText] text: 3", reset);
		Assert.True(Vector3.Distance(GameObject.Find("ball").transform.position, new Vector3(13, 0.2f, 8.8f)) < 0.01f);
		Assert.Equal(0, Find<CCameraController>("cameras").getCurCameraIndex());
	}

	[Fact]
	public void HittingATargetScoresAndRemovesIt()
	{
		StartLevel(1);
		CTarget target = Targets()[0];
		int value = target.pointValue;
		// A ball that has already bounced leaves the target and its value as they were.
		Find<CProjectileScript>("ball").firstBounce = true;
		Hit(target);
		Assert.Equal(value, target.pointValue);
		Assert.Contains("[shotsText] text: 3", Run("wait 110"));
		string hit = Swing(232, 200);
		Assert.Contains("instantiated explosion(Clone)", hit);
		Assert.Contains("destroyed target(Clone)", hit);
		Assert.Empty(Targets());
		int points = Find<CProjectileScript>("ball").collectedScore;
		Assert.InRange(points, 700, 720);
		// The explosion is not yet destroyed in the 60 lines after it appears, but is within the
		// next 80 frames, as a delayed Destroy would give.
		Assert.DoesNotContain("destroyed explosion", hit.Substring(hit.IndexOf("instantiated explosion")).Split('\n').Take(60).Aggregate("", (a, b) => a + b));
		Assert.Contains("destroyed explosion(Clone)", Run("wait 80"));
	}

	[Fact]
	public void MovingTargetsFollowTheirPathAboveTenUnits()
	{
		LoadLevel(5);
		CTarget[] moving = Targets().Where(t => t.movingTarget).ToArray();
		Assert.NotEmpty(moving);
		Vector3 start = moving[0].transform.position;
		float farthest = 0, lowest = 100;
		for (int i = 0; i < 1500; i++)
		{
			Play.Frames(1);
			// Over 1500 frames the first moving target strays more than 5 units from its start,
			// while no moving target ever goes below a height of 10.
			lowest = Mathf.Min(lowest, moving.Min(t => t.transform.position.y));
			farthest = Mathf.Max(farthest, Vector3.Distance(moving[0].transform.position, start));
		}
		Assert.True(farthest > 5);
		Assert.Equal(10, lowest);
	}

	[Fact]
	public void TurnResetAddsScoreExtraBallAndThreeInARow()
	{
		CGame game = StartLevel(6);
		// Ordering on the flag puts non-mandatory targets first, since false sorts before true, so
		// the first hit earns an extra ball.
		CTarget[] still = Targets().Where(t => !t.movingTarget).OrderBy(t => t.mandatoryTarget).ToArray();
		Assert.False(still[0].mandatoryTarget);
		string shown = "";
		for (int i = 0; i < 3; i++)
		{
			int balls = game.numBalls, score = game.score, from = Shown.Length;
			Hit(still[i]);
			int points = Find<CProjectileScript>("ball").collectedScore;
			Run("wait 110");
			shown = Shown.Substring(from);
			Assert.Equal(!still[i].mandatoryTarget, shown.Contains("label: Extra Ball!"));
			Assert.Equal(score + points, game.score);
			// A non-mandatory hit adds a ball while a mandatory one costs one, and the score rises
			// by exactly the points the ball collected.
			Assert.Equal(balls + (still[i].mandatoryTarget ? -1 : 1), game.numBalls);
			Assert.Contains("[shotsText] text: " + game.numBalls, shown);
		}
		Assert.Contains("[infoText] text: Achievement!\\nThree In A", shown);
		// Three In A Row is achievement 0, saved under the key that Achievement.ToString puts
		// before its first comma.
		Assert.Equal("achievement0,Three In A Row", PlayerPrefs.GetString("achievement0"));
	}

	[Fact]
	public void LevelEndShowsTheResultsWithTheLevelsOwnPoints()
	{
		CGameData.Instance.score = 900;
		CGame game = StartLevel(1);
		Hit(Targets()[0]);
		int points = Find<CProjectileScript>("ball").collectedScore;
		Assert.Contains("Achievement!\\nFinish Level", Run("wait 112"));
		Assert.True(game.levelDone);
		string results = Run("tap gameGUI clickOKButton;wait 3");
		Assert.Contains("scene postGame loaded", results);
		Assert.Contains("[levelPercentage] text: 100%", results);
		// 3 * 100 is the ball bonus for the three balls left of level 1's four, at 100 a ball, as
		// the results test's 300 for three balls also shows.
		Assert.Contains("[levelScore] text: Score: " + (900 + points + 3 * 100 + 100), results);
		Assert.Contains("[replayButton] text: START LEVEL 2", results);
	}

	[Fact]
	public void SliceMeterAutoSwingsAndSlicesByTiming()
	{
		StartLevel(7);
		CGolfClub club = Find<CGolfClub>("golfClub");
		// Held without release, the meter fills and the club swings by itself, slicing one way; a
		// release after 20 frames slices the other way and pushes the ball's constant force to
		// negative x.
		string meter = Run("press 400 310;wait 2;move 400 200;wait 210");
		Assert.Contains("texture progressBarFull", meter);
		Assert.Matches(@"label: 0\.\d+s", meter);
		Assert.True(club.clubInMotion);
		Assert.True(club.slice > 0);
		Run("release;wait 400");

		Run("press 400 310;wait 2;move 400 200;wait 20;release;wait 40");
		Assert.True(club.slice < 0);
		Assert.True(Find<ConstantForce>("ball").relativeForce.x < 0);
	}

	[Fact]
	public void ResultsAdvanceOverFortyNinePercentElseReplay()
	{
		CGameData data = CGameData.Instance;
		data.setLevel(2);
		data.numBalls = 3;
		// 50 percent advances and 49 replays; the first visit has already moved the level to 3, so
		// the replay button names level 3, and the failed visit leaves the score at 500.
		data.levelComplete = 50;
		Application.LoadLevel("postGame");
		string passed = Run("wait 2");
		Assert.Contains("[replayButton] text: START LEVEL 3", passed);
		Assert.Contains("[ballBonus] text: Ball Bonus: 300", passed);
		Assert.Equal(500, data.score);

		data.levelComplete = 49;
		Application.LoadLevel("postGame");
		Assert.Contains("[replayButton] text: REPLAY LEVEL 3", Run("wait 2"));
		Assert.Equal(500, data.score);
		Assert.Contains("scene theGame loaded", Run("tap postGame UIReplay"));
		Application.LoadLevel("postGame");
		Assert.Contains("scene title loaded", Run("wait 2;tap postGame UIQuit"));
	}

	[Fact]
	public void AchievementIsAwardedOnceAndSavedUnderItsKey()
	{
		LoadLevel(2);
		Run("tap gameGUI clickOKButton");
		CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_LONG_SHOT);
		CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_LONG_SHOT);
		// Two calls for the same achievement are expected to leave two queued events, while the
		// saved key holds one value.
		Assert.Equal(2, EventManager.instance.getNumEvents());
		Assert.Contains("[infoText] text: Achievement!\\nLong Shot", Run("wait 3"));
		Assert.Equal("achievement1,Long Shot", PlayerPrefs.GetString("achievement1"));
	}
}
