/*
 * Plays music and sound effects through five AudioSource components on the same GameObject, taken
 * in component order. The first plays music, the second most effects, the third the arrow and
 * laser-weapon sounds, the fourth the first ring sound and the roach death, and the fifth the
 * second ring sound. Each play method first checks the Music or Sound flag from scJuego's config
 * manager. Assigning a new clip to a shared source cuts off whatever that source was playing.
 */
using UnityEngine;

public class scSoundManager : MonoBehaviour {

	//Variables privadas
	private AudioSource musica;	
	private AudioSource sonido;
	private AudioSource sonido2;	
	private AudioSource sonido3;
	private AudioSource sonido4;

	//Variables publicas
	//Musica
	public AudioClip Musica0;
	public AudioClip Musica1;
	public AudioClip Musica2;
	public AudioClip Musica3;
	public AudioClip Musica4;
	public AudioClip Musica5;
	
	//Sonido
	//Menu
	public AudioClip BotonMenu1;
	public AudioClip BotonMenu2;

	//Sonido
	//Juego
	public AudioClip ChoqueCubo;
	public AudioClip MuerteCubo;
	public AudioClip Boton;
	public AudioClip Teleport;
	public AudioClip LaserBeam;
	public AudioClip Portal;
	public AudioClip Llave;
	public AudioClip Flecha;
	public AudioClip ArmaLaser;
	public AudioClip MuerteCucaracha;
	
	public AudioClip Anillo1;
	public AudioClip Anillo2;
	
	private scJuego juego;
	private int musicaActual = -1;
	
	// Use this for initialization
	void Awake () {
		// Needs at least five AudioSource components, and their order on the GameObject fixes each
		// one's role.
		musica = GetComponents<AudioSource>()[0];
		sonido = GetComponents<AudioSource>()[1];
		sonido2 = GetComponents<AudioSource>()[2];
		sonido3 = GetComponents<AudioSource>()[3];
		sonido4 = GetComponents<AudioSource>()[4];
		musicaActual = -1;
		
		juego = GetComponent<scJuego>();
	}
	
	public void PlayMusica(int aindex){
		if (musicaActual != aindex){ //solo tambia la musica si esta diferente a la actual
			switch (aindex){
			case 0:
				musicaActual = 0;
				musica.clip = Musica0;
				break;
			case 1:
				musicaActual = 1;
				musica.clip = Musica1;
				break;
			case 2:
				musicaActual = 2;
					musica.clip = Musica2;
				break;
			case 3:
				musicaActual = 3;
				musica.clip = Musica3;
				break;
			case 4:
				musicaActual = 4;
				musica.clip = Musica4;
				break;
			case 5:
				musicaActual = 5;
				musica.clip = Musica5;
				break;
			// An index outside 0 to 5 plays Musica0 without updating musicaActual, so repeating
			// such a call restarts the track.
			default:
				musica.clip = Musica0;
				break;		
			}
			// The track index and clip are set even when music is off, so Refrescar can start the
			// chosen track later.
			if (juego.getConfigManager().Music){
				musica.Play();
			}
		}
	}
	
	public void PlayChoqueCubo(){
		if (juego.getConfigManager().Sound){
			sonido.clip = ChoqueCubo;
			sonido.Play();
		}
	}
	
	public void PlayMuerteCubo(){
		if (juego.getConfigManager().Sound){
			sonido.clip = MuerteCubo;
			sonido.Play();
		}
	}
	
	public void PlayBoton(){
		if (juego.getConfigManager().Sound){
			sonido.clip = Boton;
			sonido.Play();
		}
	}
	
	public void PlayBotonMenu1(){
		if (juego.getConfigManager().Sound){
			sonido.clip = BotonMenu1;
			sonido.Play();
		}
	}
	
	public void PlayBotonMenu2(){
		if (juego.getConfigManager().Sound){
			sonido.clip = BotonMenu2;
			sonido.Play();
		}
	}
	
	public void PlayTeleport(){
		if (juego.getConfigManager().Sound){
			sonido.clip = Teleport;
			sonido.Play();
		}
	}
	
	public void PlayLaserBeam(){
		if (juego.getConfigManager().Sound){
			sonido.clip = LaserBeam;
			sonido.Play();
		}
	}
	
	public void PlayPortal(){
		if (juego.getConfigManager().Sound){
			sonido.clip = Portal;
			sonido.Play();
		}
	}
	
	public void PlayLlave(){
		if (juego.getConfigManager().Sound){
			sonido.clip = Llave;
			sonido.Play();
		}
	}
	
	public void PlayFlecha(){
		if (juego.getConfigManager().Sound){
			// Volume is restored here because StopSonido2 silences this source.
			sonido2.volume = 1;
			sonido2.clip = Flecha;
			sonido2.Play();
		}
	}
	
	public void PlayArmaLaser(){
		if (juego.getConfigManager().Sound){
			sonido2.volume = 1;
			sonido2.clip = ArmaLaser;
			sonido2.Play();
		}
	}
	
	public void PlayAnillo1(float aPitch){
		//pasa el aPitch en el parametro porque es la velocidad del cubo
		if (juego.getConfigManager().Sound && ! sonido3.isPlaying){
			// Reached only after the previous ring sound has finished, so rapid calls don't
			// restart it; the pitch is set again on each call.
			sonido3.volume = 1;
			sonido3.pitch = aPitch;
			sonido3.clip = Anillo1;
			sonido3.Play();
			
		}
	}
	
	public void PlayAnillo2(){
		if (juego.getConfigManager().Sound && ! sonido4.isPlaying){
			sonido4.volume = 1;
			sonido4.clip = Anillo2;
			sonido4.Play();
		}
	}
	
	public void StopSonido2(){
		sonido2.volume = 0;
		sonido2.Stop();
	}
	
	public void Refrescar(){
		if (juego.getConfigManager().Music){
			if (! musica.isPlaying){
				musica.Play();
			}
		}else{
			musica.Stop();
		}
	}
	
	public void PlayCustom(AudioSource aSound){
		if (juego.getConfigManager().Sound){
			// The caller's own source plays only with sound enabled, and only if it isn't already
			// playing.
			if (! aSound.isPlaying){
				aSound.Play();
			}
		}
	}
	
	public void PlayMuerteCucaracha(){
		if (juego.getConfigManager().Sound){
			// Shares this source with PlayAnillo1 and keeps whatever pitch that call last set.
			sonido3.clip = MuerteCucaracha;
			sonido3.Play();
		}
	}

}
