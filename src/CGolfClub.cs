/*
 * Turns pointer or joystick drags into a golf swing. Update starts a drag when the button is held
 * over the ball and calls calcPower every frame while the drag lasts. On release, or once the hold
 * exceeds autoSwingTime with auto swing on, it calls swingClub. calcPower derives power and aim
 * angle from the drag according to controlType and scales power onto 0 to 800. swingClub turns the
 * hold time into slice and the angle and power into swingPower, and reset clears that state for
 * the next shot.
 */
using UnityEngine;

/// <summary>
/// CGolfClub
/// </summary>
public class CGolfClub : MonoBehaviour 
{
    //Control Types
    public const int FLICK_CONTROL = 1;
    public const int SLINGSHOT_CONTROL = 2;
    public const int PLUNGER_CONTROL = 3;

    public Transform grassClippingPrefab;

    public bool joystickControl;
    public Vector2 joystickInput;

    /// <summary>
    /// Selects the branch calcPower takes.
    /// </summary>
    public int controlType = PLUNGER_CONTROL;
    /// <summary>
    /// Within this class swingClubState is only reset to WIND_UP; Update plays the hit effects when
    /// it equals HIT_BALL.
    /// </summary>
    public static int WIND_UP = 0, START_SWING = 1, HIT_BALL = 2;
    public int swingClubState;

    private const float AUTO_ROTATE_AMOUNT = 0.5f;

    public bool isMouseOnBall;
    /// <summary>
    /// Half of optimalInputTime; set in Start and in setSliceTime.
    /// </summary>
    private float SWING_TIMING_THRESHOLD;

    private const float ANGLE_INPUT_DIFFERENCE = 3;
    private const float SMALL_SLICE = 3.5f;
    private const float LARGE_SLICE = 7f;

    private const float DEADZONE_LEFT = 88;
    private const float DEADZONE_RIGHT = 92;
    private const float RIGHT_ANGLE = 90;
    private const float POWER_MULTIPLIER = 2f;
    
    private bool capPower;

    //Related to the mouse input for the swing
    private float power;
    private Vector3 mouseStartPos;
    private Vector3 oldMousePos;
    private bool autoSwing;
    public float autoSwingTime = 4;
    public bool autoSwingEnabled;

    //player club control (spinning)
    private bool playSound;
    public bool startedControlMotion;

    public bool disableInput;

    public Vector3 swingPower;
    public bool clubInMotion;
    private float flickTime;
    private float startTime;

    //Related to aiming the club
    private float angle;
    private float rawAngle;
    private float angleDiff;

    /// <summary>
    /// The angle a plunger drag is measured from; targetAngle is baseAngle plus the drag's
    /// deviation from straight down.
    /// </summary>
    private float baseAngle;
    private float targetAngle;

    public float curInputTime;
    private float optimalInputTime;
    public float slice;
    public float powerPercent;
    public float maxPower;
    private float oldPower;
    public float powerDiff;

    public bool useSmoothAngleTransition;
    private bool useFineAngle;

    /// <summary>
    /// Bounds enforced by clampAngle; the plunger branch of calcPower widens them to 0 and 100.
    /// </summary>
    private float minAngle = 10;
    private float maxAngle = 70;

    void Start()
    {
        capPower = true;
        autoSwingTime = 4;
        startedControlMotion = false;
        // With the default of 4 seconds, the ideal hold is 2 s and the wide-slice threshold is 1
        // s.
        optimalInputTime = autoSwingTime / 2;
        isMouseOnBall = false;

        SWING_TIMING_THRESHOLD = optimalInputTime / 2;

        swingClubState = WIND_UP;
        playSound = false;
        useSmoothAngleTransition = false;
    }

    public void reset()
    {
        clubInMotion = false;
        startedControlMotion = false;
        // The current aim becomes the base for the next plunger drag.
        baseAngle = angle;
        targetAngle = angle;
        powerPercent = 0;
        power = 0;
        flickTime = 0;
        startTime = 0;
        curInputTime = 0;
        slice = 0;

        isMouseOnBall = false;

        swingClubState = WIND_UP;
        playSound = false;

        useFineAngle = false;
    }

    public void setInputStartPos(Vector3 start)
    {
        mouseStartPos = start;
    }

    public void setSliceTime(float newTime)
    {
        // Negative times are ignored and the previous timing is kept.
        if (newTime < 0) return; //something failed

        autoSwingTime = newTime;
        optimalInputTime = autoSwingTime / 2;
        SWING_TIMING_THRESHOLD = optimalInputTime / 2;
    }

    public float getCurPower()
    {
        return power;
    }

    public float getCurInputTime()
    {
        return curInputTime;
    }

