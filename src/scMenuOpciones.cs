/*
 * Drives the options screen. SetJuego finds the MenuOpciones object, wires five scBotonMenu
 * buttons to handlers and paints the toggle buttons from the config. Activar moves the camera
 * there and enables the buttons only when the transition ends; the return handler disables them
 * again. OnGUI adds an immediate-mode Credits button and a credits panel that takes turns with the
 * 3D buttons. SetJuego must be called before Activar or any click, since every handler uses juego
 * and the button scripts.
 */
using UnityEngine;


public class scMenuOpciones : MonoBehaviour
{
	private scJuego juego;
	private Transform musicButton;
	private Transform soundButton;
	private Transform particlesButton;
	private scBotonMenu musicButtonScript;
	private scBotonMenu soundButtonScript;
	private scBotonMenu particlesButtonScript;
	private scBotonMenu resetProgressButtonScript;
	private scBotonMenu returnButtonScript;
	
	/// <summary>
	/// Assigned to a toggle button's renderer when its setting is on; mtBotonInactivo is used when
	/// it is off.
	/// </summary>
	public Material mtBotonActivo;
	public Material mtBotonInactivo;
	
	private Transform menuOpciones;
	
	/// <summary>
	/// Set when the buttons are enabled and cleared on return; gates the on-screen Credits button.
	/// </summary>
	private bool mostrarBotonCreditos;
	/// <summary>
	/// While true, the credits panel is drawn and the 3D buttons stay disabled.
	/// </summary>
	private bool mostrarCreditos;

	public GUIStyle CreditosStyle;
	
	public void SetJuego(scJuego aJuego)
	{
		juego = aJuego;
		Inicializar();
		ActualizarMateriales();
	}

	private void Inicializar()
	{
		// GameObject.Find returns only an active object with this name, so the options menu must
		// be active in the scene when SetJuego runs.
		menuOpciones = GameObject.Find("MenuOpciones").transform;
		
		// MUSICA
		musicButton = menuOpciones.FindChild("MusicButton");
		musicButtonScript = musicButton.GetComponent<scBotonMenu>();
		musicButtonScript.SetOnClick(new scBotonMenu.EventoBotonClick(OnClickMusic));
		
		// SONIDO
		soundButton = menuOpciones.FindChild("SoundButton");
		soundButtonScript = soundButton.GetComponent<scBotonMenu>();
		soundButtonScript.SetOnClick(new scBotonMenu.EventoBotonClick(OnClickSound));
		
		// particulas
		particlesButton = menuOpciones.FindChild("ParticlesButton");
		particlesButtonScript = particlesButton.GetComponent<scBotonMenu>();
		particlesButtonScript.SetOnClick(new scBotonMenu.EventoBotonClick(OnClickParticles));
		
		// / RESET
		Transform resetProgressButton = menuOpciones.FindChild("ResetProgressButton");
		resetProgressButtonScript = resetProgressButton.GetComponent<scBotonMenu>();
		resetProgressButtonScript.SetOnClick(new scBotonMenu.EventoBotonClick(OnClickResetProgress));

		// RETURN
		Transform returnButton = menuOpciones.FindChild("ReturnButton");
		returnButtonScript = returnButton.GetComponent<scBotonMenu>();
		returnButtonScript.SetOnClick(new scBotonMenu.EventoBotonClick(OnClickReturn));

		// Buttons start disabled until the camera move started by Activar finishes.
		InactivarBotones();
	}

	private void OnClickMusic()
	{
		juego.getConfigManager().Music = !juego.getConfigManager().Music;
		// Refrescar follows the music flip so the sound manager picks up the new setting; the
		// sound toggle does not call it.
		juego.getSoundManager().Refrescar();
		juego.getSoundManager().PlayBotonMenu2();

		ActualizarMateriales();
	}

	private void OnClickSound()
	{
		juego.getConfigManager().Sound = !juego.getConfigManager().Sound;
		juego.getSoundManager().PlayBotonMenu2();
		ActualizarMateriales();
	}

	private void OnClickParticles()
	{
		juego.getConfigManager().Particles = !juego.getConfigManager().Particles;
		juego.getSoundManager().PlayBotonMenu2();
		ActualizarMateriales();
	}

