/*
 * Builds a level's scene from the static map parsed by scMapaDef and answers position queries
 * about it. CargarNivel creates a fresh Escenario parent at the level's base position. It then
 * walks every cell of the map, instantiates prefabs chosen by each cell's code, parents them under
 * Escenario, and finally caches the scCucaracha components for EsObjetivo. The previous parent is
 * kept in EscenarioAnterior and is destroyed at once only when the same branch and level is
 * reloaded; otherwise it stays until DestruirEscenarioAnterior is called. scMapaDef keeps its
 * state in static fields, so every call here that loads a level replaces the map that the other
 * methods read.
 */
using UnityEngine;
using System.Collections.Generic;

public class scMapa : MonoBehaviour {

	/// <summary>
	/// Root object instantiated once per loaded level; every tile created by CargarNivel is
	/// parented to it, so destroying it removes the whole level.
	/// </summary>
	public Transform EscenarioPrefab;
	public Transform TilePiso1Prefab;
	public Transform LaserPrefab;
    public Transform PortalPrefab;  
    public Transform BaldosaPrefab;
    public Transform FlechaPrefab;
    public Transform StopPrefab;
    public Transform GoalPrefab;
    public Transform ArmaLaserPrefab;
    public Transform PinchesPrefab;
    public Transform PuertaPrefab;
    public Transform LuzPrefab;
    public Transform CucarachaPrefab;
    public Transform TotemPrefab;
    public Transform PrensaPrefab;
    public Transform AnilloPrefab;

    /// <summary>
    /// Key prefabs; CargarNivel spawns each one only while its branch (1 to 6, in the order of the
    /// L_ cases) is not yet enabled.
    /// </summary>
    public Transform LlaveAzulPrefab;
    public Transform LlaveAmarillaPrefab;
    public Transform LlaveRojaPrefab;
    public Transform LlaveVerdePrefab;
    public Transform LlaveNaranjaPrefab;
    public Transform LlaveVioletaPrefab;

	/// <summary>
	/// Parent of the level most recently built; getTile and AgruparCucarachas search only its
	/// children.
	/// </summary>
	private Transform Escenario;
    /// <summary>
    /// Parent of the level built before the current one, kept alive until DestruirEscenarioAnterior
    /// or a reload of the same level destroys it.
    /// </summary>
    private Transform EscenarioAnterior; 
    private scJuego juego;

    /// <summary>
    /// -1 so that the first load never matches and is never treated as a reload.
    /// </summary>
    private int ramaAnterior = -1;
    private int nivelAnterior = -1;

	void Awake () {
        juego = scJuego.getInstancia();
	}

    public int getAlto()
    {
        return scMapaDef.getAlto();
    }

