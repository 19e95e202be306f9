/*
 * A floor plate that sinks while something is in its trigger, rises when it leaves, and toggles a
 * list of map objects each time it is entered. Inicializar must run first to read the target
 * coordinates, an optional flag and an optional colour from the object's data string.
 * ActivarBaldosa offsets those coordinates by the current level's base position and toggles each
 * object found there with the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class scBaldosa : MonoBehaviour
{
	private enum EstadoBaldosa
	{
		LIBRE = 0,
		PRESIONADA = 1
	}

	private float velocidad = 2;
	private Transform posicionAlta;
	private Transform posicionBaja;
	private Transform boton;
	private scObjeto objeto;
	private List<Vector3> coordenadasObjetivo;
	private EstadoBaldosa estado;
	/// <summary>
	/// Passed to each target's ToggleEnabled; it stays empty when the data gives no flag.
	/// </summary>
	private string flag = string.Empty;
	private Color colorBaldosa = Color.white;

	void Awake()
	{
		this.objeto = this.GetComponent<scObjeto>();
		this.boton = this.transform.FindChild ("Boton");
		this.posicionAlta = this.transform.FindChild ("PosicionAlta");
		this.posicionBaja = this.transform.FindChild ("PosicionBaja");
		this.estado = EstadoBaldosa.LIBRE;
	}
	
	private void OnTriggerEnter()
 	{
		// Toggling happens on every entry, not on exit.
		this.estado = EstadoBaldosa.PRESIONADA;
		this.ActivarBaldosa ();
		objeto.GetJuego().getSoundManager().PlayBoton();
	}

	private void OnTriggerExit(Collider other)
 	{
		this.estado = EstadoBaldosa.LIBRE;
	}

	void Update()
	{
		switch (this.estado)
		{
			case EstadoBaldosa.LIBRE:
			// Moves the button at 2 units per second toward the high or low marker and snaps to
			// the marker once it passes.
			if (this.boton.position.y < this.posicionAlta.position.y)
			{
				this.boton.position += new Vector3(0, this.velocidad * Time.deltaTime, 0);
				if (this.boton.position.y >= this.posicionAlta.position.y)
				{
					this.boton.position = this.posicionAlta.position;
				}
			}
			break;
			
			case EstadoBaldosa.PRESIONADA:
			if (this.boton.position.y > this.posicionBaja.position.y)
			{
				this.boton.position += new Vector3(0, -this.velocidad * Time.deltaTime, 0);
				if (this.boton.position.y <= this.posicionBaja.position.y)
				{
					this.boton.position = this.posicionBaja.position;
				}
			}
			break;
		}
	}

	private void SetColor(Color aColor)
	{
		this.boton.GetComponent<Renderer>().materials[0].SetColor("_Color", aColor);
	}

	public void Inicializar()
	{
		this.coordenadasObjetivo = new List<Vector3> ();
		// The data reads "x,y,z-x,y,z;flag;colour". For example, "1,0,2-3,0,4;A" gives targets
		// (1,0,2) and (3,0,4) and flag A, and leaves the colour white. Because '-' separates
		// coordinates, a negative value can't be written.
		string datos = this.GetComponent<scObjeto> ().GetData ();
		char[] PARSE_DATOS = {';'};
		char[] PARSE_COORDS = {'-'};
		char[] PARSE_COORD = {','};
		string[] d = datos.Split(PARSE_DATOS);
		string[] coords = d[0].Split(PARSE_COORDS);
		for (int i = 0; i < coords.Length; i++)
		{
			string[] coord = coords[i].Split(PARSE_COORD);
			this.coordenadasObjetivo.Add(new Vector3(float.Parse(coord[0]), float.Parse(coord[1]), float.Parse(coord[2])));
		}
		this.flag = string.Empty;
		if (d.Length > 1)
		{
			this.flag = d[1];
		}
		if (d.Length > 2)
		{
			this.colorBaldosa = scColorManager.GetColor(d[2]);
			this.SetColor(this.colorBaldosa);
		}
	}

	private void ActivarBaldosa()
	{
		scMapa mapa = objeto.GetJuego().getMapa();
		Vector3 basenivel = mapa.GetPosBaseNivel (objeto.GetJuego().getRama(), objeto.GetJuego().getNivel());
		for (int i = 0; i < this.coordenadasObjetivo.Count; i++)
		{
			Vector3 pos = this.coordenadasObjetivo[i];
			// Each component is truncated to int before the base is added, so fractional
			// coordinates are dropped.
			scObjeto obj = mapa.getTile((int)pos.x + (int)basenivel.x, (int)pos.y + (int)basenivel.y, (int)pos.z + (int)basenivel.z);
			// A missing object is logged and skipped, and the remaining objects are still toggled.
			if (obj == null)
			{
				Debug.LogError("ERROR DEFINIENDO BALDOSA: No existe el objeto en las coordenadas " + pos.x + "," + pos.y + "," + pos.z);
				continue;
			}
			obj.ToggleEnabled(flag);
		}
	}
}