	private void OnClickResetProgress()
	{
		// Has no material to update, so it only resets progress and plays feedback.
		juego.getProgressManager().ResetProgress();
		juego.getSoundManager().PlayBotonMenu2();
	}

	private void OnClickReturn()
	{
		// Hides the Credits button so it does not linger on the title screen.
		mostrarBotonCreditos = false;
		InactivarBotones();
		juego.VolverTituloPrincipal();
		juego.getSoundManager().PlayBotonMenu1();
	}

	public void Activar()
	{
		// ActivarBotones is passed as the transition-end callback, so the buttons respond only
		// after the camera arrives.
		juego.getCamara().ChangePosition(menuOpciones.position,
		                                 new scCamara.OnCamaraTransicionEnd(ActivarBotones));
	}

	private void ActivarBotones()
	{
		resetProgressButtonScript.SetActivo(true);
		musicButtonScript.SetActivo(true);
		soundButtonScript.SetActivo(true);
		particlesButtonScript.SetActivo(true);
		returnButtonScript.SetActivo(true);
		mostrarBotonCreditos = true;
	}

	private void InactivarBotones()
	{
		resetProgressButtonScript.SetActivo(false);
		musicButtonScript.SetActivo(false);
		soundButtonScript.SetActivo(false);
		particlesButtonScript.SetActivo(false);
		returnButtonScript.SetActivo(false);
	}

	/// <summary>
	/// Reflects the three config flags on the toggle buttons; reset and return hold no state and
	/// are not repainted.
	/// </summary>
	private void ActualizarMateriales()
	{
		// MUSICA
		if(juego.getConfigManager().Music)
			musicButton.GetComponent<Renderer>().material = mtBotonActivo;
		else
			musicButton.GetComponent<Renderer>().material = mtBotonInactivo;
		
		// SONIDO
		if(juego.getConfigManager().Sound)
			soundButton.GetComponent<Renderer>().material = mtBotonActivo;
		else
			soundButton.GetComponent<Renderer>().material = mtBotonInactivo;
		
		if(juego.getConfigManager().Particles)
			particlesButton.GetComponent<Renderer>().material = mtBotonActivo;
		else
			particlesButton.GetComponent<Renderer>().material = mtBotonInactivo;
	}

	void OnGUI()

	{	
		if(mostrarBotonCreditos )
		{

			// Font size is one thirtieth of the screen height, e.g. 24 at 720 pixels; the button
			// measures 6 by 1.2 font sizes at the bottom-left corner.
			int fontSize = Mathf.RoundToInt(Screen.height/30f);

			CreditosStyle.fontSize = fontSize;

			if(GUI.Button(new Rect(0, Screen.height - fontSize*1.2f, fontSize*6, fontSize*1.2f), "Credits", CreditosStyle))
			{ 
				// Disabling the 3D buttons keeps clicks on the panel from reaching them; the
				// Credits button is still drawn while mostrarBotonCreditos stays true.
				InactivarBotones();
				mostrarCreditos = true;
			}
		}

		if(mostrarCreditos)
		{
			int fontSize = Mathf.RoundToInt(Screen.height/30f);
			CreditosStyle.fontSize = fontSize;
			// The text colour of the shared style is changed per control and reset to white
			// afterwards, because every label and button reuses this one style.
			CreditosStyle.normal.textColor = Color.white;

			string texto = "Developers:\n\rAlex Moreno\n\rSam Ortega\n\r\n\r\n\r\n\rMusic:\n\rChris Dalton";
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), texto, CreditosStyle);

			CreditosStyle.normal.textColor = Color.blue;
			// Opens the web address shown on the button in the system browser.
			if(GUI.Button(new Rect(Screen.width*0.45f, Screen.height*0.65f,Screen.width*0.1f, fontSize*2), "http://www.composer.example/", CreditosStyle))
			{
				Application.OpenURL("http://www.composer.example/");
			}  

			CreditosStyle.normal.textColor = Color.white;
			if(GUI.Button(new Rect(Screen.width*0.45f, Screen.height*0.8f,Screen.width*0.1f, fontSize*2), "Return", CreditosStyle))
			{ 
				// Returning re-enables the 3D buttons and sets mostrarBotonCreditos again.
				ActivarBotones();
				mostrarCreditos = false;
			}
		}
	}
	
} 
