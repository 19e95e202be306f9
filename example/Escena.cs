/*
 * Builds every prefab the game scripts expect and wires their transforms into the public fields of
 * the scripts on one Juego object. It then lays out the title and options boards and the camera
 * rig. Construir first creates the holder that the private prefabs field points at, and Prefab and
 * BotonGUI hang everything under it. Hijo does all parenting and local placement, and Caja,
 * Particulas and BotonMenu add the usual parts. Arte fills each script's still empty art fields by
 * reflection, so any value set before Arte runs is kept.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds in code what the engine's scene and prefabs would hold. Prefabs are kept under an
/// inactive holder, so they get no messages and Find does not see them. Art that no logic reads
/// (textures, materials, audio clips, GUI styles) is a blank placeholder named after its field.
/// </summary>
public static class Escena {

	/// <summary>
	/// Null until Construir sets it; Prefab dereferences it, so calling Prefab or BotonGUI first
	/// throws a NullReferenceException.
	/// </summary>
	private static Transform prefabs;

	// Screen layout: the main camera looks straight down from 20 units above its pivot, 8 units
	// from the centre to the top of the screen, so one unit is 30 pixels on an 800 x 480 screen.
	public const float AlturaCamara = 20f;
	public const float TamanoCamara = 8f;

	public static void Construir(){
		GameObject contenedor = new GameObject("Prefabs");
		contenedor.SetActive(false);
		prefabs = contenedor.transform;

		// Shared below: the cockroach takes it as both ExplosionPrefab and Detonador, and the cube
		// and scCuboController take it as their explosion. A null type means Prefab adds no
		// scObjeto.
		GameObject explosion = Prefab("Explosion", null);

		// Level tiles
		GameObject piso = Prefab("TilePiso1", "Piso");
		Hijo(piso, "Cube").AddComponent<Renderer>();

		GameObject stop = Prefab("Stop", "Stop");

		GameObject portal = Prefab("Portal", "Portal");
		portal.AddComponent<scPortal>();
		Particulas(portal, "Particulas").gameObject.SetActive(false);
		Particulas(portal, "ParticulasBurst");

		GameObject goal = Prefab("Goal", "Goal");
		goal.AddComponent<scGoal>();
		Particulas(goal, "Particulas").gameObject.SetActive(false);

		GameObject laser = Prefab("Laser", "Laser");
		laser.AddComponent<scLaser>();
		Caja(laser, true);
		Hijo(Hijo(laser, "Modelo"), "LaserBeam");

		GameObject baldosa = Prefab("Baldosa", "Baldosa");
		baldosa.AddComponent<scBaldosa>();
		Caja(baldosa, true);
		// The button starts at the raised marker, 0.1 above the lower one at the tile's origin.
		Hijo(baldosa, "Boton", 0f, 0.1f, 0f).AddComponent<Renderer>();
		Hijo(baldosa, "PosicionAlta", 0f, 0.1f, 0f);
		Hijo(baldosa, "PosicionBaja");

		GameObject flecha = Prefab("Flecha", "Flecha");
		flecha.AddComponent<scFlecha>();
		Hijo(flecha, "Panel").AddComponent<Renderer>();

		// The turret's model lies on its back: its forward axis points up, so turning it about
		// its own forward axis turns it about the world's vertical.
		GameObject armaLaser = Prefab("ArmaLaser", "ArmaLaser");
		Arte(armaLaser.AddComponent<scArmaLaser>());
		GameObject arma = Hijo(Hijo(armaLaser, "Modelo"), "LaserArma");
		// Euler(-90, 0, 0) turns the local forward (0, 0, 1) into (0, 1, 0); Partida reports the
		// turret's facing from this child's world Y angle.
		arma.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		Hijo(arma, "LaserBeam").AddComponent<LineRenderer>();
		Hijo(arma, "Baliza").AddComponent<Renderer>();

		GameObject pinches = Prefab("Pinches", "Pinches");
		Arte(pinches.AddComponent<scPinches>());
		// The spike model starts half a unit below the origin and the exit marker sits half a unit
		// above it, one unit apart.
		Hijo(pinches, "Modelo", 0f, -0.5f, 0f);
		Hijo(pinches, "PinchesBase").AddComponent<MeshRenderer>();
		Hijo(pinches, "PosicionSalidaPinches", 0f, 0.5f, 0f);

		// Closed doors stand up at the exit marker; open ones sink to the entry marker.
		GameObject puerta = Prefab("Puerta", "Puerta");
		puerta.AddComponent<scPuerta>();
		// The model starts at the exit marker's height, which is the closed position.
		Hijo(puerta, "Modelo", 0f, 1f, 0f);
		Hijo(puerta, "PosicionSalidaPuerta", 0f, 1f, 0f);
		Hijo(puerta, "PosicionEntradaPuerta");

		GameObject luz = Prefab("Luz", "Luz");
		luz.AddComponent<scLuz>();
		Caja(luz, true);
		Particulas(luz, "ParticulasMuerte");
		Hijo(luz, "Modelo");
		Hijo(luz, "Point light");

		GameObject cucaracha = Prefab("Cucaracha", "Cucaracha");
		scCucaracha sCucaracha = cucaracha.AddComponent<scCucaracha>();
		sCucaracha.ExplosionPrefab = explosion.transform;
		sCucaracha.Detonador = explosion.transform;
		Caja(cucaracha, true);
		cucaracha.AddComponent<Rigidbody>();

		GameObject totem = Prefab("Totem", "Totem");
		Arte(totem.AddComponent<scTotem>());
		// Pieces stack one unit apart: TotemItem1 at height 0, TotemItem2 at 1, TotemItem3 at 2.
		// scTotemItem.Awake looks up its faces by the exact names Cara1 to Cara4 and reads both
		// scTotemCara and Renderer from each, so both are needed here.
		for (int i = 1; i <= 3; i++){
			GameObject item = Hijo(totem, "TotemItem" + i, 0f, i - 1, 0f);
			item.AddComponent<scTotemItem>();
			for (int c = 1; c <= 4; c++){
				GameObject cara = Hijo(item, "Cara" + c);
				cara.AddComponent<scTotemCara>();
				cara.AddComponent<Renderer>();
			}
		}
		for (int i = 1; i <= 3; i++){
			Particulas(totem, "Particulas" + i + "a");
			Particulas(totem, "Particulas" + i + "b");
		}

		GameObject prensa = Prefab("Prensa", "Prensa");
		Arte(prensa.AddComponent<scPrensa>());
		prensa.AddComponent<AudioSource>();
		Caja(prensa, true);
		Hijo(prensa, "PrensaPosicionBaja");
		Hijo(prensa, "PrensaPosicionAlta", 0f, 2f, 0f);
		Hijo(prensa, "PrensaGolpe", 0f, 2f, 0f).AddComponent<scPrensaCollider>();
		Particulas(prensa, "Particulas");

		GameObject anillo = Prefab("Anillo", "Anillo");
		anillo.AddComponent<scAnillo>();
		GameObject modelo2 = Hijo(Hijo(anillo, "Modelo"), "Modelo2");
		// The arrays are parallel: index i pairs a base with its key model inside the ring. The
		// key prefab built from llaves[i] below gets TipoLlave value i, so reordering either array
		// changes which colour each enum value names.
		string[] bases = { "BaseAZ", "BaseRO", "BaseAM", "BaseVE", "BaseNA", "BaseVI" };
		string[] llaves = { "LlaveAzul", "LlaveRoja", "LlaveAmarilla", "LlaveVerde", "LlaveNaranja", "LlaveVioleta" };
		for (int i = 0; i < 6; i++){
			Hijo(Hijo(modelo2, bases[i]), llaves[i]);
			Hijo(anillo, "AnilloTeleport" + (i + 1)).SetActive(false);
		}
		Hijo(anillo, "AnilloTeleportBlanco").SetActive(false);
		Hijo(anillo, "PosicionFinal", 0f, 0.5f, 0f);
		Hijo(anillo, "PosicionFinalSuspendido", 0f, 1.5f, 0f);

		// Filled in the order of llaves, which the mapa assignments below read by index, from 0
		// blue to 5 violet.
		Transform[] prefabsLlave = new Transform[6];
		for (int i = 0; i < 6; i++){
			GameObject llave = Prefab(llaves[i], null);
			llave.AddComponent<scLlave>().tipo = (scLlave.TipoLlave)i;
			Caja(llave, true);
			Particulas(llave, "ParticulasExplosion");
			Hijo(llave, "Luz");
			Hijo(llave, "Modelo");
			Particulas(llave, "Particulas");
			prefabsLlave[i] = llave.transform;
		}

		GameObject cubo = Prefab("Cubo", null);
		// Puts the cube on its own layer, so a raycast layer mask can include or leave out cubes.
		cubo.layer = LayerMask.NameToLayer("Cubo");
		cubo.AddComponent<scCubo>().prefabExplosion = explosion.transform;
		// Unlike most tiles, the cube's box is solid. A trigger pair needs only one trigger side,
		// so the cube still meets trigger tiles, and its Rigidbody meets the other condition.
		Caja(cubo, false);
		cubo.AddComponent<Rigidbody>();
		Hijo(cubo, "Teleport").SetActive(false);
		Particulas(cubo, "ParticulasMuerte");
		Particulas(cubo, "ParticulasMuerte2");
		Particulas(cubo, "ParticulasMuerte3");
		Hijo(cubo, "Cubix").AddComponent<Animator>();
		Hijo(cubo, "Point light");

		// Levels menu
		GameObject nivelDef = Prefab("NivelDef", null);
		nivelDef.AddComponent<scMenuNivelesDef>();
		nivelDef.AddComponent<Renderer>();
		Caja(nivelDef, false);
		Hijo(nivelDef, "NumeroNivel").AddComponent<TextMesh>();
		Hijo(nivelDef, "Candado");
		Hijo(nivelDef, "CuboModelo").SetActive(false);

		// Scene: the game object first, so scJuego wakes before the scripts that ask it for the
		// camera.
		GameObject juego = new GameObject("Juego");
		scJuego sJuego = juego.AddComponent<scJuego>();
		sJuego.botonResetPrefab = BotonGUI("BotonReset");
		sJuego.botonMenuPrefab = BotonGUI("BotonMenu");
		sJuego.botonCamaraPrefab = BotonGUI("BotonCamara");
		sJuego.botonCamaraUpPrefab = BotonGUI("BotonCamaraUp");
		sJuego.botonCamaraDownPrefab = BotonGUI("BotonCamaraDown");
		// Arte fills only null fields of art types, so the button Transforms set above stay as
		// assigned.
		Arte(sJuego);

		scMapa mapa = juego.AddComponent<scMapa>();
		// An empty prefab; Partida finds its clone by the name Escenario(Clone) and reports
		// positions relative to it.
		mapa.EscenarioPrefab = Prefab("Escenario", null).transform;
		mapa.TilePiso1Prefab = piso.transform;
		mapa.LaserPrefab = laser.transform;
		mapa.PortalPrefab = portal.transform;
		mapa.BaldosaPrefab = baldosa.transform;
		mapa.FlechaPrefab = flecha.transform;
		mapa.StopPrefab = stop.transform;
		mapa.GoalPrefab = goal.transform;
		mapa.ArmaLaserPrefab = armaLaser.transform;
		mapa.PinchesPrefab = pinches.transform;
		mapa.PuertaPrefab = puerta.transform;
		mapa.LuzPrefab = luz.transform;
		mapa.CucarachaPrefab = cucaracha.transform;
		mapa.TotemPrefab = totem.transform;
		mapa.PrensaPrefab = prensa.transform;
		mapa.AnilloPrefab = anillo.transform;
		mapa.LlaveAzulPrefab = prefabsLlave[0];
		mapa.LlaveRojaPrefab = prefabsLlave[1];
		mapa.LlaveAmarillaPrefab = prefabsLlave[2];
		mapa.LlaveVerdePrefab = prefabsLlave[3];
		mapa.LlaveNaranjaPrefab = prefabsLlave[4];
		mapa.LlaveVioletaPrefab = prefabsLlave[5];

		Arte(juego.AddComponent<scProgressManager>());

		scCuboController cuboController = juego.AddComponent<scCuboController>();
		cuboController.CuboPrefab = cubo.transform;
		cuboController.ExplosionPrefab = explosion.transform;

		scMenuNiveles menuNiveles = juego.AddComponent<scMenuNiveles>();
		menuNiveles.NivelDefPrefab = nivelDef.transform;
		menuNiveles.HaloPrefab = Prefab("Halo", null).transform;
		menuNiveles.MenuNivelesPrefab = Prefab("MenuNiveles", null).transform;

		Arte(juego.AddComponent<scMenuOpciones>());
		juego.AddComponent<scConfigManager>();
		Arte(juego.AddComponent<scSoundManager>());
		Arte(juego.AddComponent<scBarraLateral>());
		juego.AddComponent<scGooglePlay>();
		juego.AddComponent<scFacebook>();
		// Partida treats the first AudioSource on this object as the music.
		for (int i = 0; i < 5; i++)
			juego.AddComponent<AudioSource>();

		// Title and options boards, each seen from straight above by the camera.
		GameObject titulo = new GameObject("TituloPrincipal");
		// The boards lie 200 units along z and 60 apart in x. The camera sees 8 units above and
		// below centre and 8 x 800 / 480, about 13.3, to each side, so only one board is in view
		// at a time.
		titulo.transform.position = new Vector3(0f, 0f, 200f);
		BotonMenu(titulo, "PlayButton", 0f, 2f, false);
		BotonMenu(titulo, "OpcionesButton", -6f, -3f, false);
		BotonMenu(titulo, "AchievementsButton", 0f, -3f, false);
		BotonMenu(titulo, "LeaderBoardButton", 6f, -3f, false);

		GameObject opciones = new GameObject("MenuOpciones");
		opciones.transform.position = new Vector3(60f, 0f, 200f);
		// Only these buttons get a Renderer; Partida reads the material names of Music, Sound and
		// Particles.
		BotonMenu(opciones, "MusicButton", -6f, 2f, true);
		BotonMenu(opciones, "SoundButton", 0f, 2f, true);
		BotonMenu(opciones, "ParticlesButton", 6f, 2f, true);
		BotonMenu(opciones, "ResetProgressButton", 0f, -1f, true);
		BotonMenu(opciones, "ReturnButton", 0f, -4f, true);

		GameObject pivote = new GameObject("Camera Pivot");
		Arte(pivote.AddComponent<scCamara>());
		Hijo(pivote, "PantallaNegra").SetActive(false);
		GameObject camara = Hijo(pivote, "Main Camera", 0f, AlturaCamara, 0f);
		camara.tag = "MainCamera";
		// A 90-degree turn about X points the camera's forward (0, 0, 1) to (0, -1, 0), straight
		// down, and its up to (0, 0, 1). Screen right is then world +x and screen up is world +z.
		camara.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		camara.AddComponent<Camera>().orthographicSize = TamanoCamara;
	}

	private static GameObject Prefab(string nombre, string tipo){
		GameObject go = Hijo(prefabs.gameObject, nombre);
		if (tipo != null)
			go.AddComponent<scObjeto>().tipo = tipo;
		return go;
	}

	/// <summary>
	/// The parent is set before the position, so x, y and z are offsets from the parent, not world
	/// coordinates.
	/// </summary>
	private static GameObject Hijo(GameObject padre, string nombre, float x = 0f, float y = 0f, float z = 0f){
		GameObject go = new GameObject(nombre);
		go.transform.parent = padre.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	private static void Caja(GameObject go, bool trigger){
		go.AddComponent<BoxCollider>().isTrigger = trigger;
	}

	private static ParticleSystem Particulas(GameObject padre, string nombre){
		return Hijo(padre, nombre).AddComponent<ParticleSystem>();
	}

	private static Transform BotonGUI(string nombre){
		GameObject boton = Prefab(nombre, null);
		Arte(boton.AddComponent<scGUIButton>());
		return boton.transform;
	}

	/// <summary>
	/// x and z place the button on the board as seen from above. The 4 x 1 x 2 box, 4 wide and 2
	/// deep on screen, is what a click's ray from the camera hits.
	/// </summary>
	private static void BotonMenu(GameObject tablero, string nombre, float x, float z, bool conRenderer){
		GameObject boton = Hijo(tablero, nombre, x, 0f, z);
		boton.AddComponent<scBotonMenu>();
		if (conRenderer)
			boton.AddComponent<Renderer>();
		boton.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 2f);
	}

	/// <summary>Gives every empty art field of the script a blank placeholder named after it.</summary>
	private static void Arte(Component script){
		// Only public instance fields are checked, and the type must match exactly, so a field
		// declared as a subclass of these types, or as object, stays null; a GUIStyle gets no
		// name.
		foreach (FieldInfo campo in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)){
			if (campo.GetValue(script) != null)
				continue;
			object arte = null;
			if (campo.FieldType == typeof(Texture))
				arte = new Texture { name = campo.Name };
			else if (campo.FieldType == typeof(Material))
				arte = new Material { name = campo.Name };
			else if (campo.FieldType == typeof(AudioClip))
				arte = new AudioClip { name = campo.Name };
			else if (campo.FieldType == typeof(GUIStyle))
				arte = new GUIStyle();
			if (arte != null)
				campo.SetValue(script, arte);
		}
	}
}
