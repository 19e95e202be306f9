/*
 * Plays the portal's child burst particle system on demand, finding it once in Awake.
 */
using UnityEngine;

public class scPortal : MonoBehaviour {
	private Transform ParticulasBurst;
	
	void Awake() 
	{ 
		ParticulasBurst = transform.FindChild("ParticulasBurst");
	}

	public void Burst()
	{
		ParticulasBurst.GetComponent<ParticleSystem>().Play();
	}
}
