/*
 * Draws the in-game interface. It updates the sprite text fields for score, balls and power, and
 * it moves panels in and out through menuSystem. OnGUI then draws the message boxes, a thumb
 * shadow and a timing bar with Unity's immediate-mode GUI. Other code sets the public flags and
 * calls the update methods, and OnGUI reads them each frame. Start must run before OnGUI because
 * it builds the MessageBox values that OnGUI draws.
 */
using UnityEngine;

/// <summary>
/// CGolfGui.
/// </summary>
/// 
public class CGolfGui : MonoBehaviour 
{
    //Menu systems linked to this GUI
    public UIPanelManager menuSystem;
    public Transform howToSystem;

    public SpriteText scoreUIText;
    public SpriteText shotsUIText;
    public SpriteText infoUIText;
    public SpriteText powerUIText;

    //Information for progress bar
    //Calculated as curTime / totalTime
    private float accPercent;

    //Expand menu bars
    public bool accBarOn;
    public bool turnRight;
    public bool turnLeft;
    public bool skyView;
    public bool showSwingText;
    public bool showAimingTools;

    //message box information
    public MessageBox distanceTextBox;
    public MessageBox powerUpTextBox;
    public MessageBox tutorialTextBox;
    private MessageBox swingTextBox;
    private MessageBox timeTextBox;

    //progress bar
    public Texture2D cameraAdjustmentTex;
    public Texture2D progressBarEmpty;
    public Texture2D progressBarFull;
    private Vector2 sliceMeterSize = new Vector2(300, 65);

    //Thumb shadow related textures
    public bool thumbShadowVisible;
    public Texture2D thumbShadow;
    public Texture2D thumbShadowLine;
    public Vector3 startTouch;
    public Vector2 shadowPos;

	// Use this for initialization
	void Start () 
    {
        // MessageBox is a struct, so these fields hold the boxes themselves, and calls such as
        // disableTextBox on a field change that field in place.
        distanceTextBox = new MessageBox(0, 0, 10, 10, string.Empty, null, false, false);
        powerUpTextBox = new MessageBox(0, 0, 10, 10, string.Empty, "inGameStyle", false, false);
        swingTextBox = new MessageBox(0, 0, 100, 100, string.Empty, "inGameStyle", false, false);
        timeTextBox = new MessageBox(10, Screen.height - 150, 100, 100, string.Empty, "inGameStyle", false, false);
        tutorialTextBox = new MessageBox(0, 0, 10, 10, string.Empty, null, true, true);
        tutorialTextBox.useDefaultGraphics = false;
        showSwingText = false;
        showAimingTools = false;
        skyView = false;

        thumbShadowVisible = false;

        startTouch = Vector3.zero;
    }

    public void killAllText()
    {
        distanceTextBox.disableTextBox();
        powerUpTextBox.disableTextBox();
    }

    public void calcAccPercent(float curTime, float totalTime)
    {
        // Fraction of the timing window that has elapsed: 1 of 4 seconds gives 0.25.
        accPercent = curTime / totalTime;
    }

    //Draw horizontal power progress bar
    private void drawProgressBar(Vector2 pos, float percent)
    {
        // The fill is 300 px wide at 100 percent and inset 4 px inside the 300 by 65 frame; 0.25
        // gives a 75 px bar.
        float percentMeter = percent * 300;
        GUI.DrawTexture(new Rect(pos.x, pos.y, sliceMeterSize.x, sliceMeterSize.y), progressBarEmpty);
        GUI.DrawTexture(new Rect(pos.x + 4, pos.y + 4, percentMeter, 30), progressBarFull);
    }

    private void drawThumbShadow()
    {
        // The immediate-mode GUI counts y from the top while Input counts from the bottom, hence
        // the Screen.height flip. The x offset of 0.18 of the width centres the 0.36-wide texture
        // on the pointer.
        shadowPos.x = Input.mousePosition.x - Screen.width * 0.18f;
        shadowPos.y = Screen.height - Input.mousePosition.y - Screen.height * 0.075f;
        // The shadow is drawn only while it is below the start touch; once above, the flag is
        // cleared and stays off until set again.
        if (shadowPos.y > startTouch.y)
        {
            GUI.DrawTexture(new Rect(shadowPos.x, shadowPos.y, Screen.width * 0.36f, Screen.height * 0.2f), thumbShadow);
        }
        else
        {
            thumbShadowVisible = false;
        }
    }

