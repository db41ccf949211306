/*
 * A scoring target. Start sets its base points from its distance to a fixed point and makes
 * non-mandatory targets red, extra-ball power-ups. Moving targets step through direction-code
 * strings on a timer. When the ball hits before its first bounce, the target adds a closeness
 * bonus, spawns an explosion, plays a sound, may award achievements, queues an EventTargetHit and
 * destroys itself. CProjectileScript reads pointValue, powerUp and powerUpText from it.
 */
using UnityEngine;

public class CTarget : MonoBehaviour
{
	public	int				pointValue;
	public  int				powerUp;
	public	Transform		explosionPrefab;
	public	bool			mandatoryTarget;
	public	AudioClip		expSound;

	private string[] 		targetPath;
	private int				pathIndex;
	private int				curPath;
	
	private float 			pathUpdateTimer;
	private float			pathUpdateInterval;
	private float 			startTime;

	public float  			speed;
	public bool				movingTarget;
	

	public string			powerUpText;
	
	private Vector3			vel;

	public void initTarget(bool mandatory, bool moving,float spd)
	{
		mandatoryTarget = mandatory;
		speed = spd;
		movingTarget=moving;
		vel=Vector3.zero;
	}

	private void applyTargetColor()
	{
		// if first target avoid set material
		if(mandatoryTarget==false)
		{
			this.renderer.material.color = Color.red;
			powerUp=0;
		}
	}

	private void applyTargetPowerUp()
	{
		if(mandatoryTarget==false)
		{
			powerUp=1;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// The multiplier depends on movingTarget, so initTarget must run before Start. A distance
		// of 100 gives 1000 points when still and 5000 when moving.
		calcPointValue(new Vector3(13.0f,0.2f,8.8f));
		curPath=0;
		pathIndex=0;
		vel=Vector3.zero;

		// In path(), r and l move along x, u and d along y, and b and f along z. s stops the
		// target, x keeps the previous velocity, and '.' ends the path.
		targetPath = new string[6] {"rxxxxxsxxxlxxxxxsxxx.", "lxxxxxsxxxrxxxxxsxxx.", "uxxxxxsxxxdxxxxxsxxx.", "dxxxxxsxxxuxxxxxsxxx.","bxxxxxsxxxfxxxxxsxxx.", "fxxxxxsxxxbxxxxxsxxx."};
		
		pathUpdateTimer=0f;
		pathUpdateInterval=0.2f;	
		
		// The color step sets powerUp to 0 and the next step sets it to 1, so non-mandatory
		// targets end with the extra-ball power-up. Mandatory targets keep their configured value.
		applyTargetColor();
		applyTargetPowerUp();
	}
	

	private void calcPointValue(Vector3 startPos)
	{
		float factor = Vector3.Distance(startPos, this.transform.position);
		if (movingTarget==true)
		{
			factor = factor*50.0f;
		}
		else
		{
			factor = factor*10.0f;
		}

		pointValue = (int)factor;
	}
	
	// Update is called once per frame
	void Update ()
	{
			if(movingTarget==true)
			{
				path();
				transform.Translate(vel*Time.deltaTime);



				// Moving targets are kept at a height of 10 or above.
				if (transform.position.y <= 10)
					transform.position = new Vector3(transform.position.x, 10, transform.position.z);
			}

	}
	
	void OnCollisionEnter(Collision col)
	{
		if (col.collider.name == "ball")
		{
			BoxCollider coll = GetComponent<BoxCollider>();

			// The bonus is the average of the box collider's x and y size minus how far the
			// contact lies from the centre in x and y. For example, size (4, 4) with margins 0.5
			// and 0.5 gives 3, which adds 1 point after halving.
			float marginX = Mathf.Abs(transform.position.x - col.contacts[0].point.x);
			float marginY = Mathf.Abs(transform.position.y - col.contacts[0].point.y);
			float factor = (coll.size.x + coll.size.y)/2;
			factor -= (marginX + marginY);

	
			CProjectileScript ball=col.collider.GetComponent<CProjectileScript>();

			// Only a ball that has not yet bounced scores and destroys the target.
			if(ball.firstBounce==false)
			{
				pointValue += (int)(factor/2);
				Instantiate(explosionPrefab, transform.position, Quaternion.identity);
				if(powerUp==1)
				{
					powerUpText="Extra Ball!";
				}
				AudioSource.PlayClipAtPoint(expSound, transform.position);
				
				print("points: "+pointValue);
				
				if(movingTarget)
				{
					CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_MOVING_TARGET);
				}
				
				// The long-shot achievement needs a still target worth over 5000 after the bonus.
				if(movingTarget==false && pointValue>5000)
				{
					CGameData.Instance.awardAchievement(CGameData.ACHIEVEMENT_LONG_SHOT);
				}

				EventManager.instance.QueueEvent(new EventTargetHit());
				
				Destroy(gameObject);
			}
		}
	}

	void path()
	{
		if (targetPath[curPath][pathIndex] != '.')
		{
			switch(targetPath[curPath][pathIndex])
			{
			case 'r':
				vel = new Vector3(speed,0.0f,0.0f);
				break;
			case 'l':
				vel = new Vector3(-speed,0.0f,0.0f);
				break;
			case 'b':
				vel = new Vector3(0.0f,0.0f,speed);
				break;
			case 'f':
				vel = new Vector3(0.0f,0.0f,-speed);
				break;
			case 'u':
				vel = new Vector3(0.0f,speed,0.0f);
				break;
			case 'd':
				vel = new Vector3(0.0f,-speed,0.0f);
				break;
			case 's':
				vel = new Vector3(0.0f,0.0f,0.0f);
				break;
			default:
				break;
			}
			
			// Each code character is held for one interval, about 0.2 s. Because startTime begins
			// at zero, the first step advances as soon as Time.time reaches the interval.
			if (pathUpdateTimer >= pathUpdateInterval)
			{
				pathIndex++;
				pathUpdateTimer = 0.0f;
				startTime = Time.time;
			}
			else
				pathUpdateTimer= Time.time - startTime;
		}
		else
		{
			pathIndex = 0;
			// The integer form of Random.Range excludes the maximum, so the next path is one of
			// indices 0 to 5.
			curPath = Random.Range(0,targetPath.Length);
		}
	}
}
