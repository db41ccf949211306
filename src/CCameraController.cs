using UnityEngine;

/// <summary>
/// The level's cameras: which one is live, the intro and sky-view flights, and turning one camera
/// toward the way another faces.
/// </summary>
public class CCameraController : MonoBehaviour
{
	public Camera[] cameras;
	public Transform watchTarget;
	/// <summary>
	/// The high point over the range that the intro flies down from and the sky view rises to.
	/// </summary>
	public Vector3 skyPoint;
	public float pathTime = 3;
	public float turnStep = 1;
	
	private Vector3[] startPositions;
	private Quaternion[] startRotations;
	private float[] startZooms;
	private int curCamera;
	private int targetCamera;
	private bool watch;
	private Vector3 pathStart;
	private Vector3 pathEnd;
	private float pathTimer;
	private bool pathStarted;
	
	void Awake()
	{
		startPositions = new Vector3[cameras.Length];
		startRotations = new Quaternion[cameras.Length];
		startZooms = new float[cameras.Length];
		for (int i = 0; i < cameras.Length; ++i)
		{
			startPositions[i] = cameras[i].transform.position;
			startRotations[i] = cameras[i].transform.rotation;
			startZooms[i] = cameras[i].fieldOfView;
		}
	}
	
	/// <summary>
	/// The selected camera is the only one enabled, and holds its own aim until watching is asked
	/// for again.
	/// </summary>
	public void selectCamera(int index)
	{
		curCamera = index;
		watch = false;
		for (int i = 0; i < cameras.Length; ++i)
		{
			cameras[i].enabled = (i == index);
		}
	}
	
	public int getCurCameraIndex()
	{
		return curCamera;
	}
	
	public Camera getCurCamera()
	{
		return cameras[curCamera];
	}
	
	public void setCameraTarget(int index)
	{
		targetCamera = index;
	}
	
	public void setCurCameraWatch(bool on)
	{
		watch = on;
	}
	
	/// <summary>
	/// Down (false): from the sky point to where the target camera stands. Up (true): from here to
	/// the sky point.
	/// </summary>
	public void startCurCameraPath(bool toSky)
	{
		pathStart = toSky ? getCurCamera().transform.position : skyPoint;
		pathEnd = toSky ? skyPoint : cameras[targetCamera].transform.position;
		getCurCamera().transform.position = pathStart;
		pathTimer = 0;
		pathStarted = true;
	}
	
	/// <summary>
	/// A camera that has not set off has not arrived.
	/// </summary>
	public bool isCurCamPathFinished()
	{
		return pathStarted && pathTimer >= pathTime;
	}
	
	public float angleDiff(int a, int b)
	{
		return Mathf.Abs(Mathf.DeltaAngle(cameras[a].transform.eulerAngles.y, cameras[b].transform.eulerAngles.y));
	}
	
	/// <summary>
	/// Turns the current camera a step toward the way camera target faces; the yaw moves on its
	/// plain value, so it goes the long way across 360/0.
	/// </summary>
	public void alignCameraAngles(int target)
	{
		turnCamera(curCamera, target, turnStep, false);
	}
	
	/// <summary>
	/// Turns camera from a step toward the way camera to faces, the short way across 360/0; snap
	/// turns it all the way at once.
	/// </summary>
	public void alignCameraAngles(int from, int to, bool snap)
	{
		turnCamera(from, to, snap ? 360 : turnStep, true);
	}
	
	private void turnCamera(int index, int target, float step, bool yawShortWay)
	{
		Vector3 from = cameras[index].transform.eulerAngles;
		Vector3 to = cameras[target].transform.eulerAngles;
		float yaw = yawShortWay ? Mathf.MoveTowardsAngle(from.y, to.y, step) : Mathf.MoveTowards(from.y, to.y, step);
		cameras[index].transform.eulerAngles = new Vector3(Mathf.MoveTowardsAngle(from.x, to.x, step), yaw, Mathf.MoveTowardsAngle(from.z, to.z, step));
	}
	
	/// <summary>
	/// Adds step degrees to the current camera's yaw, stopping on angle.y when a step would pass it.
	/// </summary>
	public void rotateCurCameraToAngle(Vector3 angle, float step)
	{
		Transform cam = getCurCamera().transform;
		Vector3 euler = cam.eulerAngles;
		float yaw = euler.y + step;
		if ((euler.y - angle.y) * (yaw - angle.y) < 0)
		{
			yaw = angle.y;
		}
		cam.eulerAngles = new Vector3(euler.x, yaw, euler.z);
	}
	
	public void zoomCurCamera(float fov)
	{
		getCurCamera().fieldOfView = fov;
	}
	
	public void resetAllCameras()
	{
		for (int i = 0; i < cameras.Length; ++i)
		{
			cameras[i].transform.position = startPositions[i];
			cameras[i].transform.rotation = startRotations[i];
			cameras[i].fieldOfView = startZooms[i];
		}
	}
	
	/// <summary>
	/// After the frame's scripts: the flight moves on, and a watching camera looks at its target.
	/// </summary>
	void LateUpdate()
	{
		Transform cam = getCurCamera().transform;
		if (pathStarted && pathTimer < pathTime)
		{
			pathTimer += Time.deltaTime;
			cam.position = Vector3.Lerp(pathStart, pathEnd, pathTimer / pathTime);
		}
		if (watch)
		{
			cam.LookAt(watchTarget);
		}
	}
}
