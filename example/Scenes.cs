/*
 * Register fills Engine.scenes, keyed by level name, and Engine.Load runs one builder after
 * clearing the old scene; that dictionary ignores case, so "thegame" also finds TheGame. The
 * builders only create objects and set fields, with the helpers at the end making named texts,
 * clips and textures. Engine.Load sends Awake only after the builder returns, so fields set after
 * AddComponent are in place by then. Golfers, targets, explosions and grass clippings come from
 * Engine.Prefab and stay out of the scene.
 */
using UnityEngine;

/// <summary>
/// The three scenes built in code, as the scene files would hold them: objects, components and the
/// values set on them in the editor. Art and sounds are blank placeholders.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.scenes["title"] = Title;
		Engine.scenes["TheGame"] = TheGame;
		Engine.scenes["postGame"] = PostGame;
	}

	static void Title()
	{
		GameObject menu = new GameObject("startMenu");
		CStartMenu start = menu.AddComponent<CStartMenu>();
		start.menuSystem = menu.AddComponent<UIPanelManager>();
		start.jsonText = Text("scoreText");
		start.continueGameButton = new GameObject("continueButton");
	}

	static void TheGame()
	{
		GameObject ground = new GameObject("Ground");
		// If the collider is centred on the object, the box spans y -1 to 0, so the ground's top
		// face is at y 0. The ball at y 0.2 with a 0.4 box then has its bottom on that face.
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(5000, 1, 5000);

		GameObject ball = new GameObject("ball");
		ball.transform.position = new Vector3(13, 0.2f, 8.8f);
		ball.AddComponent<Rigidbody>();
		CProjectileScript ballScript = ball.AddComponent<CProjectileScript>();
		ball.AddComponent<ConstantForce>();
		ball.AddComponent<AudioSource>().clip = Clip("bounce");
		ballScript.trails = ball.AddComponent<ParticleEmitter>();
		ballScript.useTrails = true;
		ball.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);

		GameObject club = new GameObject("golfClub");
		club.transform.position = ball.transform.position;
		club.AddComponent<CGolfClub>().grassClippingPrefab = Engine.Prefab("grassClippings").transform;
		club.AddComponent<AudioSource>().clip = Clip("swing");

		// The club camera stands behind the ball facing the targets (yaw 45); the intro camera
		// starts at the sky point high over the range.
		GameObject cameras = new GameObject("cameras");
		CCameraController controller = cameras.AddComponent<CCameraController>();
		controller.watchTarget = ball.transform;
		controller.skyPoint = new Vector3(-20, 50, -25);
		// Index 0 is the club camera and 1 the intro camera, the numbers that CCameraController's
		// select and path methods take. skyPoint is set first so the intro camera starts on it.
		// The controller's Awake saves each camera's start position, rotation and zoom for
		// resetAllCameras, and it reads this array.
		controller.cameras = new Camera[] { Camera("clubCamera", new Vector3(9, 2.2f, 4.8f), ball), Camera("introCamera", controller.skyPoint, ball) };

		GameObject gui = new GameObject("gameGUI");
		CGolfGui golfGui = gui.AddComponent<CGolfGui>();
		golfGui.menuSystem = gui.AddComponent<UIPanelManager>();
		golfGui.scoreUIText = Text("scoreText");
		golfGui.shotsUIText = Text("shotsText");
		golfGui.infoUIText = Text("infoText");
		golfGui.powerUIText = Text("powerText");
		golfGui.cameraAdjustmentTex = Texture("cameraAdjustment");
		golfGui.progressBarEmpty = Texture("progressBarEmpty");
		golfGui.progressBarFull = Texture("progressBarFull");
		golfGui.thumbShadow = Texture("thumbShadow");
		golfGui.thumbShadowLine = Texture("thumbShadowLine");
		GameObject howTo = new GameObject("howTo");
		howTo.AddComponent<CHowTo>().menuSystem = howTo.AddComponent<UIPanelManager>();
		golfGui.howToSystem = howTo.transform;

		UIButton aimToolButton = new GameObject("aimToolButton").AddComponent<UIButton>();

		// Created last: its Start reads the objects above.
		GameObject game = new GameObject("game");
		CGame cgame = game.AddComponent<CGame>();
		game.AddComponent<LineRenderer>();
		game.AddComponent<AudioSource>();
		cgame.useAimToolButton = aimToolButton;
		cgame.CheerSound = Clip("cheer");
		cgame.SadSound = Clip("sad");
		cgame.popUpSound = Clip("popUp");
		cgame.achievementSound = Clip("achievement");
		cgame.male_golfer = Golfer("maleGolfer");
		cgame.female_golfer = Golfer("femaleGolfer");
		cgame.targetPrefab = Target();
		cgame.useSliceMeter = true;
	}

	static void PostGame()
	{
		GameObject post = new GameObject("postGame");
		CPostGame results = post.AddComponent<CPostGame>();
		results.uiLevelName = Text("levelName");
		results.uiLevelPercentage = Text("levelPercentage");
		results.uiAccuracy = Text("accuracy");
		results.uiBallBonus = Text("ballBonus");
		results.uiLevelScore = Text("levelScore");
		results.replayText = Text("replayButton");
		results.infoText = Text("infoText");
		results.levelCompleteSound = Clip("levelComplete");
		results.backdrop = Texture("backdrop");
	}

	static Camera Camera(string name, Vector3 position, GameObject ball)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		// The camera looks at the ball here, before CCameraController's Awake saves its rotation.
		// For the club camera, the offset from (9, 2.2, 4.8) to the ball at (13, 0.2, 8.8) is (4,
		// -2, 4), which gives a yaw of 45 degrees.
		go.transform.LookAt(ball.transform);
		go.AddComponent<CCameraScript>().target = ball.transform;
		return go.AddComponent<Camera>();
	}

	static Transform Golfer(string name)
	{
		GameObject golfer = Engine.Prefab(name);
		Animation clips = golfer.AddComponent<Animation>();
		clips.AddClip("idle", 2);
		clips.AddClip("swing", 1.5f);
		golfer.AddComponent<CGalvolia>();
		return golfer.transform;
	}

	static Transform Target()
	{
		GameObject target = Engine.Prefab("target");
		target.tag = "target";
		CTarget script = target.AddComponent<CTarget>();
		target.AddComponent<BoxCollider>().size = new Vector3(8, 8, 8);
		target.AddComponent<Renderer>();
		GameObject explosion = Engine.Prefab("explosion");
		explosion.AddComponent<CExplosion>();
		script.explosionPrefab = explosion.transform;
		script.expSound = Clip("explosion");
		return target.transform;
	}

	/// <summary>
	/// Each call makes a new object, so texts with the same name in different scenes, such as
	/// scoreText and infoText, are separate objects.
	/// </summary>
	static SpriteText Text(string name)
	{
		return new GameObject(name).AddComponent<SpriteText>();
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	/// <summary>
	/// The GUI stub traces a drawn texture by its name, so the name is all a run shows of this 1 by
	/// 1 texture.
	/// </summary>
	static Texture2D Texture(string name)
	{
		return new Texture2D(1, 1) { name = name };
	}
}
