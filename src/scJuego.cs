/*
 * Central game controller and singleton: it holds the game state machine, wires the title-screen
 * buttons, creates the in-game GUI buttons and drives level loading through scMapa, scCamara and
 * scCuboController. Reaching a goal or asking for a reset only records a time; Update later calls
 * CargarNivel with TRANSICION, the camera pans, and OnCamaraTransicionEnd removes the old scenery
 * and activates the cube. OnGUI shows the in-game buttons only during JUEGO and draws the pause
 * menu and the final screen with immediate-mode GUI. Pausar stops scaled time through
 * Time.timeScale, and Reanudar restores it together with the next state.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class scJuego : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake; other components reach the controller through getInstancia, so they
	/// depend on this Awake having run.
	/// </summary>
	private static scJuego instancia;
	/// <summary>
	/// Pending level change: setGoal sets this flag and its time, and Update acts on it a second
	/// later.
	/// </summary>
	private bool goal = false;
	private float goalDateTime = 0;
	/// <summary>
	/// Time at which Update reloads the current level; zero means no reset is pending.
	/// </summary>
	private float resetDateTime = 0;
	
	/// <summary>
	/// Current branch and level, plus the target branch and level recorded by setGoal.
	/// </summary>
	private int nivel = 1, rama, proximaRama, proximoNivel;
	
	private scCamara camara;
	private scCuboController cuboController;
	private scProgressManager progressManager;
	private scMapa mapa;
	private scMenuNiveles menuNiveles;
	private scMenuOpciones menuOpciones;
	private scConfigManager configManager;
	private scBarraLateral barraLateral;
	
	private EstadoJuego estadoJuego;
	
	public Transform botonResetPrefab;
	public Transform botonMenuPrefab;
	public Transform botonCamaraPrefab;
	public Transform botonCamaraUpPrefab;
	public Transform botonCamaraDownPrefab;
	
	private Transform botonReset;
	private Transform botonMenu;
	private Transform botonCamara;
	private Transform botonCamaraUp;
	private Transform botonCamaraDown;
	
	private scGUIButton botonResetScript;
	private scGUIButton botonMenuScript;
	private scGUIButton botonCamaraScript;
	private scGUIButton botonCamaraUpScript;
	private scGUIButton botonCamaraDownScript;
	
	/// <summary>
	/// When true the camera's automatic Y positioning is off; OnGUI clears it whenever the state is
	/// not JUEGO.
	/// </summary>
	private bool botonCamaraActivo = false;
	
	private Transform tituloPrincipal;
	private scBotonMenu botonConfig;
	private scBotonMenu botonPlay;
	private scBotonMenu botonLogros;
	private scBotonMenu botonLeaderBoard;
	/// <summary>
	/// Blocks repeated Play clicks while the fade-out runs; OnFadeOutEnded clears it.
	/// </summary>
	private bool flagPlay = false;
	
	public GUIStyle MenuTextStyle;
	
	public enum EstadoJuego
	{
		TITULO,
		MENU,
		MENUNIVELES,
		JUEGO,
		TRANSICION,
		PAUSA,
		GAMEOVER,
		PANTALLAFINAL
	}
	
	public static scJuego getInstancia(){
		return instancia;
	}
	
	void Awake(){
		if (Advertisement.isSupported) {
            Advertisement.allowPrecache = true;
            Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
 
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        } else {
            Debug.Log("Platform not supported");
        }
		
		instancia = this;
		// The lazy getters fill the cached fields here; scBarraLateral has no getter, so it is
		// fetched directly.
		mapa = getMapa();
		progressManager = getProgressManager();
		menuNiveles = getMenuNiveles();
		barraLateral = GetComponent<scBarraLateral>();
		
		// These objects and children are looked up by name, so they must exist in the scene or
		// Awake fails with a null reference.
		tituloPrincipal = GameObject.Find("TituloPrincipal").transform;
		botonConfig = tituloPrincipal.FindChild("OpcionesButton").GetComponent<scBotonMenu>();
		botonPlay = tituloPrincipal.FindChild("PlayButton").GetComponent<scBotonMenu>();
		botonLogros = tituloPrincipal.FindChild("AchievementsButton").GetComponent<scBotonMenu>();
		botonLeaderBoard = tituloPrincipal.FindChild("LeaderBoardButton").GetComponent<scBotonMenu>();
		
		camara = GameObject.Find("Camera Pivot").GetComponent<scCamara>();
		camara.SetPosition(tituloPrincipal.position);
		
		cuboController = getCuboController();
		
		// The in-game buttons are spawned once at the origin; afterwards OnGUI only toggles their
		// visibility and activity.
		botonReset = Instantiate(botonResetPrefab,Vector3.zero,Quaternion.identity)as Transform;
		botonResetScript = botonReset.GetComponent<scGUIButton>();
		
		botonMenu = Instantiate(botonMenuPrefab,Vector3.zero,Quaternion.identity)as Transform;
		botonMenuScript = botonMenu.GetComponent<scGUIButton>();
		
		botonCamara = Instantiate(botonCamaraPrefab,Vector3.zero,Quaternion.identity)as Transform;
		botonCamaraScript = botonCamara.GetComponent<scGUIButton>();
		
		botonCamaraUp = Instantiate(botonCamaraUpPrefab,Vector3.zero,Quaternion.identity)as Transform;
		botonCamaraUpScript = botonCamaraUp.GetComponent<scGUIButton>();
		
		botonCamaraDown = Instantiate(botonCamaraDownPrefab,Vector3.zero,Quaternion.identity)as Transform;
		botonCamaraDownScript = botonCamaraDown.GetComponent<scGUIButton>();
		
		estadoJuego = EstadoJuego.TITULO;
		
		AsignarEventos();
	}
	
	void Start () {
		camara.FadeIn();
		getSoundManager().PlayMusica(0);
		getMenuOpciones().SetJuego(this);
		
		scGooglePlay googlePlay = GetGooglePlay();
		googlePlay.Inicializar();
	}
	
	public scCamara getCamara(){
		return camara;
	}
	
	public void CargarMenuNiveles(){
		mapa.DestruirEscenarioActual();
		mapa.DestruirEscenarioAnterior();
		getCuboController().EliminarCubo();
		menuNiveles.CargarMenuNiveles();
		estadoJuego = EstadoJuego.MENUNIVELES;
		camara.FadeIn();
	}
	
	/// <summary>
	/// With TRANSICION the camera pans and calls OnCamaraTransicionEnd when it arrives; with any
	/// other state the camera jumps and the callback runs at once, where only JUEGO activates the
	/// cube.
	/// </summary>
	public void CargarNivel(int aRama, int aNivel, EstadoJuego aEstadoJuego)
	{
		barraLateral.SetVisible(false);
		estadoJuego = aEstadoJuego;
		rama = aRama;
		nivel = aNivel;
		
		mapa.CargarNivel(rama,nivel);
		camara.SetRama(rama);
		
		if(estadoJuego == EstadoJuego.TRANSICION)
			camara.ChangePosition(mapa.GetPosCentralNivel(rama,nivel),OnCamaraTransicionEnd);
		else {
			camara.SetPosition(mapa.GetPosCentralNivel(rama,nivel));
			OnCamaraTransicionEnd();
		}
		
		menuNiveles.Clear();
		
		int cantidadLlaves = progressManager.GetCantidadLlaves();
		// The music track follows the collected keys, capped at 5: 7 keys play track 5, 0 keys
		// track 0.
		if(cantidadLlaves > 5) cantidadLlaves = 5;
		getSoundManager().PlayMusica(cantidadLlaves);
	}
	
	/// <summary>
	/// Acts only in JUEGO or TRANSICION, so a pan that ends after the player has gone to a menu
	/// changes nothing; otherwise it removes the previous scenery and switches the state to JUEGO.
	/// </summary>
	public void OnCamaraTransicionEnd(){
		if(estadoJuego == EstadoJuego.JUEGO || estadoJuego == EstadoJuego.TRANSICION){
			mapa.DestruirEscenarioAnterior();
			estadoJuego = EstadoJuego.JUEGO;
			cuboController.ActivarCubo();
		}
	}
	
	
	void Update () {
		
		switch (estadoJuego) {
			case EstadoJuego.TITULO:
				break;
			case EstadoJuego.MENU:
				break;
			case EstadoJuego.JUEGO:
				// Waits more than one second after the goal: a goal at Time.time 10.0 loads the
				// next level once Time.time passes 11.0.
				if(goal && goalDateTime < (Time.time-1)){
					goal = false;
					goalDateTime = 0;
					
					// An ad is shown when moving to level 3 of any branch other than 0, and only
					// if one is ready.
					if(proximoNivel==3 && proximaRama != 0){
						if (Advertisement.isReady()) {
							Advertisement.Show();
						}						
					}
					
					CargarNivel(proximaRama,proximoNivel,EstadoJuego.TRANSICION);
				}
				// ResetNivel(0) stores the current time, so the strict comparison delays the
				// reload to a later frame.
				if(resetDateTime > 0 && resetDateTime < Time.time){
					resetDateTime = 0;
					CargarNivel(rama,nivel,EstadoJuego.TRANSICION);
				}
				break;
			default:
				break;
		}
		
		// Escape pauses during play and quits from every other state, including the pause menu.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(estadoJuego == EstadoJuego.JUEGO)
			{
				Pausar();
			}
			else
			{
				Application.Quit();
			}
		}
		
	}

	
	/// <summary>
	/// The goal data gives the target: the first character is the branch digit and the rest,
	/// trimmed, the level; e.g. '2 7' gives branch 2, level 7. The target level is unlocked before
	/// the transition starts.
	/// </summary>
	public void setGoal(scObjeto aObj){
		string data = aObj.GetData();
		//play partículas goal
		aObj.GetComponent<scGoal>().PlayParticles();
		int r = int.Parse(data.Substring(0,1));
		int n = int.Parse(data.Substring(1).Trim());
		proximaRama = r;
		proximoNivel = n;
		progressManager.UnlockLevel(r,n);
		goal = true;
		goalDateTime = Time.time;
	}

	public int getRama(){
		return rama;
	}
	
	public int getNivel(){
		return nivel;
	}
	
	public EstadoJuego getEstadoJuego(){
		return estadoJuego;
	}

	/// <summary>
	/// The lazy getters cache GetComponent results from this GameObject; getSoundManager,
	/// GetGooglePlay and GetFacebook look the component up on every call.
	/// </summary>
	public scProgressManager getProgressManager(){
		if(progressManager == null)
			progressManager = GetComponent<scProgressManager>();
		return progressManager;
	}
	
	public scCuboController getCuboController() {
		if(cuboController == null)
			cuboController = GetComponent<scCuboController>();
		return cuboController;
	}
	
	public scSoundManager getSoundManager(){
		return GetComponent<scSoundManager>();
	}
	
	public scMapa getMapa(){
		if(mapa == null)
			mapa = GetComponent<scMapa>();
		return mapa;
	}
	
	public scMenuNiveles getMenuNiveles(){
		if(menuNiveles == null)
			menuNiveles = GetComponent<scMenuNiveles>();
		return menuNiveles;
	}
	
	public scMenuOpciones getMenuOpciones(){
		if(menuOpciones == null)
			menuOpciones = GetComponent<scMenuOpciones>();
		return menuOpciones;
	}
	
	public scConfigManager getConfigManager(){
		if(configManager == null)
			configManager = GetComponent<scConfigManager>();
		return configManager;
	}
	
	/// <summary>
	/// Schedules a reload of the current level asegundos seconds from now, carried out in Update.
	/// </summary>
	public void ResetNivel(int asegundos){
		resetDateTime = Time.time + asegundos;
	}
	
	/// <summary>
	/// Time the final screen appeared; set by CargarPantallaFinDelJuego and set back to -1 when the
	/// player leaves it.
	/// </summary>
	private float timerMainMenuButton = -1f;
	
	void OnGUI(){
		// Menu layout: buttons are a quarter of the width wide and a tenth of the height tall,
		// centred horizontally, with row k centred at k fifths of the height; on 800x600 row 1
		// spans x 300 to 500 and y 90 to 150.
		float screenX = Screen.width/2f;
		float screenY = Screen.height/10f;
		float botonY = Screen.height/5;
		float botonX = Screen.width/4f;
		
		if(estadoJuego == EstadoJuego.JUEGO){
			
			botonResetScript.SetActivo(true);
			botonResetScript.SetVisible(true);
			
			botonMenuScript.SetActivo(true);
			botonMenuScript.SetVisible(true);
			
			// Integer division: on a width of 800 the buttons are 53 pixels square, reset in the
			// top-left corner and menu right beside it.
			float tamanoBoton = Screen.width/15;
			
			botonResetScript.SetData(0,0,tamanoBoton,tamanoBoton,OnClickReset);
			botonMenuScript.SetData(tamanoBoton,0,tamanoBoton,tamanoBoton,OnClickMenu);
			
			// The side bar is shown only for maps taller than 5; CargarNivel hides it again on
			// each load.
			if(getMapa().getAlto() > 5){
				barraLateral.SetData(getMapa().getAlto());
				barraLateral.SetVisible(true);
			}
				
			
		}else{
			botonResetScript.SetVisible(false);
			botonResetScript.SetActivo(false);
			
			botonMenuScript.SetVisible(false);
			botonMenuScript.SetActivo(false);
			
			botonCamaraScript.SetVisible(false);
			botonCamaraScript.SetActivo(false);

			botonCamaraUpScript.SetVisible(false);
			botonCamaraUpScript.SetActivo(false);

			botonCamaraDownScript.SetVisible(false);
			botonCamaraDownScript.SetActivo(false);
			
			// Outside play the camera toggle is cleared and automatic Y positioning is restored.
			botonCamaraActivo = false;
			getCamara().SetPosicionYAutomatica(true);
		}
		
		if(estadoJuego == EstadoJuego.PAUSA){
			
			MenuTextStyle.fontSize = Mathf.RoundToInt(screenY/2);
			
			#region botones_menu
			if(GUI.Button(new Rect(screenX -botonX/2,botonY*1 -screenY/2,botonX,screenY),"Back to Game",MenuTextStyle)){
				Reanudar(EstadoJuego.JUEGO);
			}
			if(GUI.Button(new Rect(screenX -botonX/2,botonY*2 -screenY/2,botonX,screenY),"Levels Menu",MenuTextStyle)){
				// Reanudar runs after the loader, so timeScale returns to 1 and the given state is
				// the final one.
				CargarMenuNiveles();
				Reanudar(EstadoJuego.MENUNIVELES);
			}
			if(GUI.Button(new Rect(screenX -botonX/2,botonY*3 -screenY/2,botonX,screenY),"Main Menu",MenuTextStyle)){
				CargarMenuPrincipal();
				Reanudar(EstadoJuego.TITULO);
			}
			if(GUI.Button(new Rect(screenX -botonX/2,botonY*4 -screenY/2,botonX,screenY),"Exit Game",MenuTextStyle)){
				Application.Quit();
			}			
			#endregion
		}
		
		if(estadoJuego == EstadoJuego.PANTALLAFINAL){
			
			MenuTextStyle.fontSize = Mathf.RoundToInt(Screen.height/8f);

			// Runs on every GUI event while this screen is up, so the score, progress times 1000,
			// is sent repeatedly.
			GetGooglePlay().GuardarPuntaje("YOUR_LEADERBOARD_ID",getProgressManager().getProgreso()*1000);

			GUI.Label(new Rect(0,0,Screen.width,Screen.height),"Congratulations\n\rYou solved Cubix in\n\r" + getProgressManager().getProgresoTexto() ,MenuTextStyle);
			
			// The Main Menu button appears 4 seconds after CargarPantallaFinDelJuego; it resets
			// progress before returning to the title.
			if(timerMainMenuButton + 4f < Time.time){
				MenuTextStyle.fontSize = Mathf.RoundToInt(Screen.height/16f);
				
				if(GUI.Button(new Rect(screenX -botonX/2,botonY*4 -screenY/2,botonX,screenY),"Main Menu",MenuTextStyle)){
					progressManager.ResetProgress();
					CargarMenuPrincipal();
					Reanudar(EstadoJuego.TITULO);
					timerMainMenuButton = -1f;
				}
			}
		}
		
		// Keeps the screen awake on the game-over and final screens; elsewhere the device setting
		// applies.
		if(estadoJuego == EstadoJuego.GAMEOVER || estadoJuego == EstadoJuego.PANTALLAFINAL){
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}else{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

	}
	
	void OnClickReset(){
		ResetNivel(0);
	}
	
	void OnClickMenu(){
		getSoundManager().PlayBotonMenu1();
		Pausar();
	}
	
	void OnClickCamara(){
		botonCamaraActivo = !botonCamaraActivo;
		getCamara().SetPosicionYAutomatica(!botonCamaraActivo);
	}
	
	void OnClickCamaraUp(){
		getCamara().MoveUp();
	}
	
	void OnClickCamaraDown(){
		getCamara().MoveDown();
	}
	
	void OnClickPlay(){
		if(!flagPlay){
			flagPlay = true;
			getSoundManager().PlayBotonMenu1();
			// The level menu is loaded only when the fade-out finishes, through OnFadeOutEnded.
			camara.FadeOut(OnFadeOutEnded);
		}
	}
	
	public void OnFadeOutEnded(){
		CargarMenuNiveles();
		flagPlay = false;
	}
	
	void OnClickOpciones(){
		DesactivarBotonesPrincipales();
		getMenuOpciones().Activar();
		getSoundManager().PlayBotonMenu1();
	}
	
	private void AsignarEventos(){
		GameObject.Find("PlayButton").GetComponent<scBotonMenu>().SetOnClick(OnClickPlay);
		GameObject.Find("OpcionesButton").GetComponent<scBotonMenu>().SetOnClick(OnClickOpciones);
		GameObject.Find("AchievementsButton").GetComponent<scBotonMenu>().SetOnClick(OnClickLogros);
		GameObject.Find("LeaderBoardButton").GetComponent<scBotonMenu>().SetOnClick(OnClickLeaderBoard);
	}
	
	private void OnClickLogros(){
		scGooglePlay googlePlay = GetGooglePlay();
		googlePlay.MostrarLogros();
	}
	
	private void OnClickLeaderBoard(){
		scGooglePlay googlePlay = GetGooglePlay();
		googlePlay.MostrarPuntajes();
	}
	
	public void VolverTituloPrincipal(){
		// The title buttons are re-enabled only once the camera has moved back to the title.
		getCamara().ChangePosition(tituloPrincipal.position,ActivarBotonesPrincipales);
	}
	
	private void ActivarBotonesPrincipales(){
		botonConfig.SetActivo(true);
		botonPlay.SetActivo(true);
		botonLogros.SetActivo(true);
		botonLeaderBoard.SetActivo(true);
	}
	
	private void DesactivarBotonesPrincipales(){
		botonConfig.SetActivo(false);
		botonPlay.SetActivo(false);
		botonLogros.SetActivo(false);
		botonLeaderBoard.SetActivo(false);
	}
	
	public void Pausar(){
		camara.ActivarPantallaNegra();
		// A timeScale of 0 freezes physics and scaled time until Reanudar sets it back to 1.
		Time.timeScale = 0f;
		estadoJuego = EstadoJuego.PAUSA;
	}
	
	public void Reanudar(EstadoJuego aSiguienteEstado){
		camara.DesactivarPantallaNegra();
		Time.timeScale = 1f;
		estadoJuego = aSiguienteEstado;
	}
	
	void CargarMenuPrincipal(){
		// Branch -1 is what the camera receives for the title screen.
		camara.SetRama(-1);
		camara.FadeIn();
		camara.SetPosition(tituloPrincipal.position);
		mapa.DestruirEscenarioActual();
		mapa.DestruirEscenarioAnterior();
		getSoundManager().PlayMusica(0);
		getCuboController().EliminarCubo();
	}
	
	public void SetGameOver(){
		estadoJuego = EstadoJuego.GAMEOVER;
	}
	
	public void CargarPantallaFinDelJuego(){
		mapa.DestruirEscenarioAnterior();
		mapa.DestruirEscenarioActual();
		estadoJuego = EstadoJuego.PANTALLAFINAL;
		timerMainMenuButton = Time.time;
		camara.FadeIn();
	}
	
	public scGooglePlay GetGooglePlay(){
		return GetComponent<scGooglePlay>();
	}
	
	public scFacebook GetFacebook(){
		return GetComponent<scFacebook>();
	}
}
