/*
 * Runs one level of a target-shooting golf game. At start it reads saved settings, spawns the
 * golfer, lays out targets on a grid and flies an intro camera before handing control to the club
 * camera. Update then moves through intro or sky view, aiming, ball flight and the pause after the
 * first bounce. FixedUpdate moves the swing from wind-up to pushing the ball over a set number of
 * physics steps. curCamAngle, startGame, clubCounter and the reset timer link these phases, and
 * resetTurn restores them after each shot; once balls or mandatory targets run out, results go to
 * the shared game data and the post-game scene loads.
 */
using UnityEngine;
using System;

/// <summary>
/// Remembers where the current press began, so later frames of that press keep acting on the area
/// it started in; the static ints serve as the area codes.
/// </summary>
struct mousePointerHelper
{
	public static int IN_DEAD_ZONE = 0;
	public static int IN_BALL_AREA = 1;
	public static int IN_CAMERA_AREA = 2;
	/// <summary>
	/// One of the area codes above, set only on the frame Fire1 goes down.
	/// </summary>
	public int buttonPressedLoc;
	/// <summary>
	/// Stays true while Fire1 is held, so a press is classified once rather than on every frame.
	/// </summary>
	public bool buttonPressed;
}

public class CGame : MonoBehaviour, IEventListener 
{
	public UIButton useAimToolButton;
	
	public Color c1 = Color.yellow;
	public Color c2 = Color.red;

	public AudioClip CheerSound;
	public AudioClip SadSound;
	public AudioClip popUpSound;
	public AudioClip achievementSound;
	

	public Transform male_golfer;
	public Transform female_golfer;
	public Transform targetPrefab;
	public bool useSliceMeter = false;
	
	/// <summary>
	/// Draws three points: with the aim pointer on they are trajectory point, ball and pointer;
	/// otherwise ball, ball and pointer, which shows as a single segment.
	/// </summary>
	LineRenderer lineRenderer;
	
	public bool sliceMeter = false;
	public bool independentCameraMovement = false;
	public bool useJoystickCamRotate = false;
	GameObject ball;
    GameObject golfClub;
	GameObject galvolia;
		
	CProjectileScript ballScript;
	CGolfClub clubScript;
	CGalvolia galvoliaScript;
	CCameraController camController;
	CGolfGui gui;
	/// <summary>
	/// Index into camController.cameras of the camera used while aiming; INTRO_CAM (index 1) is the
	/// camera that flies the intro path and the sky view.
	/// </summary>
	static int CLUB_CAM = 0;
	public bool levelDone = false;
	
	public bool useAimPointer = false;
	public bool CameraAim = false;
	
	/// <summary>
	/// Field of view that slingshot control raises by one per frame up to 75; resetTurn sets it
	/// back to normalZoomAmt.
	/// </summary>
	float zoom = 60;
	float normalZoomAmt = 60;
	/// <summary>
	/// Distance kept between camera and ball while orbiting; replaced by the measured
	/// ball-to-camera distance when the intro hands over.
	/// </summary>
	float cameraRotationRadius = 5;
	float playerPosWhileRotating = 0.5f;
	
	float resetTime;
	float startTime;
	
	/// <summary>
	/// Yaw shared by the club and the club camera; after setting the club's angle the code reads it
	/// back, so both end on the value the club accepted.
	/// </summary>
	float curCamAngle;
	float startCamAngle;
	Vector3 preSwingTrajectory;
	Vector3 camRotateOrigin;
	Vector3 aimPointer;
	Vector3 ballScreenPos;
	
	bool camTurningRight;
	
	/// <summary>
	/// Set by EventTargetHit during a shot; resetTurn turns it into the run of consecutive hitting
	/// turns kept in targetHitCounter.
	/// </summary>
	bool targetHitThisTurn;
	int targetHitCounter;
	
	bool resetTimeStarted = false;
	/// <summary>
	/// False during the intro and sky view; while false, Update returns before any aiming or shot
	/// logic.
	/// </summary>
	bool startGame = false;
	
	public int numBalls;
	/// <summary>
	/// Counts the physics steps on which club force has been added this shot; resetTurn sets it
	/// back to zero.
	/// </summary>
	int clubCounter = 0;
	
	/// <summary>
	/// Physics steps that each add the full swingPower, so the total push is five times swingPower.
	/// </summary>
	public static int CLUB_COLLISION_INTERVAL = 5;
	
	/// <summary>
	/// Seconds of Time.time to wait after the first bounce before the turn resets.
	/// </summary>
	public static int RESET_TIME_AMOUNT = 2;

	public int level;
	public int score;
	/// <summary>
	/// Score when the level began; the gain over it decides the high-score achievement and what is
	/// added to the saved score.
	/// </summary>
	int oldScore = 0;
	
	/// <summary>
	/// Targets that count toward finishing, as chosen by createLevel.
	/// </summary>
	int mandatoryTargets = 0;
	
	int numShotsFired = 0;
	int numShotsHit = 0;
	bool powerUpTextSet = false;
	
	mousePointerHelper mouseHelper;
	/// <summary>
	/// Screen y above which a press off the ball turns the camera; it is set from the ball's screen
	/// position plus the hit box height.
	/// </summary>
	int ADJUST_CAMERA_TOUCH_AREA_Y;
	
	bool startedAim = false;

	private static int INTRO_CAM = 1;
	
