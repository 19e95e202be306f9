/*
 * Controls a spike trap: an active flag that swaps the base material, and a one-way firing started
 * by Ejecutar, after which Update raises the spike model each frame until it reaches the exit
 * marker.
 */
using UnityEngine;

public class scPinches : MonoBehaviour {

	private Transform pinches;
	private Transform pinchesBase;
	private Transform posicionSalidaPinches;
	private bool ejecutar;
	
	public Material matActivo;
	public Material matInactivo;
	
	/// <summary>
	/// Starts true, but the base material is set only once SetActivo is called.
	/// </summary>
	private bool activo = true;
	private float velocidadSalida = 5.0f;
	// Use this for initialization
	void Awake() {
		pinches = transform.FindChild("Modelo");
		pinchesBase = transform.FindChild("PinchesBase");
		posicionSalidaPinches = transform.FindChild("PosicionSalidaPinches");
	}
	
	public void SetActivo(bool aActivo) {
		activo = aActivo;
		
		if(activo)
			pinchesBase.GetComponent<MeshRenderer>().material = matActivo;
		else
			pinchesBase.GetComponent<MeshRenderer>().material = matInactivo;
	}
	
	public void ToggleActivo(){
		SetActivo(!IsActivo());
	}
	
	public bool IsActivo() {
		return activo;
	}
	
	public void Ejecutar() {
		// Never cleared once set, so scObjeto.EsPisable treats the tile as blocked from then on.
		ejecutar = true;
	}
	
	public bool IsEjecutado() {
		return ejecutar;
	}
	
	void Update() {
		if(ejecutar)
		{
			if(pinches.position.y < posicionSalidaPinches.position.y)
			{
				float avance = Time.deltaTime * velocidadSalida;
				// Caps the last step so the model stops exactly at the exit height; e.g. with 0.08
				// left and a step of 0.1, it moves 0.08.
				if(avance > posicionSalidaPinches.position.y - pinches.position.y)
					avance = posicionSalidaPinches.position.y - pinches.position.y;
				pinches.position = new Vector3(pinches.position.x, pinches.position.y + avance, pinches.position.z);
			}
		}
	}
}
