/*
 * Runs a puzzle totem of three rotating pieces, each an scTotemItem with four faces, set up in
 * Start from the scObjeto data string. Girar turns one piece, and CheckTotemArmado then tests side
 * 0 and side 1 for a match under the chosen rule. Once a match is found and no piece is still
 * turning, Update locks the totem, plays the particle set for the matched side and toggles the
 * target object once. After that it pulses the color intensity of the matched faces and ignores
 * further turns.
 */
using UnityEngine;
using System.Collections.Generic;

public class scTotem : MonoBehaviour {

	//Variables Privadas
	private List<Transform> items;
	private List<scTotemItem> itemsScript;
	
	private bool totemResuelto;
	private bool totemBloqueado;
	private int posicionResuelta;
	/// <summary>
	/// Target coordinates as x,y,z, relative to the current level's base position.
	/// </summary>
	private string objetivo;
	
	/// <summary>
	/// Matching rule: CLAVE_COLOR, CLAVE_SIMBOLO or CLAVE_SIMBOLO_COLOR; any other value never
	/// matches.
	/// </summary>
	private string tipoClave = "CLAVE_SIMBOLO";
	
	//Variables Publicas
	public Material matVacio;

	public Material matNumero1;
	public Material matNumero2;
	public Material matNumero3;
	public Material matNumero4;
	public Material matNumero5;
	public Material matNumero6;

	public Material matSimbolo1;
	public Material matSimbolo2;
	public Material matSimbolo3;
	public Material matSimbolo4;
	public Material matSimbolo5;
	public Material matSimbolo6;
	
	// Use this for initialization
	void Awake () {
	
		items = new List<Transform>();
		itemsScript = new List<scTotemItem>();
		
		items.Add(transform.FindChild("TotemItem1"));
		items.Add(transform.FindChild("TotemItem2"));
		items.Add(transform.FindChild("TotemItem3"));

		itemsScript.Add(items[0].GetComponent<scTotemItem>());
		itemsScript.Add(items[1].GetComponent<scTotemItem>());
		itemsScript.Add(items[2].GetComponent<scTotemItem>());
	}

	// Use this for initialization
	void Start () {
		ConfigurarTotem();
	}
	
	public void ConfigurarTotem(){
		// The data reads target;faces[;rule], with twelve comma-separated faces, each written as
		// type-color.
		string[] lParams = GetComponent<scObjeto>().GetData().Split(';');

		if (lParams.Length < 2){
			Debug.Log("Formato de datos de totem incorrecto");
		}

		objetivo = lParams[0];
		string lTotemConfig = lParams[1];
		
		string[] lCaras = lTotemConfig.Split(',');
		
		// Reset on each call, so a configuration without a rule falls back to symbol matching.
		tipoClave="CLAVE_SIMBOLO"; //por defecto
		
		if (lParams.Length >= 3){
			tipoClave = lParams[2];
		}

		if (lCaras.Length < 12){
			Debug.Log("No estan definidas todas las caras del Totem ("+lCaras.Length+")");
		}

		for (int lCara = 0; lCara < lCaras.Length; lCara++){
			int lItem = lCara / 4; //ya que son 4 cargas por item (totalizan 12 caras)
			// Face index within its piece; for example, face 9 goes to piece 2, face 1.
			int lCaraInt = lCara - lItem * 4;
			string[] lCaraData = lCaras[lCara].Split('-');
			// A face with no color part, such as S3, is white.
			string lColorCara = "W"; 
			
			if (lCaraData.Length >= 2){
				lColorCara = lCaraData[1];
			}	
			
			ConfigurarCara (lItem, lCaraInt, lCaraData[0], lColorCara);
		}
	}

