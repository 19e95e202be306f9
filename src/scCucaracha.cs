/*
 * Moves an object one grid cell at a time across the tiles of the current level, choosing each
 * next cell from a randomly weighted order of forward, left, right and back. FixedUpdate steps the
 * position toward ObjetivoActual. On arrival it snaps onto that cell and asks GetProximoObjetivo
 * for the next one. That method tries headings from GetDireccionAlternativa and checks each
 * neighbour with GetObjetivoEnDireccion against the shared game map. direccionActual is the state
 * that ties these calls together, and it is also reversed when the object touches another
 * scCucaracha.
 */
using UnityEngine;

public class scCucaracha : MonoBehaviour
{
	/// <summary>
	/// Cell being headed for. Awake sets it to the start position, so the first FixedUpdate finds
	/// the distance is zero, snaps, and picks a real next cell.
	/// </summary>
	private Vector3 ObjetivoActual;
	public Transform ExplosionPrefab;
	public Transform Detonador;
	/// <summary>
	/// Heading that the relative turns are measured from; NULL means no open neighbour was found
	/// last time.
	/// </summary>
	private Direccion direccionActual = Direccion.UP;
	
	private enum Direccion
	{
		NULL,
		UP,
		DOWN,
		LEFT,
		RIGHT
	};
	
	// Use this for initialization
	void Awake ()
	{
		ObjetivoActual = transform.position;
	}
	
	/// <summary>
	/// Rounds to three decimals, e.g. 0.0204 becomes 0.02, so the speed and distance compared in
	/// FixedUpdate share the same precision.
	/// </summary>
	private float Redondear(float aFloat)
	{
		return Mathf.Round(aFloat * 1000) / 1000;
	}
	
	public bool EsObjetivo(int aX, int aY, int aZ)
	{
		// Exact float comparison. It can match once a cell has been chosen, because every chosen
		// target has whole-number coordinates.
		if (ObjetivoActual.x == aX && ObjetivoActual.y == aY && ObjetivoActual.z == aZ)
			return true;
		else
			return false;
	}
	
	private Vector3 GetVectorDireccion(Direccion aDireccion)
	{
		// NULL matches no case and returns the zero vector; UP steps along +Z and RIGHT along +X.
		Vector3 result = new Vector3(0, 0, 0);
		
		switch (aDireccion)
		{
		case Direccion.UP:
			result = new Vector3(0, 0, 1);
			break;
		case Direccion.DOWN:
			result = new Vector3(0, 0, -1);
			break;
		case Direccion.RIGHT:
			result = new Vector3(1, 0, 0);
			break;
		case Direccion.LEFT:
			result = new Vector3(-1, 0, 0);
			break;
		}
		
		return result;
	}
	