	private static float NORMAL_SPEED = 1;
	/// <summary>
	/// Time.timeScale used to speed through the ball's flight; resetTurn goes back to NORMAL_SPEED.
	/// </summary>
	private static float FAST_FORWARD = 8;
	
	/// <summary>
	/// A dialog is shown only when the tutorial box is not already visible; otherwise this returns
	/// false and leaves the event unhandled here. A dialog that arrives before play starts also
	/// switches to sky view.
	/// </summary>
	bool IEventListener.HandleEvent(IEvent evt)
    {
        if ((evt.GetName() == "EventCreateDialogBox") && (!gui.tutorialTextBox.isVisible))
        {
			string message = evt.GetData() as string;
			gui.tutorialTextBox.updateMessageBox(300,100,message);
			if(!gui.tutorialTextBox.useDefaultGraphics)
				gui.showMessageBox();
			
			if(!startGame)
				gui.skyView = true;
			playSound(popUpSound);
			return true;
		}
		
		// Only marks the hit; resetTurn counts it once the shot is over.
		if ((evt.GetName() == "EventTargetHit"))
        {
			targetHitThisTurn = true;
            return true;
        }
		
		return false;
	}

		
	/// <summary>
	/// Order matters: ball, club, golfer, cameras and GUI must all be found before createLevel and
	/// updateScreenSwingBox use them.
	/// </summary>
	void Start ()
	{
		
		// Only the stored string "true" turns the tool on; any other value, or none, leaves it
		// off.
		if(PlayerPrefs.GetString("UseAimPointer") == "true")
		{
			useAimToolButton.Text = "AIMING TOOL ON";
			useAimPointer = true;
		}
		else
		{
			useAimToolButton.Text = "AIMING TOOL OFF";
			useAimPointer = false;
		}
		
		EventManager.instance.AddListener(this, "EventCreateDialogBox");
		EventManager.instance.AddListener(this, "EventTargetHit");
		targetHitCounter = 0;
		targetHitThisTurn = false;
		levelDone = false;
		level = CGameData.Instance.getLevel();
		score = CGameData.Instance.score;
		oldScore = score;
		ball = GameObject.Find("ball");
		ballScript = ball.GetComponent<CProjectileScript>();
		golfClub = GameObject.Find("golfClub");
		clubScript = golfClub.GetComponent<CGolfClub>();
		Quaternion curRotation = Quaternion.identity;
		curRotation.eulerAngles = new Vector3(270f,128,0);
		if(PlayerPrefs.GetString("Gender") == "f")
		{
			Instantiate(female_golfer, new Vector3(9.5F,0,10.2F), curRotation);
			// The golfer is found again by the "(Clone)" name Unity gives an instance, so this
			// string has to match the prefab's name.
			galvolia = GameObject.Find("femaleGolfer(Clone)");
		}
		else
		{
			Instantiate(male_golfer, new Vector3(9.5F,0,10.2F), curRotation);
			galvolia = GameObject.Find("maleGolfer(Clone)");
		}
		galvoliaScript = galvolia.GetComponent<CGalvolia>();
		camController = GameObject.Find("cameras").GetComponent<CCameraController>();
		gui = GameObject.Find("gameGUI").GetComponent<CGolfGui>();
		// createLevel sets numBalls and sliceMeter and queues the tutorial or level dialog, so it
		// must run before the ball count is shown.
		createLevel(level);
		ballScript.setTarget(targetPrefab);
		camController.selectCamera(INTRO_CAM);
		startGame = false;
		
		gui.updateNumBallsText(numBalls);
		gui.updateScoreText(score);
		
		galvoliaScript.changeAnimation(CGalvolia.ANI_IDLE,false);
		camController.setCameraTarget(CLUB_CAM);
		camController.setCurCameraWatch(true);
		// Aiming begins along the club camera's yaw, and the intro camera copies its rotation so
		// the flight ends facing the same way.
		curCamAngle = camController.cameras[CLUB_CAM].transform.eulerAngles.y;
		camController.cameras[INTRO_CAM].transform.rotation = camController.cameras[CLUB_CAM].transform.rotation;
		// The ball's screen position computed here is needed for maxPower just below.
		updateScreenSwingBox();
		if (clubScript.controlType != CGolfClub.FLICK_CONTROL)
		{
			// Drag controls are limited to the space above the ball less 80 pixels: on an
			// 800-pixel-tall screen with the ball at y 200, maxPower is 520.
			clubScript.maxPower = Screen.height - ballScreenPos.y - 80f;
		}
		else
		{
			clubScript.maxPower = Screen.height;
		}
		gui.showAimingTools = false;
		camTurningRight = false;
		independentCameraMovement = true;
		startedAim = false;
		
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.SetWidth(0.08f, 0.03f);
		lineRenderer.SetVertexCount(3);
		lineRenderer.enabled = false;
		// Aim-pointer mode keeps the ball on vertex 1 and starts aimPointer at the ball; vertex 0
		// is overwritten by doPreSwingTrajectory once aiming begins.
		if(useAimPointer)
		{
			lineRenderer.SetPosition(0, new Vector3 (10,10,10));
			aimPointer = ball.transform.position;
			lineRenderer.SetPosition(1, ball.transform.position);
		}
		else
		{
			lineRenderer.SetPosition(0, ball.transform.position);
		}
	}
		
