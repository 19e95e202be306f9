/*
 * Keeps the player's saved progress: six key flags, the highest unlocked level for each branch,
 * the last branch and level loaded, and the total play time. Awake sets the defaults and then
 * loads an encrypted, pipe-separated file from the persistent data path. Each setter that changes
 * progress writes the whole state back through SaveProgress, and FixedUpdate also saves after each
 * ten seconds of play. OnGUI draws the six key icons at the top right during play and transition,
 * and a play-time label at the bottom during play. The scJuego component on the same GameObject
 * supplies the game state and the achievements service.
 */
using UnityEngine;
using System;
using System.IO;

public class scProgressManager : MonoBehaviour {

	//Variables privadas
	private bool LlaveAzul;
	private bool LlaveRoja;
	private bool LlaveAmarilla;
	private bool LlaveVerde;
	private bool LlaveNaranja;
	private bool LlaveVioleta;

	/// <summary>
	/// Each key has a texture for collected and an Incognita texture for not yet collected, and
	/// OnGUI picks one per frame.
	/// </summary>
	public Texture texLlaveAzul;
	public Texture texLlaveRoja;
	public Texture texLlaveAmarilla;
	public Texture texLlaveVerde;
	public Texture texLlaveNaranja;
	public Texture texLlaveVioleta;
	public Texture texLlaveAzulIncognita;
	public Texture texLlaveRojaIncognita;
	public Texture texLlaveAmarillaIncognita;
	public Texture texLlaveVerdeIncognita;
	public Texture texLlaveNaranjaIncognita;
	public Texture texLlaveVioletaIncognita;

	/// <summary>
	/// Play time in seconds; only its whole part is saved, so the fractions are lost on reload.
	/// </summary>
	private float tiempoProgreso;
	/// <summary>
	/// Play time at the last periodic save. It isn't restored on load, so if the loaded time is
	/// above ten seconds, the first play tick saves at once.
	/// </summary>
	private float lastSaveTiempoProgreso;

	/// <summary>
	/// Highest unlocked level for each of the seven branches, indexed by branch number 0 to 6.
	/// </summary>
	private int[] nivelesDesbloqueados;
	private int ultimaRamaCargada;
	private int ultimoNivelCargado;
	/// <summary>
	/// Key number whose icon blinks; 0 matches no icon and so means no alert.
	/// </summary>
	private int alertaRama;
	private float alertaRamaStartTime;

	private scJuego juego;

	public GUIStyle EstiloTimer;
	
	// Use this for initialization
	void Awake () {
		juego = GetComponent<scJuego>();
		InicializarNivelesDesbloqueados();
		// Defaults are set first, so a missing file is written with them and any entry absent from
		// the file keeps its default.
		LoadProgress();
	}

	private void InicializarNivelesDesbloqueados(){
		//INICIALIZANDO PROGRESO DE NIVELES
		nivelesDesbloqueados = new int[7];
		// Branch 0 starts with level 1 unlocked and the other six with none; the last position
		// defaults to branch 0, level 1.
		nivelesDesbloqueados[0] = 1;
		for (int i=1; i<nivelesDesbloqueados.Length;i++){
			nivelesDesbloqueados [i] = 0;
		}	

		ultimaRamaCargada = 0;
		ultimoNivelCargado = 1;
	}
	
	/* METODOS PUBLICOS*/
	
	public void SetLlaveAzul(bool aLLaveAzul){
		// Each key setter stores the flag, reports the matching achievement only when it is true,
		// and saves every time, even when the value is unchanged.
		LlaveAzul = aLLaveAzul;
		if (LlaveAzul){
			juego.GetGooglePlay().GuardarLogro("ACHIEVEMENT_ID_LLAVE_AZUL");
		}
		
		SaveProgress();
	}
	
	public void SetLlaveRoja(bool aLLaveRoja){
		LlaveRoja = aLLaveRoja;
		if (LlaveRoja){
			juego.GetGooglePlay().GuardarLogro("ACHIEVEMENT_ID_LLAVE_ROJA");
		}
		SaveProgress();
	}
	public void SetLlaveAmarilla(bool aLLaveAmarilla){
		LlaveAmarilla = aLLaveAmarilla;
		if (LlaveAmarilla){
			juego.GetGooglePlay().GuardarLogro("ACHIEVEMENT_ID_LLAVE_AMARILLA");
		}
		SaveProgress();
	}
	
	public void SetLlaveVerde(bool aLLaveVerde){
		LlaveVerde = aLLaveVerde;
		if (LlaveVerde){
			juego.GetGooglePlay().GuardarLogro("ACHIEVEMENT_ID_LLAVE_VERDE");
		}
		SaveProgress();
	}
	