	/// <summary>
	/// Loads the level definition and instantiates one or more objects per map cell, then records
	/// this branch and level as the last one loaded.
	/// </summary>
	public void CargarNivel(int aRama, int aNivel)
    {
		// Must run first: it creates the new Escenario that every tile below is parented to and
		// moves the old one into EscenarioAnterior.
		InicializarNivel (aRama, aNivel);
		scMapaDef.CargarNivel (aRama, aNivel);
		int alto = scMapaDef.getAlto ();
        int ancho = scMapaDef.getAncho();
		int largo = scMapaDef.getLargo ();
        
        // Reloading the same level: the previous parent holds an identical old copy, so it is
        // removed now. On a change of level it is left in place.
        if (ramaAnterior == aRama && nivelAnterior == aNivel)
        {
            DestruirEscenarioAnterior();
        }

		// Floor index is the Y axis, column the X axis and row the Z axis.
		for (int piso = 0; piso < alto; piso++) {
			for (int columna = 0; columna < ancho; columna++) {
				for (int fila = 0; fila < largo; fila++) {
                    // World position is the map origin plus the cell index; with origin X 10 and
                    // columna 2 the tile lands at X 12, while Y is the floor index itself.
                    int posX = scMapaDef.getPosicionX() + columna;
					int posY = piso;
                    int posZ = scMapaDef.getPosicionZ() + fila;
					Transform tile = null;

                    // Parts of the cell split on ':': [0] the code, [1] an optional definition,
                    // [2] an optional branch floor value.
                    string[] codigoYDefYrama = scMapaDef.getTileDef(piso, columna, fila);
                    string def = string.Empty;

                    if(codigoYDefYrama.Length > 1) {
                        def = codigoYDefYrama[1];
                        // A definition such as "DEF1" is a reference; getDefinicion returns the
                        // text after "#DEF1:" on a #DEF line of the same level file.
                        if (def.Length >= 3 && def.Substring(0,3).Equals("DEF"))
                        {
                            def = scMapaDef.getDefinicion(def);
                        }
                    }

					// Codes with no case, including the empty code returned for cells outside a
					// row, create nothing and leave tile null.
					switch (codigoYDefYrama[0]) {
						case ".":
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";
							break;
                        case "S":
                            tile = Instantiate(StopPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TileStop";
                            break;
                        case "P":
                            tile = Instantiate(PortalPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Portal";
                            // Particle children are switched on only when particles are enabled in
                            // the configuration.
                            if (juego.getConfigManager().Particles)
                            {
                                tile.FindChild("Particulas").gameObject.SetActive(true);
                            }
                            break;
                        case "L":
                            tile = Instantiate(LaserPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Laser";
                            // Flags are found with Contains anywhere in the definition, so "VI"
                            // both rotates the laser and toggles it off.
                            if(codigoYDefYrama.Length > 1)
                            {
                                scLaser laser = tile.GetComponent<scLaser>();
                                if (def.Contains("V"))
                                {
                                    laser.RotarLaser();
                                }
                                if (def.Contains("I"))
                                {
                                    tile.GetComponent<scObjeto>().ToggleEnabled(string.Empty);
                                }
                            }
							break;
                        case"B":
                            tile = Instantiate(BaldosaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Baldosa";
                            break;
                        case "X":
                            tile = Instantiate(PinchesPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Pinches";
                            break;			
                        case "U":
                            // Puts a floor under the light unless the definition contains SINCUBO.
                            // Because tile is reassigned next, only the light object gets the
                            // setup after the switch.
                            if (!def.Contains("SINCUBO"))
                            {
                                tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                                tile.parent = Escenario;
                                tile.name = "TilePiso1";
                            }

                            tile = Instantiate(LuzPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Luz";
                            // Gives the light the map origin, the same one used to place tiles.
                            tile.GetComponent<scLuz>().SetBaseMapa(scMapaDef.getPosicionX(), scMapaDef.getPosicionZ());
                            break;
                        case "CU":
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";

                            tile = Instantiate(CucarachaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Cucaracha";
                            break;
                        case "D":
                            tile = Instantiate(PuertaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Puerta";
                            // With a definition the door is set explicitly: open when it contains
                            // "I", closed otherwise. Without one the prefab's own state is kept.
                            if (codigoYDefYrama.Length > 1)
                            {
                                scPuerta puerta = tile.GetComponent<scPuerta>();
                                if (def.Contains("V"))
                                {
                                    puerta.RotarPuerta();
                                }
                                if (def.Contains("I"))
                                {
                                    puerta.SetAbierta(true, true);
                                }
                                else
                                {
                                    puerta.SetAbierta(false, true);
                                }
                            }
                            break;
                        case "F":
                            tile = Instantiate(FlechaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Flecha";
                            // "X" becomes a random direction; any other value passes through
                            // unchanged, and one outside U, R, D, L leaves the arrow at its prefab
                            // default.
                            string direccion = GetDireccionFlecha(def);
                            switch (direccion)
                            {
                                case "U":
                                    tile.GetComponent<scFlecha>().SetDireccionInicial(scCuboController.Direccion.UP);
                                    break;
                                case "R":
                                    tile.GetComponent<scFlecha>().SetDireccionInicial(scCuboController.Direccion.RIGHT);
                                    break;
                                case "D":
                                    tile.GetComponent<scFlecha>().SetDireccionInicial(scCuboController.Direccion.DOWN);
                                    break;
                                case "L":
                                    tile.GetComponent<scFlecha>().SetDireccionInicial(scCuboController.Direccion.LEFT);
                                    break;                            
                            }
                            break;
                        case "AL":
                            tile = Instantiate(ArmaLaserPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "ArmaLaser";

                            // Without a definition the gun faces RIGHT; a definition other than U,
                            // R, D or L leaves its direction unset.
                            if(codigoYDefYrama.Length > 1)
                            {
                                switch (def)
                                {
                                    case "U":
                                        tile.GetComponent<scArmaLaser>().SetDireccionInicial(scCuboController.Direccion.UP);
                                        break;
                                    case "R":
                                        tile.GetComponent<scArmaLaser>().SetDireccionInicial(scCuboController.Direccion.RIGHT);
                                        break;
                                    case "D":
                                        tile.GetComponent<scArmaLaser>().SetDireccionInicial(scCuboController.Direccion.DOWN);
                                        break;
                                    case "L":
                                        tile.GetComponent<scArmaLaser>().SetDireccionInicial(scCuboController.Direccion.LEFT);
                                        break;
                                }
                            }
                            else {
                                tile.GetComponent<scArmaLaser>().SetDireccionInicial(scCuboController.Direccion.RIGHT);
                            }
                            break;
                        case "PR":                           
                            tile = Instantiate(PrensaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Prensa";
                            break;
                        case "G":
                            tile = Instantiate(GoalPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Goal";
                            if (juego.getConfigManager().Particles)
                            {
                                tile.FindChild("Particulas").gameObject.SetActive(true);
                            }
                            break;

                        case "T":
                            tile = Instantiate(TotemPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Totem";
                            break;

                        case "C":
                            // The cube is created through the cube controller at this cell, and a
                            // floor tile is placed under it. The floor is what receives the setup
                            // below.
                            juego.getCuboController().NuevoCubo(posX, posY, posZ);
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";
                            break;

                        case "L_AZ":
                            // Every key cell is a floor tile; the key itself appears only while
                            // branch 1 is not enabled. The setup below applies to the key if one
                            // was spawned, otherwise to the floor.
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";
                            if(!juego.getProgressManager().EsRamaHabilitada(1))
                            { 
                                tile = Instantiate(LlaveAzulPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                                tile.parent = Escenario;
                                tile.name = "LlaveAzul";
                            }
                            break;

                        case "L_RO":
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";
                            if (!juego.getProgressManager().EsRamaHabilitada(2))
                            { 
                                tile = Instantiate(LlaveRojaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                                tile.parent = Escenario;
                                tile.name = "LlaveRoja";
                            }
                            break;

                        case "L_AM":
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";
                            if (!juego.getProgressManager().EsRamaHabilitada(3))
                            { 
                                tile = Instantiate(LlaveAmarillaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                                tile.parent = Escenario;
                                tile.name = "LlaveAmarilla";
                            }
                            break;

                        case "L_VE":
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";
                            if (!juego.getProgressManager().EsRamaHabilitada(4))
                            { 
                                tile = Instantiate(LlaveVerdePrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                                tile.parent = Escenario;
                                tile.name = "LlaveVerde";
                            }
                            break;

                        case "L_NA":
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";
                            if (!juego.getProgressManager().EsRamaHabilitada(5))
                            { 
                                tile = Instantiate(LlaveNaranjaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                                tile.parent = Escenario;
                                tile.name = "LlaveNaranja";
                            }

                            break;

                        case "L_VI":
                            tile = Instantiate(TilePiso1Prefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "TilePiso1";
                            if (!juego.getProgressManager().EsRamaHabilitada(6))
                            { 
                                tile = Instantiate(LlaveVioletaPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                                tile.parent = Escenario;
                                tile.name = "LlaveVioleta";
                            }
                            break;
                        
                        case "ANI":
                            tile = Instantiate(AnilloPrefab, new Vector3(posX, posY, posZ), Quaternion.identity) as Transform;
                            tile.parent = Escenario;
                            tile.name = "Anillo";
                            break;

                    }
                    // Setup applies only to the last object created for the cell. It passes the
                    // resolved definition and, when present, the third part of the cell.
                    if(tile != null)
                    {
                        scObjeto objeto = tile.GetComponent<scObjeto>();
                        if(objeto != null)
                        {
                            objeto.SetJuego(juego);

                            if (codigoYDefYrama.Length > 1)
                            {
                                objeto.SetData(def);
                            }
                            if (codigoYDefYrama.Length > 2)
                            {
                                objeto.SetRamaPiso(codigoYDefYrama[2]);
                            }
                        }
                    }
                }
            }
        }
		
        // Recorded after the build so that the next call can detect a reload of this same level.
        juego.getProgressManager().SetUltimoNivelCargado(aRama, aNivel);
        ramaAnterior = aRama;
        nivelAnterior = aNivel;
        // Must follow the loop, since it collects from the new Escenario; until then EsObjetivo
        // returns false because InicializarNivel cleared the list.
        AgruparCucarachas();

    }

	/// <summary>
	/// Loads the level into scMapaDef, replacing its static map, and returns the footprint's centre
	/// at height 0. With origin X 10 and ancho 5 the X is 10 + 2.5 = 12.5.
	/// </summary>
	public Vector3 GetPosCentralNivel(int aRama, int aNivel)
    {
		scMapaDef.CargarNivel (aRama, aNivel);
		Vector3 posCentral = new Vector3 (scMapaDef.getPosicionX() + scMapaDef.getAncho() / 2f, 0f, scMapaDef.getPosicionZ() + scMapaDef.getLargo() / 2f);
		return posCentral;
    }

    /// <summary>
    /// Loads the level into scMapaDef, replacing its static map, and returns the map origin at
    /// height 0; CargarNivel places cell (0,0,0) here.
    /// </summary>
    public Vector3 GetPosBaseNivel(int aRama, int aNivel)
    {
        scMapaDef.CargarNivel(aRama, aNivel);
        Vector3 posBase = new Vector3(scMapaDef.getPosicionX(), 0, scMapaDef.getPosicionZ() );
        return posBase;
    }

	/// <summary>
	/// Moves the current parent into EscenarioAnterior, overwriting any reference already held
	/// there, and creates a new one at the level's base. It also clears the cached list so that no
	/// stale objects are queried.
	/// </summary>
	public void InicializarNivel(int aRama, int aNivel)
	{
        EscenarioAnterior = Escenario;
		Escenario = Instantiate (EscenarioPrefab, GetPosBaseNivel(aRama, aNivel), Quaternion.identity) as Transform;
        cucarachas = null;
    }

    /// <summary>
    /// Linear search over every scObjeto under the current level; it returns the first one whose
    /// EstaEnPosicion matches, or null when none does.
    /// </summary>
    public scObjeto getTile(int aX, int aY, int aZ)
    {
        scObjeto[] objetos = Escenario.GetComponentsInChildren<scObjeto>();
       
        foreach (scObjeto objeto in objetos)
        {
            
            if(objeto.EstaEnPosicion(aX, aY, aZ))
            {
                return objeto;
            }
        }

        return null;
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame; the reference is cleared at once
    /// either way.
    /// </summary>
    public void DestruirEscenarioAnterior()
    {
        if(EscenarioAnterior != null)
        {
            Destroy(EscenarioAnterior.gameObject);
        }
        EscenarioAnterior = null;
    }

    /// <summary>
    /// Same as DestruirEscenarioAnterior but for the current level; getTile and AgruparCucarachas
    /// must not run after it until a new level is initialised.
    /// </summary>
    public void DestruirEscenarioActual()
    {
        if (Escenario != null)
        {
            Destroy(Escenario.gameObject);
        }
        Escenario = null;
    }

    /// <summary>
    /// "X" picks one of four directions with equal chance, since Random.Range with ints excludes
    /// the upper bound 4: 0 gives U, 1 R, 2 L, 3 D.
    /// </summary>
    private string GetDireccionFlecha(string aDireccionInicial)
    {
        if (aDireccionInicial.Equals("X"))
        {
            int aleatorio = UnityEngine.Random.Range(0, 4);
            string dir = "U";
            switch (aleatorio)
            {
                case 0: dir = "U"; break;
                case 1: dir = "R"; break;
                case 2: dir = "L"; break;
                default: dir = "D"; break;
            }

            return dir;
        }

        return aDireccionInicial;
    }

    /// <summary>
    /// Cache of scCucaracha components under the current level; null between InicializarNivel and
    /// AgruparCucarachas.
    /// </summary>
    private List<scCucaracha> cucarachas;
    private void AgruparCucarachas()
    {
        cucarachas = new List<scCucaracha>();
        scCucaracha[] cucs = Escenario.GetComponentsInChildren<scCucaracha>();
        
        foreach (scCucaracha cuc in cucs)
        {
            cucarachas.Add(cuc);
        }
    }

    /// <summary>
    /// True when any cached scCucaracha reports the position as its target; false when none does or
    /// the cache is not built.
    /// </summary>
    public bool EsObjetivo(int aX, int aY, int aZ)
    {
        if (cucarachas != null)
        {
            for (int i = 0; i < cucarachas.Count; i++)
            {
                if(cucarachas[i].EsObjetivo(aX, aY, aZ))
                {
                    return true;
                }
            }
        }
        
        return false;
    }

}