	void FixedUpdate ()
	{
		// A moving club during wind-up, with the ball not yet hit, starts the swing and its
		// animation.
		if(!ballScript.gotHit && clubScript.clubInMotion && clubScript.swingClubState == CGolfClub.WIND_UP)
		{
			clubScript.swingClubState = CGolfClub.START_SWING;
			galvoliaScript.changeAnimation(CGalvolia.ANI_SWING, false);
		}
		
		// The club connects only when the golfer's animation reports its key frame, so the hit
		// lines up with the animation.
		if(clubScript.swingClubState == CGolfClub.START_SWING && galvoliaScript.onKeyFrame)
		{
			clubScript.swingClubState = CGolfClub.HIT_BALL; 
			numShotsFired++;
			gui.hideHUD();
			

		}
		else if(clubScript.swingClubState == CGolfClub.HIT_BALL && clubCounter < CLUB_COLLISION_INTERVAL)
		{
			// Because this branch is an else-if, force starts on the step after HIT_BALL is set
			// and is added on the steps where clubCounter is 0 through 4.
			ballScript.gotHit = true;
			Vector3 v = clubScript.swingPower;
			ball.rigidbody.AddForce(v.x, v.y, v.z);
			// With the slice meter active, each of those steps also bends the path by the club's
			// slice value.
			if (sliceMeter)
				ballScript.curvePath(clubScript.slice);
			clubCounter++;
		}
		// Hides the accuracy bar once every force step has run.
		if ((clubCounter >= CLUB_COLLISION_INTERVAL)&&(sliceMeter))
		{
			gui.accBarOn = false;
		}
		
		
		
	}
	
		
	void Update() 
	{
	
		
		// The Android back key saves game data and quits at once.
		if((Application.platform == RuntimePlatform.Android) && Input.GetKey(KeyCode.Escape))
		{
			CGameData.Instance.OnApplicationQuit();
			Application.Quit();
			return;
		}
		
	
	    // The intro flight waits until no dialog is visible or queued and sky view is off.
	    if(!startGame)
		{
			if((!isMessageOnScreen()) && (!gui.skyView))
			{
				camController.selectCamera(INTRO_CAM);
				camController.startCurCameraPath(false);
				startGame = true;
				gui.showHUD();
			}
		}
		
		
		
		if(!startGame)
		{
			if(gui.skyView)
				camController.selectCamera(INTRO_CAM);
		}
		// Entering sky view mid-game copies the club camera's pose into the intro camera so the
		// view starts where the player was; clearing startGame stops aiming until the hand-back.
		if((gui.skyView)&&(startGame))
		{
			Vector3 vec = camController.cameras[CLUB_CAM].transform.position;
			if(vec.y > 345)
				vec.y -= 360;
			
			camController.cameras[CLUB_CAM].transform.position = vec;
			camController.cameras[INTRO_CAM].transform.rotation = camController.cameras[CLUB_CAM].transform.rotation;
			camController.cameras[INTRO_CAM].transform.position = camController.cameras[CLUB_CAM].transform.position;
			camController.selectCamera(INTRO_CAM);
			camController.startCurCameraPath(true);
			startGame = false;
			
			// A yaw above 92 starts the sky-view sweep turning right.
			if(camController.cameras[INTRO_CAM].transform.eulerAngles.y > 92) camTurningRight = true;
			
		}
		
		
		// While the intro camera is active, club input and aiming tools stay off.
		if (camController.getCurCameraIndex() == INTRO_CAM)
		{
			clubScript.disableInput = true;
			gui.showAimingTools = false;
			if(!gui.skyView)
			{
				if(camController.cameras[CLUB_CAM].transform.eulerAngles.y > 345)
					camController.alignCameraAngles(INTRO_CAM, CLUB_CAM, false);
				else
					camController.alignCameraAngles(CLUB_CAM);
			}
			if(camController.isCurCamPathFinished())
			{
				// Hand-back to the club camera happens only after the path ends, outside sky view,
				// and with the two cameras within 5 degrees.
				if((!gui.skyView)&&(camController.angleDiff(INTRO_CAM, CLUB_CAM) < 5))
				{
					// The orbit radius becomes the real ball-to-camera distance, so later orbiting
					// keeps the framing the intro ended with.
					cameraRotationRadius = Vector3.Distance(ball.transform.position, camController.cameras[INTRO_CAM].transform.position);
					clubScript.setAngle(curCamAngle);
					camController.selectCamera(CLUB_CAM);
					camController.setCurCameraWatch(true);
						
					clubScript.disableInput = false;
					gui.showAimingTools = true;
				}
				else
				{
					// In sky view the camera sweeps its yaw between about 10 and 65: turning right
					// stops once yaw is in 65 to 92, turning left flips back at 10 or less.
					if(camTurningRight)
					{
						camController.rotateCurCameraToAngle(new Vector3(0,65,0), 0.05f);
						if(camController.cameras[INTRO_CAM].transform.eulerAngles.y >= 65)
						{
							if(camController.cameras[INTRO_CAM].transform.eulerAngles.y < 92)
								camTurningRight = false;
						}
					}
					else
					{
						camController.rotateCurCameraToAngle(new Vector3(0,10,0), -0.5f);
						if(camController.cameras[INTRO_CAM].transform.eulerAngles.y <= 10)
							camTurningRight = true;
					}
				}
			}
		}
		
		if(!startGame) return;
	
		// Holding Fire1 counts as well as tapping the up arrow, but only while the ball flies
		// before its first bounce.
		if ((Input.GetKeyDown(KeyCode.UpArrow))||(Input.GetButton("Fire1")))
		{
			if ((ballScript.gotHit)&&(!ballScript.firstBounce))
			{
				Time.timeScale = FAST_FORWARD;
			}
		}
		
		// The post-game scene waits until every dialog is gone, so messages queued at the end are
		// seen.
		if(levelDone && !isMessageOnScreen())
		{
			exitToPostGame();
		}
		
		// The aiming phase runs only while the ball is unhit and no tutorial box is up.
		if(!ballScript.gotHit && !gui.tutorialTextBox.isVisible)
		{
			clubScript.autoSwingEnabled = sliceMeter;
			
			doAvatarAnimation();
			//User just pressed mouse button 
			if (!Input.GetButton("Fire1"))
				mouseHelper.buttonPressed = false;
			// Acts only on the frame the button goes down; the press keeps this area until it is
			// released.
			if (Input.GetButton("Fire1") && (!mouseHelper.buttonPressed))
			{
				mouseHelper.buttonPressed = true;
				if (clubScript.clubInMotion == false)
				{
					clubScript.isMouseOnBall = ballScript.isPointerOnProjectile(Input.mousePosition);
				}
				//If above adjust camera y line, but not on ball adjust camera
                if ((Input.mousePosition.y > ADJUST_CAMERA_TOUCH_AREA_Y)&&(!clubScript.isMouseOnBall))
                {
					// A press on the ball wins over the camera area; anything else is the dead
					// zone.
					mouseHelper.buttonPressedLoc = mousePointerHelper.IN_CAMERA_AREA;
				}
				else if (clubScript.isMouseOnBall)
				{
					mouseHelper.buttonPressedLoc = mousePointerHelper.IN_BALL_AREA;
				}
				else //otherwise we are in the dead zone
				{
					mouseHelper.buttonPressedLoc = mousePointerHelper.IN_DEAD_ZONE;
				}
					
			}
		
			if (camController.getCurCameraIndex() == CLUB_CAM)
			{
				// Aiming visuals are cleared every frame and redrawn by doAimingTools only while
				// swing input is in progress.
				clearGuicontrols();
				// In independent mode the camera turns only before swing input begins; otherwise
				// the slingshot control moves it.
				if (independentCameraMovement)
				{
					if (!clubScript.startedControlMotion)
					{
						doIndependentCameraControl();
						
					}
				}
				else
				{
					doSlingShotCameraControl();
				}
				if ((clubScript.startedControlMotion)&&(!ballScript.gotHit))
					doAimingTools();
				gui.updateSwingPowerText(clubScript.powerPercent, -1, -1);
			
				
				gui.updateTimingText(clubScript.getCurInputTime());
			}
		}
		else
		{
			// During flight the aiming visuals stay hidden, and the camera follows the ball's
			// velocity until the first bounce.
			gui.showAimingTools = false;
			gui.showSwingText = false;
			clearGuicontrols();
			if ((ballScript.gotHit)&&(!ballScript.firstBounce))
			{
				camController.getCurCamera().GetComponent<CCameraScript>().tigerWoodsCam(ball.rigidbody.velocity);
			}
		}
		
		
		// After the first bounce the club camera stops tracking the ball and the turn-end sequence
		// runs.
		if (ballScript.firstBounce)
		{
			if (camController.cameras[CLUB_CAM].enabled)
			{
				camController.setCurCameraWatch(false);
			}
			// The power-up text is placed once per turn at the ball's screen position; resetTurn
			// clears powerUpTextSet for the next shot.
			if (!powerUpTextSet)
			{
				powerUpTextSet = true;
				Vector3 screenPos = camController.getCurCamera().WorldToScreenPoint(ball.transform.position);
				gui.powerUpTextBox.updateMessageBox((int)screenPos.x,(int)screenPos.y, 100, 100, ballScript.hudText);
			}
			gui.distanceTextBox.updateMessageBox(Screen.width/2,Screen.height/2, 200, 50, "Distance: " + ballScript.getFlightDistance());
			// The timer starts only after dialogs clear, with a cheer if this shot scored and a
			// sad sound if not.
			if ((!resetTimeStarted)&&(!isMessageOnScreen()))
			{
				startTime = Time.time;
				resetTimeStarted = true;
				if(ballScript.collectedScore > 0)
				{
					playSound(CheerSound);
				}
				else
				{
					playSound(SadSound);
				}
				
			}
			// Time.time follows timeScale, so with fast-forward still at 8 the two seconds pass in
			// 0.25 real seconds. If the intro camera is active when they expire, the timer is
			// cleared and starts again next frame, so the reset waits until sky view ends.
			if (resetTimeStarted)
			{
				resetTime = Time.time - startTime;
				if (resetTime >= RESET_TIME_AMOUNT)
				{
					resetTimeStarted = false;
					resetTime = 0;
					if (camController.getCurCameraIndex() != INTRO_CAM)
					{
						resetTurn();
					}
				}
			}	
		}	
	}
	