	public void SetLlaveNaranja(bool aLLaveNaranja){
		LlaveNaranja = aLLaveNaranja;
		if (LlaveNaranja){
			juego.GetGooglePlay().GuardarLogro("ACHIEVEMENT_ID_LLAVE_NARANJA");
		}
		SaveProgress();
	}
	
	public void SetLlaveVioleta(bool aLLaveVioleta){
		LlaveVioleta = aLLaveVioleta;
		if (LlaveVioleta){
			juego.GetGooglePlay().GuardarLogro("ACHIEVEMENT_ID_LLAVE_VIOLETA");
		}
		SaveProgress();
	}
	
	public int getUltimaRamaCargada(){
		return ultimaRamaCargada;
	}
	
	public int getUltimoNivelCargado(){
		return ultimoNivelCargado;
	}
	
	void FixedUpdate(){
		if (juego.getEstadoJuego() == scJuego.EstadoJuego.JUEGO){
			// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so the timer
			// advances by that step on each physics tick.
			tiempoProgreso += Time.deltaTime;
			// Saves once more than ten seconds of play time have passed since the last save.
			if (lastSaveTiempoProgreso+10f < tiempoProgreso){
				lastSaveTiempoProgreso = tiempoProgreso;
				SaveProgress();
			}
		}
	}

	void OnGUI(){
		if (juego.getEstadoJuego() == scJuego.EstadoJuego.JUEGO || juego.getEstadoJuego() == scJuego.EstadoJuego.TRANSICION){
			// Icons are squares whose side is one eighth of the screen height, for example 100
			// pixels on an 800-pixel screen.
			float lAnchoIconoLlave = Screen.height/8f;
			
			DibujarIconoLlave(LlaveAzul, lAnchoIconoLlave, 1, texLlaveAzul, texLlaveAzulIncognita);
			DibujarIconoLlave(LlaveRoja, lAnchoIconoLlave, 2, texLlaveRoja, texLlaveRojaIncognita);
			DibujarIconoLlave(LlaveAmarilla, lAnchoIconoLlave, 3, texLlaveAmarilla, texLlaveAmarillaIncognita);
			DibujarIconoLlave(LlaveVerde, lAnchoIconoLlave, 4, texLlaveVerde, texLlaveVerdeIncognita);
			DibujarIconoLlave(LlaveNaranja, lAnchoIconoLlave, 5, texLlaveNaranja, texLlaveNaranjaIncognita);
			DibujarIconoLlave(LlaveVioleta, lAnchoIconoLlave, 6, texLlaveVioleta, texLlaveVioletaIncognita);
		}

		if (juego.getEstadoJuego() == scJuego.EstadoJuego.JUEGO){
			// The timer text is one thirty-second of the screen height and sits in a strip along
			// the bottom edge.
			int lAltura=Screen.height/32;
			EstiloTimer.fontSize = lAltura;
			
			GUI.Label(new Rect(0,Screen.height-lAltura, Screen.width, lAltura),getProgresoTexto(),EstiloTimer);
		}
	}


	private void DibujarIconoLlave(bool LlaveHabilitada, float aAncho, float aNumeroLlave, Texture texLlave, Texture texLlaveIncognita){
		// Places key n at Screen.width minus (7 - n) icon widths, so the six icons form a
		// right-aligned row; with width 1280 and icon 100, key 1 is at x 680 and key 6 at x 1180.
		float lPosX = Screen.width - aAncho*(7-aNumeroLlave);
		
		bool lDibujar = true; //esto sirve para la alerta
		
		if (alertaRama == aNumeroLlave){
			// For one second after AlertarRamaFaltante, the icon is hidden whenever the
			// tenth-of-a-second count is odd, so it blinks about five times.
			if (Time.time - alertaRamaStartTime < 1){
				
				int lTimeRounded = Mathf.RoundToInt(Time.time*10);
				
				if (lTimeRounded %2 == 0){
					lDibujar = true;
				}else{
					lDibujar = false;
				}				
			}else{
				// Clearing the alert on the first frame past the second stops the blinking.
				alertaRama = 0;
				alertaRamaStartTime = 0;
			}
		}
		
			
		if (lDibujar){
			
			if (LlaveHabilitada){
				GUI.DrawTexture(new Rect(lPosX,0,aAncho,aAncho),texLlave);
			}else{
				GUI.DrawTexture(new Rect(lPosX,0,aAncho,aAncho),texLlaveIncognita);
			}
		}
	}

