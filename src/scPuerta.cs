/*
 * Moves a door's child model between two marker positions: opening lowers it toward
 * PosicionEntradaPuerta and closing raises it toward PosicionSalidaPuerta, at five units per
 * second along y only. SetAbierta changes the state, or snaps the model into place at once when
 * asked. It does nothing when the map marks the door's truncated position as an objective.
 */
using UnityEngine;

public class scPuerta : MonoBehaviour {

	//Variables privadas
	private Transform puerta;
	private Transform posicionSalidaPuerta;
	private Transform posicionEntradaPuerta;
	
	private bool abierta;
	private float velocidadSalida = 5;	
	
	// Use this for initialization
	void Awake () {
		puerta = transform.FindChild("Modelo");
		posicionSalidaPuerta = transform.FindChild("PosicionSalidaPuerta");
		posicionEntradaPuerta = transform.FindChild("PosicionEntradaPuerta");
	}
	
	// Metodos especiales

	public void SetAbierta(bool aAbierta, bool aInstantaneo){
		//verificamos que no sea objetivo, si es objetivo no hace nada
		if (!scJuego.getInstancia().getMapa().EsObjetivo((int)transform.position.x, (int)transform.position.y, (int)transform.position.z)){
			abierta = aAbierta;
			
			if (aInstantaneo){
				if (abierta){
					puerta.position = posicionEntradaPuerta.position;
				}else{
					puerta.position = posicionSalidaPuerta.position;
				}
			}
		}
	}
	
	public void ToggleActivo(){
		SetAbierta(!Abierta(),false);
	}
	
	public bool Abierta(){
		return abierta;
	}
	
	public void RotarPuerta(){
		// Turns the model a quarter turn about z.
		puerta.Rotate(new Vector3(0,0,90));
	}

	// Update is called once per frame
	void Update () {

		if (abierta){
			if (puerta.position.y > posicionEntradaPuerta.position.y){
				// The step is clamped to the remaining gap so the model never overshoots; for
				// example, a 0.03 gap with a 0.1 step moves exactly 0.03.
				float lDeltaVelocidad = Time.deltaTime * - velocidadSalida;
				
				if (lDeltaVelocidad < posicionEntradaPuerta.position.y - puerta.position.y){
					lDeltaVelocidad = posicionEntradaPuerta.position.y - puerta.position.y;
				}
				puerta.position = new Vector3(puerta.position.x,puerta.position.y + lDeltaVelocidad, puerta.position.z);
			}
		}else{
			if (puerta.position.y < posicionSalidaPuerta.position.y){

				float lDeltaVelocidad = Time.deltaTime * velocidadSalida;
				
				if (lDeltaVelocidad > posicionSalidaPuerta.position.y - puerta.position.y){
					lDeltaVelocidad = posicionSalidaPuerta.position.y - puerta.position.y;
				}				

				puerta.position = new Vector3(puerta.position.x,puerta.position.y + lDeltaVelocidad, puerta.position.z);
			}
		}
	}
}