    private void drawThumbLine()
    {
        // The rotation is applied to GUI.matrix, so the matrix is saved and restored to keep later
        // GUI calls unrotated.
        Matrix4x4 backupMatrix = GUI.matrix;

        Vector2 imgSize = new Vector2(127, 344);
        Vector2 pivotPoint = new Vector2(startTouch.x, startTouch.y);
        // The line's height is the pointer's distance from startTouch, and the 90-degree offset
        // turns the vertical texture toward the pointer.
        float length = Vector3.Distance(startTouch, Input.mousePosition);
        Rect drawRect = new Rect(pivotPoint.x - imgSize.x * 0.5f, pivotPoint.y, imgSize.x, length);
        float angle = Mathf.Atan2((startTouch.y) - (Screen.height - Input.mousePosition.y), startTouch.x  - Input.mousePosition.x) * Mathf.Rad2Deg;
        angle += 90;
        GUIUtility.RotateAroundPivot(angle, pivotPoint);
        GUI.DrawTexture(drawRect, thumbShadowLine);

        GUI.matrix = backupMatrix;
    }

    public void updateSwingPowerText(float powerPercent, int x = -1, int y = -1)
    {
        powerPercent *= 100;
        // 0.456 shows as "46 %", and values that round to 0 clear the text.
        powerPercent = Mathf.Round(powerPercent);
        powerUIText.Text = powerPercent.ToString() + " %";
        if (powerPercent == 0)
        {
            powerUIText.Text = string.Empty;
        }
    }

    public void updateTimingText(float time)
    {
        // Below 2 seconds the elapsed time is shown; from 2 seconds on, the text reads "hook!".
        if (time < 2)
        {
            timeTextBox.text = time.ToString() + "s";
        }
        else
        {
            timeTextBox.text = "hook!";
        }
    }

    public void updateNumBallsText(int numBalls)
    {
        shotsUIText.Text = string.Empty + numBalls;
    }

    public void updateScoreText(int score)
    {
        scoreUIText.Text = string.Empty + score;
    }

    public void SetSkyView()
    {
        if (!skyView)
        {
            skyView = true;
        }
        else
        {
            skyView = false;
        }
    }

    public void clickOKButton()
    {
        // The how-to panel opens on a game's first OK; CHowTo.HowToPanel then stores "true" under
        // "HowToShown".
        if (PlayerPrefs.GetString("HowToShown") != "true")
        {
            howToSystem.SendMessage("HowToPanel");
        }

        // Closing the tutorial box also turns off sky view.
        tutorialTextBox.isVisible = false;
        skyView = false;
    }

    public void showMessageBox()
    {
        menuSystem.BringIn("StartPanel");
        // The tutorial box's text is shown through the start panel rather than drawn by OnGUI.
        infoUIText.Text = tutorialTextBox.text;
    }

    public void showHUD()
    {
        menuSystem.BringIn("HUD");
    }

    public void hideHUD()
    {
        menuSystem.Dismiss(UIPanelManager.MENU_DIRECTION.Auto);
    }

    void OnGUI() 
    {
        distanceTextBox.doMessageBox();
        powerUpTextBox.doMessageBox();

        if (thumbShadowVisible)
        {
            drawThumbShadow();
        }

        if (accBarOn)
        {
            // The bar is centred on swingTextBox's x and placed 30 px below its y, and the timing
            // box is forced visible every frame the bar is on.
            drawProgressBar(new Vector2(swingTextBox.textBox.x - sliceMeterSize.x / 2, swingTextBox.textBox.y + 30), accPercent);
            timeTextBox.isVisible = true;
            timeTextBox.doMessageBox();
        }
    }
}
