/*
 * Builds the level-select map and pans the camera over it. CargarMenuNiveles walks each branch's
 * levels in order through scMapaDef and places one marker per level under a freshly instantiated
 * root. It links neighbouring levels with halos and records the bounding box of all marker
 * positions in minX/maxX/minZ/maxZ. While the game is in the MENUNIVELES state, Update reads touch
 * drags or WASD keys and clamps the camera to that box, so the menu must be loaded first for the
 * limits to make sense. Clear destroys the root together with every marker and halo parented to
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class scMenuNiveles : MonoBehaviour
{
	public Transform NivelDefPrefab; 
	public Transform HaloPrefab; 
	public Transform MenuNivelesPrefab; 
	
	/// <summary>
	/// Fetched in Awake from the game singleton; both the load routine and Update move it.
	/// </summary>
	private scCamara camara;
	/// <summary>
	/// Bounds of all marker positions, set by CargarMenuNiveles and used by Update to clamp the
	/// camera; they stay 0 until a menu is loaded.
	/// </summary>
	private float minX;
	private float maxX;
	private float minZ;
	private float maxZ;
	/// <summary>
	/// Screen position of the previous touch sample, so each Moved phase pans by the delta since
	/// the last frame.
	/// </summary>
	private Vector2 lastDragPos;

	private Transform menuNiveles;

	private scProgressManager progressManager;

	/// <summary>
	/// Keyboard pan speed in world units per second; the touch branch shadows it with its own local
	/// value of 1.
	/// </summary>
	private float velocidad = 5.0f;
	
	void Awake()
	{
		camara = scJuego.getInstancia().getCamara();
		progressManager = GetComponent<scProgressManager>();
	}
	
	public void CargarMenuNiveles()
	{
		// Marks the first level found, so the bounds start from its position instead of from zero.
		bool primeravuelta = true;

		// Reloading replaces the old root so that markers and halos are not duplicated.
		if(menuNiveles != null)
		{
			Destroy(menuNiveles.gameObject);
		}
		menuNiveles = (Transform)Instantiate(MenuNivelesPrefab, new Vector3(0.0f, 0.0f, -40.0f), Quaternion.identity);

		// First-level positions of branches 1 and up, in branch order; later joined to the branch
		// 0 hub.
		List<Vector3> posicionRamas = new List<Vector3>(6);
		Vector3 posicionRamaDefecto = Vector3.zero;

		// MAPAS POR RAMA
			for(int rama=0; rama<7; rama++)
		{
			// Levels are numbered from 1 and read until scMapaDef reports a gap, so a missing
			// level ends that branch.
			int nivel=1; 
			int ramaPenultimoNivel = -1;
			Vector3 posicionPenultimoNivel = Vector3.zero;

			// MAPAS SIGUIENTE NIVEL
			while(scMapaDef.ExisteNivel(rama, nivel))
			{
				scMapaDef.CargarNivel(rama, nivel);
				
				Color colorRama = scColorManager.getColorRama(rama);

					// Map coordinates are divided by 10 and shifted 500 back in z; e.g. map
					// position (1200, 3000) gives a marker at (120, 0, -200).
					Vector3 posicionActual = new Vector3(scMapaDef.getPosicionX()/10, 0.0f, scMapaDef.getPosicionZ()/10 - 500);
				if(primeravuelta)
				{
					primeravuelta = false;
					minX = posicionActual.x;
					maxX = posicionActual.x;
					minZ = posicionActual.z;
					maxZ = posicionActual.z;
				}
				else
				{
					if(posicionActual.x < minX)
						minX = posicionActual.x;
					if(posicionActual.x > maxX)
						maxX = posicionActual.x;
					if(posicionActual.z < minZ)
						minZ = posicionActual.z;
					if(posicionActual.z > maxZ)
						maxZ = posicionActual.z;
				}
				
				// Branch 0 overwrites this on every level, keeping its last level read as the hub
				// the other branches connect to; other branches store only their level 1.
				if(rama==0)
				{
					posicionRamaDefecto = posicionActual;
				}
				else if(nivel == 1)
				{
					posicionRamas.Add(posicionActual);
				}

				// ramaPenultimoNivel is reset to -1 per branch, so halos link only consecutive levels
				// of the same branch, never across branches.
				if(rama == ramaPenultimoNivel)
				{
					DibujarHalos(posicionPenultimoNivel, posicionActual, colorRama);
				}

				Transform nivelDef = (Transform)Instantiate(NivelDefPrefab, 
				                                            posicionActual, 
				                                            Quaternion.identity);
				                                            
				// Parenting to the root lets Clear or a reload remove every marker at once.
				nivelDef.parent = menuNiveles;
				
				(nivelDef.gameObject.GetComponent("scMenuNivelesDef") as scMenuNivelesDef).setNivel(rama, nivel);
				(nivelDef.gameObject.GetComponent("scMenuNivelesDef") as scMenuNivelesDef).SetJuego(
					GetComponent<scJuego>()
					);				
				
				nivelDef.GetComponent<Renderer>().material.SetColor("_Color", colorRama);
				
				// The name matters: scMenuNivelesDef matches raycast hits against it, so each
				// marker needs a unique name.
				nivelDef.name = "MenuNiveles" + rama + "-" + nivel;
				
				// VERIFICAR SI EL NIVEL ESTA DESBLOQUEADO
				if(progressManager.IsLevelUnlocked(rama, nivel))
				{
					// Unlocked markers hide the padlock and become clickable; locked ones keep the
					// default locked state of scMenuNivelesDef.
					nivelDef.FindChild("Candado").gameObject.SetActive(false);
					(nivelDef.gameObject.GetComponent("scMenuNivelesDef") as scMenuNivelesDef).setLocked(false);

					// For the last level played, the camera starts centred on it and the cube
					// model is shown there.
					if(progressManager.getUltimaRamaCargada() == rama & progressManager.getUltimoNivelCargado() == nivel)
					{
						camara.SetPosition(posicionActual);
						camara.SetRama(rama);

						nivelDef.FindChild("CuboModelo").gameObject.SetActive(true);
					}
				}

				// Level 9 of branch 0 is drawn at double width and depth.
				if(rama == 0 & nivel == 9)
				{
					nivelDef.localScale = new Vector3(2.0f, 1.0f, 2.0f);
				}

				nivel++;
				// Remembered so that the next level in this branch can be linked to this one.
				ramaPenultimoNivel = rama;
				posicionPenultimoNivel = posicionActual;
			}
		}

		// Dibujar Halos desde el 0-9 a las ramas
		for(int i=0; i<posicionRamas.Count; i++)
		{
			// Colour index is i+1 because posicionRamas holds entries starting from branch 1.
			DibujarHalos(posicionRamaDefecto, posicionRamas[i], scColorManager.getColorRama(i+1));
		}
	}

	/// <summary>
	/// Unlike a reload, this also nulls the field, so a later Clear or load does not touch the
	/// destroyed object.
	/// </summary>
	public void Clear()
	{
		if(menuNiveles != null)
		{
			Destroy(menuNiveles.gameObject);
			menuNiveles = null;
		}
	}

	/// <summary>
	/// Places three halos at the quarter, half and three-quarter points of the segment; e.g. from
	/// (0,0,0) to (8,0,4) they sit at (2,0,1), (4,0,2) and (6,0,3). They are parented to the
	/// current root, which must already exist.
	/// </summary>
	private void DibujarHalos(Vector3 aDesde, Vector3 aHasta, Color aColor)
	{
		Vector3 diferencia = aHasta - aDesde;
		
		// HALO 1
		Vector3 posicionHalo = aDesde + ( diferencia / 4 );
		
		Transform halo = (Transform)Instantiate(HaloPrefab, posicionHalo, Quaternion.identity);
		halo.parent = menuNiveles;
		
		// HALO 2
		posicionHalo = aDesde + ( diferencia / 4 * 2 );
		halo = (Transform)Instantiate(HaloPrefab, posicionHalo, Quaternion.identity);
		halo.parent = menuNiveles;
	
		// HALO 3
		posicionHalo = aDesde + ( diferencia / 4 * 3 );
		halo = (Transform)Instantiate(HaloPrefab, posicionHalo, Quaternion.identity);
		halo.parent = menuNiveles;
	}

	/// <summary>
	/// Pans only in the level-menu state, and touch takes precedence over the keys whenever any
	/// finger is down.
	/// </summary>
	void Update()
	{
		float xCambio = 0;
		float zCambio = 0;
		
		if(GetComponent<scJuego>().getEstadoJuego() == scJuego.EstadoJuego.MENUNIVELES)
		{
			// DETECCION DE INPUTS
			if(Input.touchCount>0)
			{
				Touch touch = Input.touches[0];
				
				switch(touch.phase)
				{
				case TouchPhase.Began:
					lastDragPos = touch.position;
					break;
				case TouchPhase.Moved:
					// Previous minus current, so the view moves opposite to the finger, as if
					// pulling the map.
					Vector2 diferencia = lastDragPos - touch.position;
					float velocidad = 1.0f;
					
					// angulo = 45 grados;
					double angulo = Math.PI/4;
					float sin = Mathf.Sin ((float)angulo);
					float cos = Mathf.Cos ((float)angulo);
					
					// Rotates the drag by 45 degrees, with horizontal drag scaled to two thirds;
					// e.g. a pure x drag of 30 pixels gives x and z changes of about 14.1 each
					// before time scaling.
					xCambio =  cos * diferencia.x * 2.0f /3.0f - sin * diferencia.y;
					zCambio =  sin * diferencia.x * 2.0f /3.0f + cos * diferencia.y;
					
					xCambio = xCambio * Time.deltaTime * velocidad;
					zCambio = zCambio * Time.deltaTime * velocidad;
					
					lastDragPos = touch.position;
					break;
				}
			}
			else
			{
				// Keys move along the diagonals of the world axes: W is (-1,+1) in x/z, S is its
				// opposite, A is (-1,-1) and D is (+1,+1). W assigns and the others add, so
				// combinations of keys sum.
				if(Input.GetKey(KeyCode.W))
				{
					xCambio = -Time.deltaTime * velocidad;
					zCambio = +Time.deltaTime * velocidad;
				}
				
				if(Input.GetKey(KeyCode.S))
				{
					xCambio += Time.deltaTime * velocidad;
					zCambio -= Time.deltaTime * velocidad;
				}
				
				if(Input.GetKey(KeyCode.A))
				{
					xCambio -= Time.deltaTime * velocidad;
					zCambio -= Time.deltaTime * velocidad;
				}
				
				if(Input.GetKey(KeyCode.D))
				{
					xCambio += Time.deltaTime * velocidad;
					zCambio += Time.deltaTime * velocidad;
				}
			}
					
			// VERIFICAR QUE LA CAMARA NO SE MUEVA MAS ALLA DE LOS VALORES MAXIMOS
			Vector3 posicionActualCamara = camara.transform.position;
			
			// MOVIMIENTO HORIZONTAL

			if( posicionActualCamara.x + xCambio < minX)
				xCambio = minX - posicionActualCamara.x;
		
			// Each clamp trims the step so the camera lands exactly on the bound; e.g. at x 95
			// with maxX 100, a step of 8 becomes 5.
			if( posicionActualCamara.x + xCambio > maxX)
				xCambio = maxX - posicionActualCamara.x;

			// Same clamping in z; y is never changed.
			if( posicionActualCamara.z + zCambio < minZ)
				zCambio = minZ - posicionActualCamara.z;
			
			if( posicionActualCamara.z + zCambio > maxZ)
				zCambio = maxZ - posicionActualCamara.z;
			
			camara.SetPosition(camara.transform.position + new Vector3(xCambio, 0, zCambio));
		}
	}
}
