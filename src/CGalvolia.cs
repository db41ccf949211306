/*
 * Drives the character's animation component and places the character on a circle around a point.
 * Start selects the idle clip and registers a 0.6-second key frame. Update then cross-fades each
 * frame to whichever clip changeAnimation last chose. It holds that clip at speed zero while stop
 * is set or while a caller is scrubbing it by time, and during the swing it raises onKeyFrame once
 * playback passes a key frame. The time-setting methods switch into that scrubbing mode, and
 * changeAnimationSpeed or reset switch back out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// CGalvolia.
/// </summary>
public class CGalvolia : MonoBehaviour 
{
    private string curAnimation;
    public static string ANI_SWING = "swing", ANI_IDLE = "idle";
    public bool stop;
    public bool onKeyFrame;
    private bool manualAnimationUpdate;

    /// <summary>
    /// Clip times in seconds; passing any one of them counts as reaching a key frame.
    /// </summary>
    private List<float> keyFrame;
    private float animationSpeed = 1;

	// Use this for initialization
	void Start () 
    {
        curAnimation = ANI_IDLE;
        animation[ANI_IDLE].speed = animationSpeed;
        animation[ANI_IDLE].wrapMode = WrapMode.Once;
        keyFrame = new List<float>();
        addKeyFrame(0.6f);

        manualAnimationUpdate = false;
	}

    private void addKeyFrame(float frame)
    {
        keyFrame.Add(frame);    
    }

    /// <summary>
    /// Returns true once the current clip's time is at or past any stored key frame, so with the
    /// single 0.6 entry it returns false before 0.6 s and true from then on.
    /// </summary>
    private bool isOnKeyFrame()
    {
        for (int i = 0; i < keyFrame.Count; ++i)
        {
            if (animation[curAnimation].time >= keyFrame[i]) return true;
        }

        return false;
    }
	
	void Update () 
    {
        if (!stop && !manualAnimationUpdate)
        {
            animation[curAnimation].speed = animationSpeed;
        }
        else
        {
            animation[curAnimation].speed = 0;
        }

        // Called every frame, so a clip chosen through changeAnimation takes effect on the next
        // Update.
        animation.CrossFade(curAnimation);

        // onKeyFrame is refreshed only while swinging and otherwise keeps its last value.
        if (curAnimation == ANI_SWING)
        {
            onKeyFrame = isOnKeyFrame();
        }
    }

    public void reset()
    {
        curAnimation = ANI_IDLE;
        animationSpeed = 1;
        animation[curAnimation].speed = animationSpeed;
        animation[curAnimation].time = 0;
        manualAnimationUpdate = false;
    }

    /// <summary>
    /// Inside this method the parameter named animation hides the component property, so here it is
    /// the clip name.
    /// </summary>
    public void changeAnimation(string animation, bool manualUpdate = false)
    {
        curAnimation = animation;
        manualAnimationUpdate = manualUpdate;
    }

    public string getCurAnimation()
    {
        return curAnimation;
    }

    public void changeAnimationTimeByPercent(float percent)
    {
        // Maps a 0-to-1 fraction onto the clip: 0.5 of a 2-second clip sets the time to 1 second.
        animation[curAnimation].time = percent * animation[curAnimation].length;
        animation[curAnimation].speed = 0;

        manualAnimationUpdate = true;
    }

    public void changeAnimationTimeByPercent(float percent, float percentOfAnimationTotal)
    {
        // Scales the fraction to a leading portion of the clip: percentOfAnimationTotal 0.5 and
        // percent 0.5 on a 2-second clip give a time of 0.5 s.
        float animTime = animation[curAnimation].length * percentOfAnimationTotal;
        animation[curAnimation].time = percent * animTime;
        animation[curAnimation].speed = 0;

        manualAnimationUpdate = true;
    }

    public void changeAnimationSpeed(float newSpeed)
    {
        animationSpeed = newSpeed;
        animation[curAnimation].speed = animationSpeed;
        manualAnimationUpdate = false;
    }

    public void rotateAroundPoint(Transform point, float angle, float radius)
    {
        //to make character face center all the time

        //fix angle
        if (angle < 0)
        {
            // Only one 360 step is applied, so -30 becomes 330 but -400 becomes -40.
            angle += 360;
        }
        else if (angle > 360)
        {
            angle -= 360;
        }


        float x1, z1;
        // Puts the character on the circle in the XZ plane around point, at its own height: angle
        // 0, radius 5 and a point at the origin give (5, y, 0).
        x1 = Mathf.Cos(Mathf.Deg2Rad * angle) * radius;
        z1 = Mathf.Sin(Mathf.Deg2Rad * angle) * radius;
        x1 += point.position.x;
        z1 += point.position.z;
        
        Vector3 newPosition = new Vector3(x1, transform.position.y, z1);
        transform.position = newPosition;

        // Atan2(dx, dz) gives the yaw Unity measures from +Z toward +X; in the example above it is
        // -90, turning the character to face back toward the centre. Only the yaw is changed.
        float facingAngle = Mathf.Atan2(point.position.x - transform.position.x, point.position.z - transform.position.z) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, facingAngle, transform.rotation.eulerAngles.z);
    }
}
