using UnityEngine;

/// <summary>
/// Moves one camera: around the ball while aiming, and after the ball in flight.
/// </summary>
public class CCameraScript : MonoBehaviour
{
	public Transform target;
	public float followDistance = 10;
	public float followHeight = 4;
	
	/// <summary>
	/// The shot for an angle flies along (cos, sin) in x and z, so the camera stands on the
	/// opposite side of point, at its own height, looking at it.
	/// </summary>
	public void rotateCameraAroundPoint(Transform point, float angle, float radius)
	{
		float x1 = Mathf.Cos(Mathf.Deg2Rad * angle) * radius;
		float z1 = Mathf.Sin(Mathf.Deg2Rad * angle) * radius;
		transform.position = new Vector3(point.position.x - x1, transform.position.y, point.position.z - z1);
		transform.LookAt(point);
	}
	
	/// <summary>
	/// Stays behind the ball along its flight over the ground, and above it, looking at it.
	/// </summary>
	public void tigerWoodsCam(Vector3 velocity)
	{
		Vector3 behind = new Vector3(velocity.x, 0, velocity.z).normalized * followDistance;
		transform.position = target.position - behind + Vector3.up * followHeight;
		transform.LookAt(target);
	}
}
