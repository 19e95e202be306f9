/*
 * Makes one level-select marker clickable. Each frame in the level menu it reads touch or mouse
 * input and raycasts from the main camera. If the hit object has this marker's name, it plays a
 * button sound, fades the camera out and loads the stored branch and level when the fade ends.
 * SetJuego must run before the first Update, which dereferences juego.
 */
using UnityEngine;

public class scMenuNivelesDef : MonoBehaviour {
	private int rama, nivel;
	/// <summary>
	/// Whether the current touch began on this marker; a tap counts only if it both starts and ends
	/// here.
	/// </summary>
	private bool coincidetouch;
	
	private scJuego juego;
	private scCamara camara;
	
	// CONTROL DE INPUTS
	private bool cargandoNivel;

	// ESTADO BLOQUEADO
	private bool locked = true;

	public void SetJuego(scJuego aJuego)
	{
		juego = aJuego;
		camara = juego.getCamara();
	}
	
	public void setNivel(int aRama, int aNivel)
	{
		rama = aRama;
		nivel = aNivel;
		
		// Prefixes a zero, so level 5 shows "05" and level 12 shows "012".
		transform.Find("NumeroNivel").GetComponent<TextMesh>().text = "0" + aNivel;
	}

	public void setLocked(bool aLocked)
	{
		locked = aLocked;
	}
	
	void Update()
	{
		if(juego.getEstadoJuego() == scJuego.EstadoJuego.MENUNIVELES)
		{
			// Markers start locked and become active only after setLocked(false).
			if(!locked)
			{
				// DETECCION DE INPUTS
				// finger touchs and mouse
				bool hayInput = false;
				bool clickTouch = false;
				float posX = 0.0f;
				float posY = 0.0f;
				
				// FIRST: Detect Touchs
				if(Input.touchCount != 0)
				{
					hayInput = true;
					
					// just one fingers
					Touch touch = Input.touches[0];
					posX = touch.position.x;
					posY = touch.position.y;
					
					switch(touch.phase)
					{
						case TouchPhase.Began:
							if(CoincidePosicionPuntero(posX, posY))
								coincidetouch = true;
							else
								coincidetouch = false;
							break;
						case TouchPhase.Stationary:
							break;
						case TouchPhase.Moved:
							break;
						case TouchPhase.Ended:
							// A release counts as a click only if the press also began here; the
							// position is tested again below before loading.
							if(coincidetouch & CoincidePosicionPuntero(posX, posY))
								clickTouch = true;
							else
								coincidetouch = false;
							break;
					}
				}
				else if(Input.mousePresent)
				{
					hayInput = true;
					posX = Input.mousePosition.x;
					posY = Input.mousePosition.y;
		
					// DETECTAR SI EL USUARIO HIZO CLICK
					if(Input.GetMouseButtonDown(0))
					{
						clickTouch = true;
					}
				}
		
				// CARGAR NIVEL
				if(hayInput && clickTouch && CoincidePosicionPuntero(posX, posY))
				{
					CargarNivel();
					clickTouch = false;
				}
			}
		}
	}

	private void CargarNivel()
	{
		// Guards against repeated clicks starting several fades; the flag is never cleared, so
		// each marker instance loads at most once.
		if(!cargandoNivel)
		{
			cargandoNivel = true;
			
			juego.getSoundManager().PlayBotonMenu1();

			camara.FadeOut(new scCamara.OnCamaraFadeOutEnd(OnFadeOutEnded));
		}
	}

	/// <summary>
	/// Runs as the fade-out callback: fades back in and asks the game to load the level in play
	/// state.
	/// </summary>
	private void OnFadeOutEnded()
	{
		camara.FadeIn();
		juego.CargarNivel(rama, nivel, scJuego.EstadoJuego.JUEGO);
	}
	
	private bool CoincidePosicionPuntero(float aX, float aY)
	{
		Vector2 posicion = new Vector2(aX, aY);
		// GENERAR RAYO
		Ray rayo = Camera.main.ScreenPointToRay(posicion);
		RaycastHit rayohit;
				
		// Only hits within 100 units count, and matching is by GameObject name, which
		// scMenuNiveles makes unique per level.
		if(Physics.Raycast(rayo, out rayohit, 100.0f))
		{
			if(rayohit.collider.gameObject.name.Equals(gameObject.name))
			{
				return true;
			}				
		}
		return false;
	}
}