	/// <summary>
	/// Projects the ball through the club camera to place the hit box, the camera-touch boundary,
	/// the power text 20 pixels above the ball, and the club's input origin.
	/// </summary>
	private void updateScreenSwingBox()
	{
		ballScreenPos = camController.cameras[CLUB_CAM].WorldToScreenPoint (ball.transform.position);
		ballScript.setHitBox(ballScreenPos);
		// For example, ball at screen y 200 with a hit box 60 high puts the boundary at 260.
		ADJUST_CAMERA_TOUCH_AREA_Y = (int)ballScreenPos.y + (int)ballScript.hitBox.height;
		gui.updateSwingPowerText(0,(int)ballScreenPos.x, (int)ballScreenPos.y + 20);
		gui.startTouch = ballScreenPos;
		clubScript.setInputStartPos(ballScreenPos);
	}
	
	private void doAvatarAnimation()
	{
		// Any power means a swing is being drawn, so the swing animation is kept playing.
		if (clubScript.powerPercent > 0)
		{
			if (galvoliaScript.getCurAnimation() != CGalvolia.ANI_SWING)
			{
				galvoliaScript.changeAnimation(CGalvolia.ANI_SWING,false);
			}
			// During wind-up beyond 2% power, the animation's time tracks the power percent.
			if ((clubScript.swingClubState == CGolfClub.WIND_UP)&&(clubScript.powerPercent > 0.02f))
			{
				//animation speed needs to be proportional to power percent
				galvoliaScript.changeAnimationTimeByPercent(clubScript.powerPercent, 0.5f);
			}
		}
		else
		{
			// When power drops back to zero, the club is re-aimed along the camera and reset once,
			// guarded by the idle-animation check.
			if (galvoliaScript.getCurAnimation() != CGalvolia.ANI_IDLE)
			{
				clubScript.setAngle(curCamAngle);
				clubScript.reset();
				galvoliaScript.changeAnimation(CGalvolia.ANI_IDLE,false);
			}
			clearGuicontrols();
		}
	}
	