	private void LoadProgress(){
		try{
			
			string lArchivoPath = Application.persistentDataPath+"/Progress.txt";
			
			// With no file yet, the current defaults are written first, so the read below finds a
			// file.
			if (! File.Exists(lArchivoPath)){
				SaveProgress();
			}
			
			string lcadenaEncriptada = File.ReadAllText(lArchivoPath);
			
			string lcadena = scEncriptar.Decrypt(lcadenaEncriptada);
			tiempoProgreso = 0;
			
			// Each pipe-separated token is either a key tag or is passed to ParsearNivel. Keys are
			// only ever set to true here, so loading cannot clear one.
			string[] lData = lcadena.Split('|');
			foreach (string item in lData){
				
				string lItem = item.Trim();
				
				if (lItem.Length>0){
				
					if (lItem.Equals("L_AZ")){
						LlaveAzul = true;
					}else if (lItem.Equals("L_RO")){
						LlaveRoja = true;
					}else if (lItem.Equals("L_AM")){
						LlaveAmarilla = true;
					}else if (lItem.Equals("L_VE")){
						LlaveVerde = true;
					}else if (lItem.Equals("L_NA")){
						LlaveNaranja = true;
					}else if (lItem.Equals("L_VI")){
						LlaveVioleta = true;
					}else{
						ParsearNivel(lItem);
					}
				}
			}
		}catch(Exception e){
			Debug.LogError("Error cargando archivo de progreso: "+e);
		}
	}
	
	private void ParsearNivel(string alinea){
	
		// LAST= carries a one-digit branch and then the level; for example LAST=307 gives branch 3
		// and level 7 from the zero-padded 07.
		if (alinea.IndexOf("LAST=") >= 0){
			try{
				ultimaRamaCargada = int.Parse(alinea.Substring(5,1));
				ultimoNivelCargado = int.Parse (alinea.Substring(6).Trim());
			}catch (Exception e){
				// A malformed token is only logged, and the remaining tokens still load.
				Debug.LogError("Error parseando Last: "+alinea+e);
			}
			
		}else	if (alinea.IndexOf("TIME=") >= 0){
			try{
				// TIME= holds whole seconds, as written by SaveProgress.
				tiempoProgreso = float.Parse (alinea.Substring(5));
			}catch (Exception e){
				Debug.LogError("Error parseando Tiempo Progreso: "+tiempoProgreso+e);
			}
		}else{
			
			string lnoRama = string.Empty;
			string lnivel = string.Empty;
			
			try{	
				// Level tokens look like 2:5: the first character is the branch index, and
				// everything after the colon is that branch's highest unlocked level.
				lnoRama = alinea.Substring(0,1);
				lnivel = alinea.Substring(2).Trim();
					nivelesDesbloqueados[int.Parse(lnoRama.Trim())] = int.Parse(lnivel.Trim());
			}catch (Exception e){
				Debug.LogError("Error parseando nivel de archivo de progreso: "+alinea+e);
			}
		}	
	}
	
	//Desbloquea un nivel aunque no lo haya alcanzado aun
	public void UnlockLevel(int aRama, int aNivel){
		
		// Only raises the stored level and never lowers it, and saves only when it changes; aRama
		// must be 0 to 6 because the array has seven entries.
		if (nivelesDesbloqueados[aRama] < aNivel){
			nivelesDesbloqueados[aRama] = aNivel;
			SaveProgress();
		}
	}
	
	public bool IsLevelUnlocked(int aRama, int aNivel){
		// A level counts as unlocked when it is at or below the branch's highest unlocked level.
		return (nivelesDesbloqueados[aRama] >= aNivel);
	}

	private void SaveProgress(){
		
		try{
			string lArchivoPath = Application.persistentDataPath+"/Progress.txt";
	
			// Builds a string such as L_AZ|0:3|1:1|2:0|3:0|4:0|5:0|6:0|LAST=103|TIME=125| before
			// encrypting it, using the same tokens LoadProgress accepts.
			string lcad = string.Empty;
			
			if (LlaveAzul){
				lcad+="L_AZ|";
			}
			if (LlaveRoja){
				lcad+="L_RO|";
			}
			if (LlaveAmarilla){
				lcad+="L_AM|";
			}
			if (LlaveVerde){
				lcad+="L_VE|";
			}
			if (LlaveNaranja){
				lcad+="L_NA|";
			}
			if (LlaveVioleta){
				lcad+="L_VI|";
			}
			
			for (int lIndex = 0; lIndex < nivelesDesbloqueados.Length; lIndex++){
				lcad+= lIndex+":"+nivelesDesbloqueados[lIndex]+"|";
			}
			
			// Padding the level to two digits keeps the branch digit at the fixed position
			// ParsearNivel reads; for example branch 1, level 3 becomes LAST=103.
			string lNivelCompleto = ultimoNivelCargado.ToString();
			
			//se asegura que mueste dos digitos
			if (lNivelCompleto.Length == 1){
				lNivelCompleto= "0"+ lNivelCompleto;
			}
			
			lcad += "LAST="+ultimaRamaCargada.ToString()+lNivelCompleto+"|";
			
			// Time is floored to whole seconds.
			lcad+= "TIME="+Mathf.FloorToInt(tiempoProgreso).ToString()+"|";
			
			lcad = scEncriptar.Encrypt(lcad);
			
			File.WriteAllText(lArchivoPath,lcad);
			
		}catch (Exception e){
			// Any failure while building or writing is logged and not rethrown.
			Debug.LogError("Error guardando archivo de progreso: "+e);
		}
	}
	
