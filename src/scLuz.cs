/*
 * A moving light that patrols a looped list of waypoints parsed lazily from its scObjeto data and
 * offset by the map base from SetBaseMapa. FixedUpdate steps toward the current waypoint and moves
 * on to the next, wrapping to the first, once it is close enough. A trigger entry destroys the
 * player's cube and disables the light, playing death particles if they are enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class scLuz : MonoBehaviour {
		
	private bool inicializada = false;
	private bool destruida = false;
	
	private float baseX, baseZ;
	private float velocidad = 3;
	private List<Vector3> objetivos;
	private Vector3 objetivoActual;
	private scObjeto objeto;
	private Transform particulasMuerte;
	private Transform modelo;
	private Transform pointLight;
	
	private int objetivoActualIndice;
		
	void Awake () {
		objetivos = new List<Vector3>();
		objeto = GetComponent<scObjeto>();
		particulasMuerte = transform.FindChild("ParticulasMuerte");
		modelo = transform.FindChild("Modelo");
		pointLight = transform.FindChild("Point light");
	}
	
	/// <summary>
	/// Needs to be called before the first parse, because the offset is added only once when the
	/// waypoints are built.
	/// </summary>
	public void SetBaseMapa(float aBaseX, float aBaseZ){
		baseX = aBaseX;
		baseZ = aBaseZ;
	}
		
	void FixedUpdate () {
		
		if (!destruida && Inicializada()) {
			float distancia = (transform.position - objetivoActual).magnitude;
			float velAcorde = Time.deltaTime * velocidad;
			// Advances when the remaining distance is within 0.1 of this step's travel; otherwise
			// it keeps moving.
			if(Mathf.Abs(distancia) - Mathf.Abs(velAcorde) < 0.1f)
			{
				objetivoActualIndice++;
				if(objetivoActualIndice >= objetivos.Count)
				{
					objetivoActualIndice = 0;
				}
				objetivoActual = objetivos[objetivoActualIndice];
			}
			else
			{
				// A Lerp fraction of velAcorde/distancia moves about velAcorde units per step:
				// with distance 2 and a step of 0.06 it moves 0.06 units.
				transform.position = Vector3.Lerp(transform.position,objetivoActual,velAcorde/distancia);
			}
		}
		
	}
	
	bool Inicializada(){
		
		if(inicializada)
			return true;
		
		string secuencia = objeto.GetData();
		// Empty data leaves the light uninitialised, and the check is repeated on the next physics
		// step.
		if(secuencia.Equals(string.Empty))
			return false;
		
		char[] delimSecuencias = {'-'};
		char[] delimCoords = {','};
		// The data holds waypoints separated by '-', each written as 'x,y,z'; entries equal to
		// SINCUBO are skipped.
		string[] coords, secuencias = secuencia.Split(delimSecuencias);
		
		for (int i = 0; i < secuencias.Length; i++) {
			if(secuencias[i] != "SINCUBO"){
				coords = secuencias[i].Split(delimCoords);
				objetivos.Add(new Vector3(float.Parse(coords[0]),float.Parse(coords[1]),float.Parse(coords[2])) + new Vector3(baseX,0,baseZ));
			}
		}
		
		objetivoActual = objetivos[0];
		inicializada = true;
		return true;
	}
	
	void OnTriggerEnter(){
		DestruirCubo();
		DestruirLuz();
	}
	
	private void DestruirCubo(){
		scJuego.getInstancia().getCuboController().DestruirCubo();
	}
	
	private void DestruirLuz(){
		destruida = true;	
		modelo.gameObject.SetActive(false);
		pointLight.gameObject.SetActive(false);
		if(scJuego.getInstancia().getConfigManager().Particles)
			particulasMuerte.GetComponent<ParticleSystem>().Play();
	}
}