	private void doAimingTools()
	{
		if (sliceMeter)
			gui.accBarOn = true;
		gui.startTouch = camController.cameras[CLUB_CAM].WorldToScreenPoint (ball.transform.position);
		gui.thumbShadowVisible = true;
		gui.showSwingText = true;			
		gui.calcAccPercent(clubScript.curInputTime, clubScript.autoSwingTime);
		lineRenderer.enabled = true;
		// The line ends 32 pixels below the pointer and 0.05 units nearer than the camera's near
		// clip plane.
		Vector3 end = camController.getCurCamera().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y - 32, camController.getCurCamera().nearClipPlane - 0.05f));
		if(useAimPointer) 
		{
			doPreSwingTrajectory();
			lineRenderer.SetPosition(2, end);
		}
		else
		{
			lineRenderer.SetPosition(0, ball.transform.position);
			lineRenderer.SetPosition(1, ball.transform.position);
			lineRenderer.SetPosition(2, end);
		}

		
	}

	
	private void doPreSwingTrajectory()
	{
		
		// The club's predicted trajectory point becomes vertex 0, leading from it to the ball and
		// then to the pointer.
		preSwingTrajectory = clubScript.getPreSwingTrajectory();
		aimPointer = preSwingTrajectory;
		lineRenderer.SetPosition(0, aimPointer);
		lineRenderer.SetPosition(1, ball.transform.position);
	}
	
	/// <summary>
	/// Orbits only while the club is still and swing input has begun; in joystick mode the yaw
	/// comes from the club. Zoom climbs from 60 to 75 over 15 frames.
	/// </summary>
	private void doSlingShotCameraControl()
	{
		if(!clubScript.clubInMotion)
		{
			
			if((clubScript.startedControlMotion) && (!ballScript.gotHit))
			{
				camController.setCurCameraWatch(true);
				if(useJoystickCamRotate)
					curCamAngle = clubScript.getAngle();
			
				//Rotate camera
				camController.getCurCamera().GetComponent<CCameraScript>().rotateCameraAroundPoint(ball.transform, curCamAngle, cameraRotationRadius);
				// The golfer stands 90 degrees round from the club's angle, 0.5 units from the
				// ball.
				galvoliaScript.rotateAroundPoint(ball.transform, clubScript.getAngle()+90, playerPosWhileRotating);
				if (zoom < 75)
				{
					zoom+=1;
					camController.zoomCurCamera(zoom);
				}
			}
		}
		else if ((clubScript.clubInMotion)&&(camController.getCurCameraIndex() == CLUB_CAM))
		{
			camController.setCurCameraWatch(true);
		}
	}
	
	private void doIndependentCameraControl()
	{
		if(!clubScript.clubInMotion)
		{
			// Only presses that began in the camera area drag the camera.
			if(Input.GetButton("Fire1") && (mouseHelper.buttonPressedLoc == mousePointerHelper.IN_CAMERA_AREA))
			{
					if(!startedAim)
					{
						startedAim = true;
						startCamAngle = curCamAngle;
						camRotateOrigin = Input.mousePosition;
						// The first frame records the start angle and pointer, and clears
						// startedControlMotion so the drag is not read as a swing.
						clubScript.startedControlMotion = false;
					}
					else
					{	
						// Every 15 pixels of horizontal drag turn the camera by one degree: 150
						// pixels to the right adds 10.
						doManualCameraControl(startCamAngle + (Input.mousePosition.x - camRotateOrigin.x)/15);
					}
			}
			else
			{
				startedAim = false;
			}
		}
		else if((clubScript.clubInMotion) && (camController.getCurCameraIndex() == CLUB_CAM))
		{
			camController.setCurCameraWatch(true);
		}
	}
	
	/// <summary>
	/// Sets the club's angle, then reads it back, so the camera and golfer follow whatever angle
	/// the club kept.
	/// </summary>
	private void doManualCameraControl(float angle)
	{
		curCamAngle = angle;
		clubScript.setAngle(curCamAngle);
		curCamAngle = clubScript.getAngle();
		camController.setCurCameraWatch(true);
		camController.getCurCamera().GetComponent<CCameraScript>().rotateCameraAroundPoint(ball.transform, curCamAngle, cameraRotationRadius);
		galvoliaScript.rotateAroundPoint(ball.transform, clubScript.getAngle()+90, playerPosWhileRotating);
	}
	
	/// <summary>
	/// turnRight subtracts the step from the yaw, otherwise it is added; joystick mode then takes
	/// the yaw back from the club.
	/// </summary>
	private void doManualCameraControl(bool turnRight, float angle)
	{
		if(!turnRight)
		{
			curCamAngle = curCamAngle + angle;
			clubScript.setAngle(curCamAngle);
			camController.setCurCameraWatch(true);
			if(useJoystickCamRotate)
				curCamAngle = clubScript.getAngle();
		
			camController.getCurCamera().GetComponent<CCameraScript>().rotateCameraAroundPoint(ball.transform, curCamAngle, cameraRotationRadius);
			galvoliaScript.rotateAroundPoint(ball.transform, clubScript.getAngle()+90, playerPosWhileRotating);
		
		}
		else
		{
			curCamAngle = curCamAngle - angle;
			clubScript.setAngle(curCamAngle);
			camController.setCurCameraWatch(true);
			if(useJoystickCamRotate)
				curCamAngle = clubScript.getAngle();
			
			camController.getCurCamera().GetComponent<CCameraScript>().rotateCameraAroundPoint(ball.transform, curCamAngle, cameraRotationRadius);
			galvoliaScript.rotateAroundPoint(ball.transform, clubScript.getAngle()+90, playerPosWhileRotating);
		}
	}

  /// <summary>
  /// Lays targets into a grid of cells in front of the ball, sized by level, and picks one tutorial
  /// or a level banner to queue.
  /// </summary>
  private void createLevel(int curLevel)
  {
		// A single tutorial event is shared; each later setTutorial is guarded by isTutorialSet,
		// so the first one chosen wins.
		EventTutorial evt = new EventTutorial(-1); //This will store the tutorial event
		
		// The grid starts 50 units past the ball in x and z and 10 units above it.
		float minXspawnBounds = ball.transform.position.x + 50;
		float minYspawnBounds = ball.transform.position.y + 10;
		float minZspawnBounds = ball.transform.position.z + 50;
		
		float xCubeSize = 100;
		float yCubeSize = 25;

		int numVertZones = 6;
			
		int numTargets;
		int numTotalTargets;
		
		bool bonusTarget = false;
		bool movingTarget = false;
		
		// curLevel/2 is integer division before rounding, so this gives half the level rounded up:
		// level 3 gives 1 + 1 = 2, level 4 gives 2; the result is kept between 1 and 6.
		int numHoriZones = (int)Mathf.Round(curLevel/2);
		if(curLevel % 2 == 1) numHoriZones++;

		if(numHoriZones < 1)
		{
			numHoriZones = 1;
		}
		else if(numHoriZones > 6)
		{
			numHoriZones = 6;
		}
		
		
		// Level 15: 36 targets, 18 + 15 = 33 mandatory, 36 balls.
		if (curLevel >= 15)
		{
			numTotalTargets = (curLevel * 2) + 6;
			if (numTotalTargets % 2 == 0)
			{
				numTargets = numTotalTargets / 2 + curLevel;
			}
			else
			{
				numTargets = numTotalTargets + curLevel;
			}
			clubScript.setSliceTime(2);
		}
		else if ((curLevel > 10)&&(curLevel < 15))
		{
			// Level 12: 24 targets, 12 mandatory, 15 balls.
			numTotalTargets = curLevel * 2;
			if (numTotalTargets % 2 == 0)
			{
				numTargets = numTotalTargets / 2;
			}
			else
			{
				numTargets = numTotalTargets;
			}
			clubScript.setSliceTime(3);
		}
		else if ((curLevel >= 5)&&(curLevel <= 10))
		{
			// Level 7: 9 targets, odd, so all 9 are mandatory; level 8: 10 targets, 5 mandatory.
			numTotalTargets = curLevel + 2;
			if (numTotalTargets % 2 == 0)
			{
				numTargets = numTotalTargets / 2;
			}
			else
			{
				numTargets = numTotalTargets;
			}
			clubScript.setSliceTime(4);
		}
		else
		{
			// Below level 5 every target is mandatory; a level of 0 or less places none.
			numTotalTargets = curLevel;
			numTargets = numTotalTargets;
		}
		
		mandatoryTargets = numTargets;
		// Three spare balls beyond the mandatory target count.
		numBalls = mandatoryTargets + 3;
	
		int[,,] zones;
		// Cells indexed x, height, z; a 1 marks a cell already holding a target.
		zones = new int[6,4,6];
		// A fixed seed makes the draws below start from the same sequence each time a level is
		// built.
		UnityEngine.Random.seed = 1;
		
		if(curLevel == 1)
		{
			evt.setTutorial(CGameData.TUTORIAL_FIRST_LEVEL);
		}
		for(int i = 0; i < numTotalTargets;i++)
		{
			bonusTarget = false;
			movingTarget = false;
			int xPos = 0;
			int zPos = 0;
			int yPos = 0;
			
			float xTargetPos = 0;
			float yTargetPos = 0;
			float zTargetPos = 0;
			
			// Retries until an empty cell is drawn. Cells in row or column 0 use height 0 or 1,
			// others 0 to 3, so the target count must fit the reachable cells: one zone gives 2
			// cells, which level 2 fills exactly.
			do
			{
			xPos = UnityEngine.Random.Range(0,numHoriZones);
			zPos = UnityEngine.Random.Range(0,numHoriZones);
			if((xPos == 0)||(zPos == 0))
				yPos = UnityEngine.Random.Range(0,2);
			else
				yPos = UnityEngine.Random.Range(0,numVertZones-2);
					
			} while(zones[xPos,yPos,zPos] != 0);
			
			zones[xPos,yPos,zPos] = 1;
			
			// Cell index times cube size plus the grid origin: xPos 2 lands 200 units beyond
			// minXspawnBounds.
			xTargetPos = xPos * xCubeSize + minXspawnBounds;
			zTargetPos = zPos * xCubeSize + minZspawnBounds;
			yTargetPos = yPos * yCubeSize + minYspawnBounds;
			
			Vector3 spawnAt = new Vector3(xTargetPos, yTargetPos, zTargetPos);

			// Each target is turned from this object's forward toward the ball's position with x
			// and z negated.
			Vector3 ballToInstBackOff = ball.transform.position;
			ballToInstBackOff.x = ballToInstBackOff.x * -1;
			ballToInstBackOff.z = ballToInstBackOff.z * -1;
			
			Quaternion curRotation = Quaternion.FromToRotation(transform.forward, ballToInstBackOff); 
			
			Transform target = (Transform)Instantiate(targetPrefab, spawnAt, curRotation);
			
			// The first numTargets targets get true as the first argument to initTarget; after
			// those, the bonus-target tutorial may be chosen.
			if(numTargets > 0)
			{
				bonusTarget = true;
				numTargets--;
			}
			else
			{
				if((!evt.isTutorialSet()) && (!CGameData.Instance.hasTutorialBeenSeen(CGameData.TUTORIAL_BONUS_TARGET)))
					evt.setTutorial(CGameData.TUTORIAL_BONUS_TARGET);
			}
			
			// Above level 3, draws 5 to 9 out of 0 to 9 make a target move, about half of them;
			// level was set from the same value in Start.
			int rand = UnityEngine.Random.Range(0,10);
			if(level > 3)
			{
				if(rand > 4)
				{
					movingTarget = true;
					if((!evt.isTutorialSet()) && (!CGameData.Instance.hasTutorialBeenSeen(CGameData.TUTORIAL_MOVING_TARGET)))
						evt.setTutorial(CGameData.TUTORIAL_MOVING_TARGET);
				}
			}
			
			// Movement type rises with the level: level 4 gives 6.
			int movementType = curLevel + 2;
			
			// Set on the target just made, before its Start.
			target.GetComponent<CTarget>().initTarget(bonusTarget, movingTarget, movementType);
		}
		
		// The slice meter turns on from level 7, and only when useSliceMeter is enabled.
		if((level > 6) && (useSliceMeter))
		{
			sliceMeter = true;
			if((!evt.isTutorialSet()) && (!CGameData.Instance.hasTutorialBeenSeen(CGameData.TUTORIAL_SLICE_METER)))
				evt.setTutorial(CGameData.TUTORIAL_SLICE_METER);
		}
		else
		{
			sliceMeter = false;
		}
		
		// The tutorial event is always queued; the level banner is added only when no tutorial was
		// chosen.
		EventManager.instance.QueueEvent(evt);
		if(!evt.isTutorialSet())
		{
			EventManager.instance.QueueEvent(new EventCreateDialogBox("Level " + curLevel));
		}
	}
  
  
	
	/// <summary>
	/// The ball's collected score and power-up are read before ballScript.reset. clubCounter is
	/// cleared so FixedUpdate can push the next shot.
	/// </summary>
	private void resetTurn()
	{
		Time.timeScale = NORMAL_SPEED;
		score = score + ballScript.collectedScore;
		gui.showHUD();
		if(ballScript.collectedScore > 0)
		{
			numShotsHit++;
		}
		
		// Applied before the ball is used up, so power-up 1 leaves a net gain of one ball.
		applyPowerUp(ballScript.collectedPowerUp);
		powerUpTextSet = false;
		gui.accBarOn = false;
		clubCounter = 0;
		clubScript.reset();
		ballScript.reset();
		camController.selectCamera(CLUB_CAM);
		camController.resetAllCameras();
		// Slingshot control stops the camera tracking; other controls re-aim the club along the
		// camera. Either way the camera is placed at the club's angle and the yaw is read back.
		if(clubScript.controlType == CGolfClub.SLINGSHOT_CONTROL)
		{
			camController.setCurCameraWatch(false);
		}
		else 
		{	
			clubScript.setAngle(curCamAngle);
		}
		camController.getCurCamera().GetComponent<CCameraScript>().rotateCameraAroundPoint(ball.transform, clubScript.getAngle(), cameraRotationRadius);
		
		curCamAngle = clubScript.getAngle();
		camController.setCurCameraWatch(true);
		gui.killAllText();	
		if(CameraAim)
		{
			camController.cameras[CLUB_CAM].transform.LookAt(ball.transform);
		}
		
		
		galvoliaScript.reset();
		zoom = normalZoomAmt;
		// One ball used per turn; the count text is updated only while it is not negative.
		numBalls--;
		if(numBalls >= 0)
			gui.updateNumBallsText(numBalls);
        gui.updateScoreText(score);
		gui.showAimingTools = true;
		
		// A turn without a hit breaks the streak. At three hitting turns in a row the achievement
		// is awarded, and again on each further turn the streak lasts.
		if(targetHitThisTurn)
			targetHitCounter++;
		else
			targetHitCounter = 0;
		
		targetHitThisTurn = false;
		
		if(targetHitCounter >= 3)
			CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_THREE_IN_A_ROW);

		
		// The level ends when balls run out or no mandatory target is left; Update loads the
		// post-game scene once dialogs clear.
		if(numBalls <= 0 || countTargets() <= 0)
		{
			levelDone = true;
			// More than 10000 points gained during this level.
			if(score - oldScore > 10000)
			{
				CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_HIGH_SCORE);
			}
			float percent = getLevelCompletePercentage();
			if(CGameData.Instance.isLevelComplete(percent))
			{
				switch (level)
				{
				case 1:
					CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_FINISH_LEVEL_1);
					break;
				case 4:
					CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_FINISH_LEVEL_4);
					break;
				case 8:
					CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_FINISH_LEVEL_8);
					break;
				case 11:
					CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_FINISH_LEVEL_11);
					break;
				default:
					break;
				}
			}
		}
	}
    
	/// <summary>
	/// Only power-up 1 does anything here, adding two balls; every other value is ignored.
	/// </summary>
	private void applyPowerUp(int powerUp)
	{
		switch(powerUp)
		{
			case 1:
				numBalls = numBalls + 2;
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Counts by the "target" tag: true counts every tagged object, false only mandatory ones.
	/// </summary>
	private int countTargets(bool returnTotalCount)
	{
		int count = 0;
		GameObject[] targets = GameObject.FindGameObjectsWithTag("target");
		foreach (GameObject target in targets)
		{
			if (returnTotalCount)
			{
                count++;
			}
			else
			{
				if (target.GetComponent<CTarget>().mandatoryTarget)
				{
                    count++;
				}
			}
		}
		return count;
	}
	
	/// <summary>
	/// Counts mandatory targets by the clone name of the target prefab, scanning every GameObject
	/// in the scene.
	/// </summary>
	private int countTargets()
	{
		int count = 0;
		GameObject[] gos = (GameObject[]) GameObject.FindObjectsOfType(typeof(GameObject));
		
		foreach (GameObject go in gos)
		{
			if(go.name == targetPrefab.gameObject.name + "(Clone)" && go.GetComponent<CTarget>().mandatoryTarget)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Counts scene objects whose name matches exactly.
	/// </summary>
	private int countObjects(string obj)
	{
		int count = 0;
		GameObject[] gos = (GameObject[]) GameObject.FindObjectsOfType(typeof(GameObject));
		
		foreach (GameObject go in gos)
		{
			if(go.name == obj)
			{
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Eight mandatory targets with three left give 5/8 = 62.5, which Math.Round takes to the even
	/// 62; zero mandatory targets gives 0/0, which is NaN.
	/// </summary>
	private float getLevelCompletePercentage()
	{
		int targets = countTargets();
		float percent = mandatoryTargets - targets;
		percent = percent/mandatoryTargets;
		
		percent = percent * 100;
		percent = (float)Math.Round(percent);
		
		return percent;
	}
	
	/// <summary>
	/// Stores this level's results; the score gained is added only if the percentage counts as
	/// complete.
	/// </summary>
	private void levelComplete()
	{
		float percent = getLevelCompletePercentage();

		CGameData.Instance.numBalls = numBalls;
		CGameData.Instance.setLevel(level);
		CGameData.Instance.levelComplete = percent;
		if(CGameData.Instance.isLevelComplete(percent))
			CGameData.Instance.score = CGameData.Instance.score + score - oldScore;
		CGameData.Instance.numShotsFired = numShotsFired;
		CGameData.Instance.numShotsHit = numShotsHit;
	}
	
	private void playSound(AudioClip sound)
	{
		audio.clip = sound;
		audio.Play();
	}

	private void exitToPostGame()
	{
		levelComplete();
		Application.LoadLevel("postGame");
	}
	
	
	/// <summary>
	/// A message counts as pending while the tutorial box is visible or any event is still queued.
	/// </summary>
	private bool isMessageOnScreen()
	{
		//Don't start yet if there are messages on the screen
		if((!gui.tutorialTextBox.isVisible) && (EventManager.instance.getNumEvents() == 0))
			return false;
		
		return true;
	}
	
	private void clearGuicontrols()
	{
		gui.thumbShadowVisible = false;
		lineRenderer.enabled = false;
	}
	
	
	/// <summary>
	/// Toggles from the stored preference rather than the field, then saves the new value.
	/// </summary>
	public void SetAimingTool()
	{
		if(PlayerPrefs.GetString("UseAimPointer") == "true")
		{
			useAimToolButton.Text = "AIMING TOOL OFF";
			useAimPointer = false;
			PlayerPrefs.SetString("UseAimPointer","false");
		}
		else
		{
			useAimToolButton.Text = "AIMING TOOL ON";
			useAimPointer = true;
			PlayerPrefs.SetString("UseAimPointer","true");
		}
	}
}
