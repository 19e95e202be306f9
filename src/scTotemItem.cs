using UnityEngine;

/// <summary>
/// One piece of a totem: four faces (Cara1 to Cara4) around the vertical axis. A turn moves every
/// face one side on at once, and the model follows over the next frames.
/// </summary>
public class scTotemItem : MonoBehaviour {

	private scTotemCara[] caras;
	private Renderer[] renderers;
	
	// Quarter turns done so far; face i stands at side (i + giros) % 4. Sides 0 and 1 face the
	// player.
	private int giros = 0;
	private float anguloPendiente = 0f;
	private float velocidadGiro = 180f;

	void Awake () {
		caras = new scTotemCara[4];
		renderers = new Renderer[4];
		for (int i = 0; i < 4; i++){
			Transform cara = transform.FindChild("Cara" + (i + 1));
			caras[i] = cara.GetComponent<scTotemCara>();
			renderers[i] = cara.GetComponent<Renderer>();
		}
	}
	
	public void SetCara(int aCara, scTotemCara.TipoCara aTipo, Color aColor){
		caras[aCara].Tipo = aTipo;
		caras[aCara].ColorCara = aColor;
		
		renderers[aCara].material = transform.parent.GetComponent<scTotem>().GetMaterialCara(aTipo);
		renderers[aCara].material.color = aColor;
	}
	
	public void Girar(){
		giros = (giros + 1) % 4;
		anguloPendiente += 90f;
	}
	
	public bool EstaGirando(){
		return anguloPendiente > 0f;
	}
	
	private int GetIndiceEnPosicion(int aLado){
		return (aLado - giros + 4) % 4;
	}
	
	public scTotemCara GetCaraEnPosicion(int aLado){
		return caras[GetIndiceEnPosicion(aLado)];
	}
	
	public void SetIntensidadColorCara(int aLado, float aIntensidad){
		int lCara = GetIndiceEnPosicion(aLado);
		renderers[lCara].material.color = caras[lCara].ColorCara * aIntensidad;
	}
	
	void Update () {
		if (anguloPendiente > 0f){
			float lPaso = Mathf.Min(velocidadGiro * Time.deltaTime, anguloPendiente);
			transform.Rotate(Vector3.up, lPaso);
			anguloPendiente -= lPaso;
		}
	}
}
