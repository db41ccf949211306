/*
 * Drives the struck ball. It stores its spawn point, flies until the first bounce, and on that
 * bounce records the distance from the start. A bounce comes from hitting the ground or a target,
 * dropping below y = -1, or slowing almost to a stop. A target hit adds points, a power-up and HUD
 * text. Particle trails show only during hit flight. Pointer hits are tested against a
 * screen-space hitBox, and reset returns everything to its spawn state for the next shot.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class CProjectileScript : MonoBehaviour
{

	public Transform 	target;
	public bool 		gotHit;
	
	private Vector3 	startPos;
	
	
	public bool 			useTrails;
	public ParticleEmitter 	trails;
	public int 		collectedScore;
	public int 		collectedPowerUp;

	public static int			GOING_UP= 1;
	public static int			LEVEL 	= 2;
	public static int			GOING_DOWN = 3;
	
	private static float 		fudgeFactor = 15f;

	private float flightDistance;
	public bool firstBounce;

	public Rect hitBox;
	public bool readyToHit;
	public string hudText;


	void Awake()
	{
		rigidbody.velocity=Vector3.zero;
		rigidbody.angularVelocity=Vector3.zero;
		gotHit=false;		
		startPos=this.transform.position;

		readyToHit=false;	
		hitBox=new Rect(0,0,10,10);

	}
	
	public void setHitBox(Vector3 pos)
	{
		int width=80;
		
		// The box is 80 units square, centred horizontally on pos and starting at pos.y. For
		// example, pos.x = 200 gives x from 160 to 240.
		hitBox=new Rect(pos.x - width/2,pos.y,width,width);
	}

	public void setTarget(Transform transform)
	{
		target=transform;
	}


	public bool isPointerOnProjectile(Vector3 pos)
	{
		readyToHit=hitBox.Contains(pos);
		return readyToHit;
	}
	
	public int getVertDir()
	{
		// A threshold of ±15 on vertical speed: y = 20 is GOING_UP, 0 is LEVEL and -20 is
		// GOING_DOWN.
		if (rigidbody.velocity.y>=fudgeFactor)
		{
			return GOING_UP;
		}

		if (rigidbody.velocity.y < fudgeFactor && rigidbody.velocity.y>=-fudgeFactor)
		{
			return LEVEL;
		}
			
		return GOING_DOWN;
	}

	
	public float getFlightDistance()
	{
		return flightDistance;
	}
	
	public void curvePath(float amt)
	{
		// This needs a ConstantForce component. The sideways push is in the ball's local x, and
		// bounce and reset clear it.
		constantForce.relativeForce = new Vector3(amt,0,0);		
	}
	
	public void reset()
	{
		rigidbody.velocity=Vector3.zero;
		rigidbody.angularVelocity=Vector3.zero;
		transform.rotation=Quaternion.identity;
		
		transform.position=startPos;
		constantForce.relativeForce=Vector3.zero;
		gotHit=false;
		flightDistance=0f;
		firstBounce=false;

		collectedScore=0;
		collectedPowerUp=0;
		hudText=string.Empty;	
		
		readyToHit=false;
	}

	private bool isVelocityInRange(Vector3 min, Vector3 max)
	{
		float speedX,speedY,speedZ,speedSum;
		
		// Only the x component is floored. The sum of absolute components must lie strictly
		// between the two sums.
		speedX=Mathf.Floor(Mathf.Abs(rigidbody.velocity.x));
		speedY=Mathf.Abs(rigidbody.velocity.y);
		speedZ=Mathf.Abs(rigidbody.velocity.z);
		
		speedSum=speedX+speedY+speedZ;

		if (speedSum>min.x+min.y+min.z && speedSum < max.x+max.y+max.z)
		{
			return true;
		}
		return false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The first drop below y = -1 mirrors the vertical velocity as a bounce and records the
		// distance travelled.
		if (transform.position.y < -1)
		{
			if(firstBounce==false)
			{
				rigidbody.velocity=new Vector3(rigidbody.velocity.x,-rigidbody.velocity.y,rigidbody.velocity.z);		
				firstBounce=true;

				flightDistance = Vector3.Distance(startPos, this.transform.position);
			}
		}

		// The bounds sum to 0 and 1, so this is true when the ball is nearly stopped but still
		// moving. For example, velocity (0.9, 0.3, 0.2) floors x to 0 and sums to 0.5.
		if(gotHit && isVelocityInRange(Vector3.zero,new Vector3(1f,-1f,1f))==true)
		{
			firstBounce=true;
				
			flightDistance = Vector3.Distance(startPos, transform.position);
		
		}


		if(gotHit && firstBounce==false)
		{
			// Leftover particles are cleared while trails are off, so a re-enabled trail starts
			// empty.
			if(trails.enabled==false ||useTrails==false)
			{
				trails.ClearParticles();
			}

			if(useTrails==true)
			{
				trails.enabled=true;
			}
		}else
		{
			trails.enabled=false;
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		if (col.collider.name == "Ground" && gotHit == true && firstBounce==false)  
		{


			bounce();

		}

		if (target)
		{
			// Spawned targets are matched by their instance name, which is the target's name with
			// "(Clone)" appended.
			string s = target.name+"(Clone)";
			if (col.gameObject.name == s && firstBounce==false)
			{
				bounce();

				// Points add up across hits, while the power-up and HUD text are overwritten by
				// the latest target.
				collectedScore+=col.gameObject.GetComponent<CTarget>().pointValue;
				collectedPowerUp=col.gameObject.GetComponent<CTarget>().powerUp;
				hudText=col.gameObject.GetComponent<CTarget>().powerUpText;
			}	
		}
	}

	void bounce()
	{

		// This also plays the attached AudioSource and stops any curve force.
		flightDistance = Vector3.Distance(startPos, this.transform.position);
		firstBounce=true;
		audio.Play();
		constantForce.relativeForce=Vector3.zero;	
		
	}

}