    public void swingClub(float power)
    {
        // Slice is signed by how early or late the release is. With the defaults, a 2.5 s hold
        // gives 0.5, within the 1 s threshold, and 0.5 × 3.5 = 1.75. A 3.5 s hold gives 1.5 × 7 =
        // 10.5, and a 0.5 s hold gives -10.5.
        slice = curInputTime - optimalInputTime;
        if (Mathf.Abs(slice) > SWING_TIMING_THRESHOLD)
        {
            slice *= LARGE_SLICE;
        }
        else
        {
            slice *= SMALL_SLICE;
        }
        curInputTime = 0;

        // The trajectory uses the power and angle fields as calcPower last left them.
        swingPower = getPreSwingTrajectory();
        clubInMotion = true;
        startedControlMotion = false;
        flickTime = 0;
        startTime = 0;
    }

    public Vector3 getPreSwingTrajectory()
    {
        float x1, y1, xVel, yVel;
        x1 = Mathf.Cos(Mathf.Deg2Rad * angle);
        y1 = Mathf.Sin(Mathf.Deg2Rad * angle);
        xVel = x1 * power;
        yVel = y1 * power;
        // The horizontal components come from the angle in the XZ plane and the vertical one is
        // their average: angle 0 and power 800 give (800, 400, 0), and angle 90 gives about (0,
        // 400, 800).
        float yVel2 = (xVel + yVel) / 2;
        return new Vector3(xVel, yVel2, yVel);
    }

    private void fixAngle()
    {
        // Only one 360 step is applied: 370 becomes 10 and -10 becomes 350.
        if (angle > 360)
        {
            angle -= 360;
        }
        else if (angle < 0)
        {
            angle += 360;
        }
    }

    private float fixAngle(float newAngle)
    {
        if (newAngle > 360)
        {
            newAngle -= 360;
        }
        else if (newAngle < 0) 
        {
            newAngle += 360;
        }

        return newAngle;
    }

    private void clampAngle()
    {
        if (angle < minAngle)
        {
            angle = minAngle;
        }

        if (angle > maxAngle)
        {
            angle = maxAngle;
        }
    }

    private float clampAngle(float newAngle)
    {
        if (newAngle < minAngle)
        {
            newAngle = minAngle;
        }

        if (newAngle > maxAngle)
        {
            newAngle = maxAngle;
        }

        return newAngle;
    }
    
    public void incAngle(float amt)
    {
        angle += amt;
        clampAngle();
    }

    public void setAngle(float newAngle)
    {
        angle = newAngle;
        clampAngle();

        baseAngle = angle;
        targetAngle = angle;
    }

    private void smoothAngleTransition(float newAngle)
    {
        // Within 3 degrees the angle snaps to the target; otherwise it moves 0.5 degrees per call,
        // so going from 40 to 50 takes 15 steps before the snap.
        if (Mathf.Abs(angle - newAngle) < ANGLE_INPUT_DIFFERENCE)
        {
            angle = newAngle;
            return;
        }

        if (angle > newAngle)
        {
            angle -= AUTO_ROTATE_AMOUNT;
        }
        else if (angle < newAngle)
        {
            angle += AUTO_ROTATE_AMOUNT;
        }
    }

    public float getAngle()
    {
        return angle;
    }

    public float getRawAngle()
    {
        return rawAngle;
    }

