/*
 * Destroys the player cube on any trigger entry into this collider, whatever entered it.
 */
using UnityEngine;

public class scPrensaCollider : MonoBehaviour
{	 
	void OnTriggerEnter() 
    {
		scJuego.getInstancia().getCuboController().DestruirCubo();
    }
}