	private void ConfigurarCara(int aNumItem, int aNumCara, string aTipoCaraString, string aColorCaraString){
		//convierto el color string en color
		Color lColorCara = Color.white;
		// A type string not listed below leaves the face empty.
		scTotemCara.TipoCara lTipoCara = scTotemCara.TipoCara.VACIA;

		lColorCara = scColorManager.GetColor(aColorCaraString);
		
		switch(aTipoCaraString){
		case "1":
			lTipoCara = scTotemCara.TipoCara.NUMERO1;
			break;
		case "2":
			lTipoCara = scTotemCara.TipoCara.NUMERO2;
			break;
		case "3":
			lTipoCara = scTotemCara.TipoCara.NUMERO3;
			break;
		case "4":
			lTipoCara = scTotemCara.TipoCara.NUMERO4;
			break;
		case "5":
			lTipoCara = scTotemCara.TipoCara.NUMERO5;
			break;
		case "6":
			lTipoCara = scTotemCara.TipoCara.NUMERO6;
			break;
		case "S1":
			lTipoCara = scTotemCara.TipoCara.SIMBOLO1;
			break;
		case "S2":
			lTipoCara = scTotemCara.TipoCara.SIMBOLO2;
			break;
		case "S3":
			lTipoCara = scTotemCara.TipoCara.SIMBOLO3;
			break;
		case "S4":
			lTipoCara = scTotemCara.TipoCara.SIMBOLO4;
			break;
		case "S5":
			lTipoCara = scTotemCara.TipoCara.SIMBOLO5;
			break;
		case "S6":
			lTipoCara = scTotemCara.TipoCara.SIMBOLO6;
			break;
		}

		itemsScript[aNumItem].SetCara(aNumCara, lTipoCara, lColorCara);
	}

	// Update is called once per frame
	void Update () {
		
		if (totemBloqueado){
			// Time minus its nearest whole second runs from -0.5 to 0.5 each second, so the
			// intensity saws between -2.5 and 2.5; at t = 10.2 it is 1.0, and at t = 10.7 it is
			// -1.5.
			float lchange = (Time.time - Mathf.Round(Time.time))*5;
		
			itemsScript[0].SetIntensidadColorCara(posicionResuelta, lchange);
			itemsScript[1].SetIntensidadColorCara(posicionResuelta, lchange);
			itemsScript[2].SetIntensidadColorCara(posicionResuelta, lchange);

		}else{
			// Waiting until every piece stops lets the last turn finish before the action fires,
			// and setting totemBloqueado first makes it fire only once.
			if (totemResuelto & (!itemsScript[0].EstaGirando() & !itemsScript[1].EstaGirando() & !itemsScript[2].EstaGirando())){
				totemBloqueado = true;
				PlayParticulas();
				
				EjecutarAccionTotem();
			}
		}
	}
	
	public void Girar(string item){
		if (! totemBloqueado){
			if (item.Equals(string.Empty)){
				Debug.LogError("Flag(cara) no definido en el boton para el totem. El boton debe tener el formato Coordenadas;Cara;Color");
			}else{
				// The flag is a 1-based piece number, 1 to 3.
				int lItem = int.Parse(item);
				itemsScript[lItem-1].Girar();
				CheckTotemArmado();
			}
		}
	}
	
	private bool EsLadoCombinado(int aLado){
		bool lclaveOk = false;
		bool lclaveOkColor = false;
		bool lclaveOkSimbolo = false;

		// All three pieces must show an equal color on this side for the color check to pass, and
		// separately an equal type for the symbol check.
		if ((itemsScript[0].GetCaraEnPosicion(aLado).ColorCara.Equals(itemsScript[1].GetCaraEnPosicion(aLado).ColorCara))
		    & (itemsScript[1].GetCaraEnPosicion(aLado).ColorCara.Equals(itemsScript[2].GetCaraEnPosicion(aLado).ColorCara))){
			lclaveOkColor = true;
		}
		
		if ((itemsScript[0].GetCaraEnPosicion(aLado).Tipo == itemsScript[1].GetCaraEnPosicion(aLado).Tipo ) 
		    && (itemsScript[1].GetCaraEnPosicion(aLado).Tipo == itemsScript[2].GetCaraEnPosicion(aLado).Tipo)){
			lclaveOkSimbolo = true;
		}
		
		switch (tipoClave){
		case "CLAVE_COLOR": 
			lclaveOk = lclaveOkColor;
			break;
		case "CLAVE_SIMBOLO": 
			lclaveOk = lclaveOkSimbolo;
			break;
		case "CLAVE_SIMBOLO_COLOR":
			lclaveOk = lclaveOkSimbolo && lclaveOkColor;
			break;
		}
		
		return lclaveOk;
	}
	
