/*
 * A collectible key: a trigger entry marks it for removal, starts its explosion particles if
 * particles are enabled, records the key in the progress manager and plays a sound. Update then
 * hides the light, model and particle children while the explosion plays, and destroys the object
 * once it stops or when particles are off.
 */
using UnityEngine;

public class scLlave : MonoBehaviour {

	public enum TipoLlave {LLAVE_AZUL,LLAVE_ROJA,LLAVE_AMARILLA,LLAVE_VERDE,LLAVE_NARANJA,LLAVE_VIOLETA}
	public TipoLlave tipo;
	private ParticleSystem particulasExplosion;
	
	private bool destruir = false;
	
	private scJuego juego;
	
	void Awake () {
		particulasExplosion = transform.FindChild("ParticulasExplosion").GetComponent<ParticleSystem>(); 
		juego = scJuego.getInstancia();
	}
	
	void OnTriggerEnter(){
		ObtenerLlave();
	}
	
	void Update(){
		if(destruir){
			if(particulasExplosion.isPlaying && juego.getConfigManager().Particles){
				transform.FindChild("Luz").gameObject.SetActive(false);
				transform.FindChild("Modelo").gameObject.SetActive(false);
				transform.FindChild("Particulas").gameObject.SetActive(false);
			}else{
				Destroy(this.gameObject);
			}
		}
	}
	
	private void ObtenerLlave(){
		destruir = true;
		if(!particulasExplosion.isPlaying && juego.getConfigManager().Particles)
			particulasExplosion.Play();
			
		// The key is chosen by the GameObject name, not by the tipo field; an unlisted name
		// records nothing but still plays the sound.
		switch (this.name) {
			case "LlaveAzul":
				juego.getProgressManager().SetLlaveAzul(true);
				break;
			case "LlaveRoja":
				juego.getProgressManager().SetLlaveRoja(true);
				break;
			case "LlaveAmarilla":
				juego.getProgressManager().SetLlaveAmarilla(true);
				break;
			case "LlaveVerde":
				juego.getProgressManager().SetLlaveVerde(true);
				break;
			case "LlaveNaranja":
				juego.getProgressManager().SetLlaveNaranja(true);
				break;
			case "LlaveVioleta":
				juego.getProgressManager().SetLlaveVioleta(true);
				break;
			default:
				break;
		}
		juego.getSoundManager().PlayLlave();
	}
}
