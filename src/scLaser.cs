/*
 * Any trigger entry destroys the cube through scJuego; RotarLaser turns the Modelo child 90
 * degrees about Y.
 */
using UnityEngine;

public class scLaser : MonoBehaviour {

	private Transform laser;
	
	void Awake () {
		laser = this.transform.FindChild("Modelo");
	}
	
	void OnTriggerEnter(){
		DestruirCubo();
	}
	
	private void DestruirCubo(){
		scJuego.getInstancia().getCuboController().DestruirCubo();
	}
	
	public void RotarLaser(){
		laser.Rotate(new Vector3(0,90,0));
	}
}