	public void CheckTotemArmado(){
		if (! totemResuelto){
			// Side 1 is checked after side 0, so when both match, side 1 is the one recorded.
			if (EsLadoCombinado(0)){
				posicionResuelta = 0;
				totemResuelto = true;
			}
			if (EsLadoCombinado(1)){
				posicionResuelta = 1;
				totemResuelto = true;
			}
		}
	}

	private void EjecutarAccionTotem(){
			//me fijo si puedo ejecutar el objetivo
		scJuego lJuego = scJuego.getInstancia();
		
		char[] lsplitter = {','};
		string[] lobjetivo = objetivo.Split(lsplitter);
		
		scMapa lmapa = lJuego.getMapa();
		// Target coordinates are offsets from the map base of the current branch and level.
		Vector3 lPosIni = lmapa.GetPosBaseNivel(lJuego.getRama(),lJuego.getNivel());
		
		scObjeto lobjetivoScript = lmapa.getTile(
			int.Parse (lobjetivo[0]) + (int)(lPosIni.x), 
			int.Parse (lobjetivo[1]) + (int)(lPosIni.y), 
			int.Parse (lobjetivo[2]) + (int)(lPosIni.z)
		);

		if (lobjetivoScript == null){
			Debug.LogError("ERROR DEFINIENDO TOTEM: No existe el objeto en las coordenadas "+lobjetivo[0]+","+lobjetivo[1]+","+lobjetivo[2]);
		}else{
			// Toggles the target object, passing an empty flag.
			lobjetivoScript.ToggleEnabled(string.Empty);
		}
	}

	private void PlayParticulas(){
		// Side 0 plays the particle set ending in a, and side 1 the set ending in b.
		if (posicionResuelta == 0){
			transform.FindChild("Particulas1a").GetComponent<ParticleSystem>().Play();	
			transform.FindChild("Particulas2a").GetComponent<ParticleSystem>().Play();
			transform.FindChild("Particulas3a").GetComponent<ParticleSystem>().Play();
		}else{
			transform.FindChild("Particulas1b").GetComponent<ParticleSystem>().Play();	
			transform.FindChild("Particulas2b").GetComponent<ParticleSystem>().Play();
			transform.FindChild("Particulas3b").GetComponent<ParticleSystem>().Play();
		}
	}

	public Material GetMaterialCara(scTotemCara.TipoCara aTipoCara){
		// Empty faces and any unlisted type get matVacio.
		Material lreturn = matVacio;
		switch(aTipoCara){
		case scTotemCara.TipoCara.NUMERO1:
			lreturn = matNumero1;
			break;
		case scTotemCara.TipoCara.NUMERO2:
			lreturn = matNumero2;
			break;
		case scTotemCara.TipoCara.NUMERO3:
			lreturn = matNumero3;
			break;
		case scTotemCara.TipoCara.NUMERO4:
			lreturn = matNumero4;
			break;
		case scTotemCara.TipoCara.NUMERO5:
			lreturn = matNumero5;
			break;
		case scTotemCara.TipoCara.NUMERO6:
			lreturn = matNumero6;
			break;
		case scTotemCara.TipoCara.SIMBOLO1:
			lreturn = matSimbolo1;
			break;
		case scTotemCara.TipoCara.SIMBOLO2:
			lreturn = matSimbolo2;
			break;
		case scTotemCara.TipoCara.SIMBOLO3:
			lreturn = matSimbolo3;
			break;
		case scTotemCara.TipoCara.SIMBOLO4:
			lreturn = matSimbolo4;
			break;
		case scTotemCara.TipoCara.SIMBOLO5:
			lreturn = matSimbolo5;
			break;
		case scTotemCara.TipoCara.SIMBOLO6:
			lreturn = matSimbolo6;
			break;
		}
		
		return lreturn;
	}

}