	public bool EsRamaHabilitada(int aRama){
		// Branch 0 is always open, branches 1 to 6 need the matching key, and any other value
		// returns false.
		bool lReturn = false;
		
		switch (aRama){
		case 0: 
			lReturn= true;
			break;
		case 1: 
			lReturn= LlaveAzul;
			break;
		case 2: 
			lReturn= LlaveRoja;
			break;
		case 3: 
			lReturn= LlaveAmarilla;
			break;
		case 4: 
			lReturn= LlaveVerde;
			break;
		case 5: 
			lReturn= LlaveNaranja;
			break;
		case 6: 
			lReturn= LlaveVioleta;
			break;
		}
		return lReturn;
	}
	
	public void AlertarRamaFaltante(int aRama){
		alertaRama = aRama;
		alertaRamaStartTime = Time.time;
	}
	
	public int GetCantidadLlaves(){
		int lReturn = 0;
		// Counts keys by checking branches 1 to 6, leaving out the always-open branch 0.
		for (int i = 1; i <= 6; i++){
			if (EsRamaHabilitada(i)){
				lReturn++;
			}
		}
		return lReturn;
	}
	
	/// <summary>
	/// Stores the last loaded position and saves it, so a later start can resume from it through
	/// the getters.
	/// </summary>
	public void SetUltimoNivelCargado (int aRama, int aNivel){ 
		ultimaRamaCargada = aRama;
		ultimoNivelCargado = aNivel;
		
		SaveProgress();
	}

	/* Metodos del progreso del juego */

	public int getProgreso(){
		return Mathf.FloorToInt(tiempoProgreso);
	}
	
	public string getProgresoTexto(){
		// For example, 3725 s gives 1 h, 62 - 60 = 2 m and 3725 - 3600 - 120 = 5 s, shown as 1 h
		// 02 m 05 s. Minutes appear only when minutes or hours are non-zero, so 45 s shows as 45
		// s.
		int horas = Mathf.FloorToInt(tiempoProgreso)/3600;
		int minutos = Mathf.FloorToInt(tiempoProgreso)/60 - horas*60;
		int segundos = Mathf.FloorToInt(tiempoProgreso) - horas*3600 - minutos*60;
		
		string lReturn = string.Empty;
		
		if (horas>0){
			lReturn+= horas.ToString()+" h ";			
		}
		
		if (minutos>0 | horas>0){
			lReturn+= minutos.ToString().PadLeft(2,'0')+" m ";			
		}
		
		lReturn+= segundos.ToString().PadLeft(2,'0')+" s";
		
		return lReturn;
	}

	//metodo que resetea todo el progreso del juego.
	public void ResetProgress(){
		LlaveAzul = false;
		LlaveRoja = false;
		LlaveAmarilla = false;
		LlaveVerde = false;
		LlaveNaranja = false;
		LlaveVioleta = false;
		
		ultimaRamaCargada = 0;
		ultimoNivelCargado = 1;
		
		InicializarNivelesDesbloqueados();
		
		// The last-save mark is reset too, so the ten-second periodic save counts from zero again.
		tiempoProgreso = 0;
		lastSaveTiempoProgreso = 0;
		
		SaveProgress();
	}
	
	public void RefrescarLogrosLlaves(){
		//llama a estos metodos para que al cargar el juego te vuelva a dar los achievements
		SetLlaveAzul(LlaveAzul);
		// Every one of these setter calls also saves, so the file is written six times.
		SetLlaveRoja(LlaveRoja);
		SetLlaveAmarilla(LlaveAmarilla);
		SetLlaveVerde(LlaveVerde);
		SetLlaveNaranja(LlaveNaranja);
		SetLlaveVioleta(LlaveVioleta);
	}
}