    void calcPower()
    {
        // Seconds since the drag started; swingClub reads this to compute the slice.
        curInputTime = flickTime - startTime;

        switch (controlType)
        {
            case FLICK_CONTROL:
                {
                    if (!joystickControl)
                    {
                        rawAngle = Mathf.Atan2(Input.mousePosition.y - mouseStartPos.y, Input.mousePosition.x - mouseStartPos.x) * Mathf.Rad2Deg;
                        // Flick aim is the drag direction less 45 degrees. Power is the vertical
                        // travel as a percentage of screen height, divided by the hold time.
                        angle = rawAngle - 45;
                        float deltaMouseY = Mathf.Abs(Input.mousePosition.y - mouseStartPos.y);
                        float yPercentage = deltaMouseY / Screen.height;
                        power = (yPercentage * 100) / curInputTime;
                    }
                    break;
                }
            case SLINGSHOT_CONTROL:
                {
                    //angle calculation
                    rawAngle = Mathf.Atan2(Input.mousePosition.y - mouseStartPos.y, Input.mousePosition.x - mouseStartPos.x) * Mathf.Rad2Deg;
                    // The drag direction less 225 degrees, so pulling back opposite the shot sets
                    // the aim.
                    float correctedAngle = rawAngle - 225;
                    if (useSmoothAngleTransition)
                    {
                        smoothAngleTransition(correctedAngle);
                    }
                    else
                    {
                        angle = correctedAngle;
                    }

                    //power calculation
                    if (!joystickControl)
                    {
                        power = Mathf.Abs(Input.mousePosition.y - mouseStartPos.y);
                    }

                    break;
                }
            case PLUNGER_CONTROL:
                {
                    minAngle = 0;
                    maxAngle = 100;
                    //power calculation
                    if (Input.mousePosition.y > mouseStartPos.y)
                    {
                        // A drag above the start point gives no power and returns early, skipping
                        // both the scaling and the angle clamp below for this frame.
                        power = 0;
                        powerPercent = 0;
                        return;
                    }

                    if (!joystickControl)
                    {
                        if (Input.mousePosition.y > 0)
                        {
                            // Power is the downward travel in pixels; once the pointer is at or
                            // below the screen's bottom edge, it is measured to y = 0.
                            power = Mathf.Abs(Input.mousePosition.y - mouseStartPos.y);
                        }
                        else
                        {
                            power = mouseStartPos.y - 0;
                        }
                    }
                    else if(joystickInput.y < 0)
                    {
                        // A joystick pull-down maps to power directly: a y of -0.5 gives 500.
                        power = joystickInput.y * -1000;
                    }


                    // The aim is recomputed only when the pointer moved sideways since the last
                    // frame and is not level with the start point horizontally, so a purely
                    // vertical drag keeps the previous target.
                    if (Input.mousePosition.x != oldMousePos.x && Input.mousePosition.x != mouseStartPos.x)
                    {
                        //the needed angle directions have changed
                        targetAngle = angle;
                        float inputY = mouseStartPos.y - Input.mousePosition.y;
                        float inputX = mouseStartPos.x - Input.mousePosition.x;
                        // Offsets are the start minus the current position, so a straight downward
                        // drag gives 90 degrees and no change from baseAngle. Dragging 100 px down
                        // and 100 px left gives 45, so targetAngle becomes baseAngle - 45.
                        rawAngle = Mathf.Atan2(inputY, inputX) * Mathf.Rad2Deg;

                        // Unless fine aiming is on, 88 to 92 degrees snaps to exactly 90, so a
                        // small sideways wobble does not move the aim.
                        if (!useFineAngle && rawAngle > DEADZONE_LEFT && rawAngle < DEADZONE_RIGHT)
                        {
                            rawAngle = RIGHT_ANGLE;
                        }

                        angleDiff = rawAngle - RIGHT_ANGLE;
                        targetAngle = baseAngle + angleDiff;
                    }

                    if (useSmoothAngleTransition)
                    {
                        smoothAngleTransition(targetAngle);
                    }
                    else
                    {
                        angle = targetAngle;
                    }

                    break;
                }
        }

        if (!joystickControl)
        {
            // Power becomes a fraction of maxPower, capped at 1 while capPower is set, and is then
            // rescaled: a maxPower of 200 and a 100 px drag give 0.5 and a power of 400.
            powerPercent = power;
            powerPercent /= maxPower;
            if (capPower)
            {
                if (powerPercent >= 1)
                {
                    powerPercent = 1;
                }
            }
            power = powerPercent * 800;
        }
        else
        {
            // For the joystick, power stays as the branch set it and the percentage is the
            // pull-down amount.
            powerPercent = -joystickInput.y;
        }

        clampAngle();
    }

    void Update()
    {
        if (disableInput) return;

        bool doInput = false;
        if (!joystickControl)
        {
            // Fire1 is polled every frame, so releasing it ends the drag on the next Update.
            doInput = Input.GetButton("Fire1");
        }
        else
        {
            if (!clubInMotion)
            {
                if (joystickInput.x != 0 || joystickInput.y != 0)
                {
                    doInput = true;
                }
            }
        }

        if (doInput && !clubInMotion && isMouseOnBall && !startedControlMotion)
        {
            // Plunger drags start from the position given to setInputStartPos rather than from
            // where the press happened.
            if (controlType != PLUNGER_CONTROL)
            {
                mouseStartPos = Input.mousePosition;
            }
            oldMousePos = Input.mousePosition;
            startedControlMotion = true;
            power = 0;
            // startTime and flickTime start equal, so curInputTime counts from this frame.
            startTime = Time.time;
            flickTime = startTime;
        }

        if (startedControlMotion)
        {
            flickTime = Time.time;
            calcPower();
            oldMousePos = Input.mousePosition;
        }

        if (autoSwingEnabled)
        {
            // swingClub zeroes curInputTime, so autoSwing clears on the frame after it fires.
            if (curInputTime > autoSwingTime)
            {
                autoSwing = true;
            }
            else
            {
                autoSwing = false;
            }
        }

        if ((!doInput && startedControlMotion) || autoSwing)
        {
            swingClub(power);
        }

        if (swingClubState == HIT_BALL && !playSound)
        {
            // playSound limits the sound and grass clippings to one play per shot until reset
            // clears it.
            playSound = true;
            audio.Play();
            Instantiate(grassClippingPrefab, transform.position, Quaternion.identity);
        }
    }
}
