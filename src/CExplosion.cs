using UnityEngine;

/// <summary>
/// Effect object that removes itself once its lifetime runs out.
/// </summary>
public class CExplosion : MonoBehaviour 
{
	public float explosionTime = 1.5f;
	
	// Use this for initialization
	void Start() 	
	{
		// Destroy with a delay schedules removal, so the effect plays for explosionTime seconds
		// first.
		Destroy(gameObject, explosionTime);
	}
}