	private Vector3 GetObjetivoEnDireccion(Direccion aDireccion)
	{
		Vector3 vObjetivo;
		// Rounding to the nearest cell keeps targets on whole coordinates even if the object has
		// drifted slightly off-grid.
		Vector3 vActual = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
		Vector3 result = Vector3.zero;
		
		Vector3 vPosBase = scJuego.getInstancia().getMapa().GetPosBaseNivel(scJuego.getInstancia().getRama(), scJuego.getInstancia().getNivel());
		Vector3 vDireccion = GetVectorDireccion(aDireccion);
		
		vObjetivo = vActual + vDireccion;
		
		scObjeto tile = scJuego.getInstancia().getMapa().getTile(Mathf.RoundToInt(vObjetivo.x), Mathf.RoundToInt(vObjetivo.y), Mathf.RoundToInt(vObjetivo.z));
		
		// Only a walkable tile, and for a "Puerta" only one whose scPuerta reports Abierta, yields
		// the neighbour. Anything else returns Vector3.zero, which callers read as blocked.
		if (tile != null)
		{
			if (tile.EsPisable())
			{
				if (tile.tipo.Equals("Puerta"))
				{
					if (tile.GetComponent<scPuerta>().Abierta())
					{
						result = vObjetivo;
					}
				}
				else
				{
					result = vObjetivo;
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Picks a heading relative to the current one: 0 keeps it, 1 turns left, 2 turns right, 3
	/// reverses. For example, RIGHT with 1 gives UP. A NULL heading gives UP for every choice, and
	/// an index outside 0..3 gives NULL.
	/// </summary>
	private Direccion GetDireccionAlternativa(Direccion aDireccionActual, int aAlternativa)
	{
		Direccion result = Direccion.NULL;
		
		switch (aAlternativa)
		{
		// Igual a actual
		case 0:
			switch (aDireccionActual)
			{
			case Direccion.UP:
				result = Direccion.UP;
				break;
			case Direccion.RIGHT:
				result = Direccion.RIGHT;
				break;
			case Direccion.DOWN:
				result = Direccion.DOWN;
				break;
			case Direccion.LEFT:
				result = Direccion.LEFT;
				break;
			case Direccion.NULL:
				result = Direccion.UP;
				break;
			}
			break;
		// Al lado izquierdo
		case 1:
			switch (aDireccionActual)
			{
			case Direccion.UP:
				result = Direccion.LEFT;
				break;
			case Direccion.RIGHT:
				result = Direccion.UP;
				break;
			case Direccion.DOWN:
				result = Direccion.RIGHT;
				break;
			case Direccion.LEFT:
				result = Direccion.DOWN;
				break;
			case Direccion.NULL:
				result = Direccion.UP;
				break;
			}
			break;
		// Al lado derecho
		case 2:
			switch (aDireccionActual)
			{
			case Direccion.UP:
				result = Direccion.RIGHT;
				break;
			case Direccion.RIGHT:
				result = Direccion.DOWN;
				break;
			case Direccion.DOWN:
				result = Direccion.LEFT;
				break;
			case Direccion.LEFT:
				result = Direccion.UP;
				break;
			case Direccion.NULL:
				result = Direccion.UP;
				break;
			}
			break;
		// Al lado opuesto
		case 3:
			switch (aDireccionActual)
			{
			case Direccion.UP:
				result = Direccion.DOWN;
				break;
			case Direccion.RIGHT:
				result = Direccion.LEFT;
				break;
			case Direccion.DOWN:
				result = Direccion.UP;
				break;
			case Direccion.LEFT:
				result = Direccion.RIGHT;
				break;
			case Direccion.NULL:
				result = Direccion.UP;
				break;
			}
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Tries up to four headings in priority order and stores the first open one in
	/// direccionActual. If all four are blocked, it targets the rounded current cell and sets
	/// direccionActual to NULL.
	/// </summary>
	private Vector3 GetProximoObjetivo()
	{
		Vector3 vObjetivo = Vector3.zero;
		Direccion vDireccion;
		
		int indexActual = 0;
		int indexLado1 = 1;
		int indexLado2 = 2;
		int indexContrario = 3;
		
		// The roll is 0..99. Below 20 swaps forward and left, so left is tried first; 20–39 swaps
		// forward and right; otherwise forward goes first. For example, a roll of 25 gives the
		// order right, left, forward, back.
		int chancePorCiento = UnityEngine.Random.Range(0, 100);
		
		if (chancePorCiento < 20)
		{
			indexActual = 1;
			indexLado1 = 0;
		}
		else if (chancePorCiento < 40)
		{
			indexActual = 2;
			indexLado2 = 0;
		}
		
		vDireccion = GetDireccionAlternativa(direccionActual, indexActual);
		vObjetivo = GetObjetivoEnDireccion(vDireccion);
		
		// Vector3.Equals compares exactly, so only a result of exactly zero counts as blocked.
		if (vObjetivo.Equals(Vector3.zero))
		{
			vDireccion = GetDireccionAlternativa(direccionActual, indexLado1);
			vObjetivo = GetObjetivoEnDireccion(vDireccion);
			
			if (vObjetivo.Equals(Vector3.zero))
			{
				vDireccion = GetDireccionAlternativa(direccionActual, indexLado2);
				vObjetivo = GetObjetivoEnDireccion(vDireccion);
				
				if (vObjetivo.Equals(Vector3.zero))
				{
					vDireccion = GetDireccionAlternativa(direccionActual, indexContrario);
					vObjetivo = GetObjetivoEnDireccion(vDireccion);
					
					if (vObjetivo.Equals(Vector3.zero))
					{
						vObjetivo = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
						direccionActual = Direccion.NULL;
					}
					else
					{
						direccionActual = vDireccion;
					}
				}
				else
				{
					direccionActual = vDireccion;
				}
			}
			else
			{
				direccionActual = vDireccion;
			}
		}
		else
		{
			direccionActual = vDireccion;
		}
		
		return vObjetivo;
	}
	
	void FixedUpdate ()
	{
		// Inside FixedUpdate, deltaTime is the fixed step, so speed is two units per second; a
		// 0.02 step gives fSpeed 0.04.
		float fSpeed = Redondear(Time.deltaTime) * 2;
		float fDistancia = Redondear((transform.position - ObjetivoActual).magnitude);
		
		// Within one step of the target, it snaps onto it and picks the next cell, then still
		// takes a full fSpeed step this tick toward the new target.
		if (fDistancia <= fSpeed)
		{
			transform.position = ObjetivoActual;
			ObjetivoActual = GetProximoObjetivo();
			fDistancia = fSpeed - fDistancia;
		} 
		
		if (fSpeed > 0)
		{
			// If the new target equals the current position, the normalized zero vector is zero
			// and the object stays put.
			Vector3 nuevaUbicacion = (ObjetivoActual - transform.position).normalized * fSpeed;
			transform.position = transform.position + nuevaUbicacion;
		}
	}
	
	public void Destruir()
	{
		Instantiate(Detonador, transform.position, Quaternion.identity);
		PlaySonidoExplosion();
		Destroy(this.gameObject);
	}
	
	private void PlaySonidoExplosion()
	{
		scJuego.getInstancia().getSoundManager().PlayMuerteCucaracha();
	}
	
	/// <summary>
	/// Touching an scCubo destroys the cube through the cube controller and then this object.
	/// </summary>
	void OnTriggerEnter(Collider other) 
	{
		if (other.GetComponent<scCubo>() != null)
		{
			scJuego.getInstancia().getCuboController().DestruirCubo();
			Destruir();
		}
		else if (other.GetComponent<scCucaracha>() != null)
		{
			Direccion vNuevaDireccion = Direccion.UP;
			
			// Reverses the heading before re-picking. DOWN and NULL both fall to the default UP.
			// GetProximoObjetivo may still try a side first, since 40% of rolls put a side ahead
			// of the reversed heading.
			switch (direccionActual)
			{
			case Direccion.LEFT:
				vNuevaDireccion = Direccion.RIGHT;
				break;
			case Direccion.UP:
				vNuevaDireccion = Direccion.DOWN;
				break;
			case Direccion.RIGHT:
				vNuevaDireccion = Direccion.LEFT;
				break;
			}
			
			direccionActual = vNuevaDireccion;
			ObjetivoActual = GetProximoObjetivo();
		}
	}
}
