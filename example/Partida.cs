/*
 * Drives the scene that Escena builds, one fixed engine step at a time. Each command sets Motor's
 * key, mouse or touch input and then runs frames through Cuadro, directly or through Esperar. Each
 * frame checks whether the game quit. The show command reads state back through scJuego, the GUI's
 * last drawn frame and the scene objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the game built by Escena through the engine stand-in and reads the example's commands,
/// one a line: key K, hold K SECONDS, click X Y, click NAME, swipe X1 Y1 X2 Y2, wait SECONDS,
/// show. It drives the game only through input and frames, and reads its state to print show.
/// </summary>
public class Partida {

	private TextWriter salida;

	public Partida(TextWriter aSalida){
		salida = aSalida;
		Motor.Reiniciar();
		Escena.Construir();
		Motor.Iniciar();
	}

	public bool Terminada(){
		return Motor.Terminado;
	}

	public void Ejecutar(string aLinea){
		string linea = aLinea.Trim();
		// Blank lines, lines starting with # and every line after the game quits are skipped
		// without output.
		if (linea.Length == 0 || linea.StartsWith("#") || Terminada())
			return;
		string[] p = linea.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (p[0]){
			case "key":
				Tecla(p[1], Motor.PasoFijo);
				break;
			case "hold":
				Tecla(p[1], Numero(p[2]));
				break;
			case "click":
				// click takes coordinates only with exactly two values and a numeric first one.
				// click 400 240 clicks a point, while click Main Camera or click 12 looks up the
				// rest of the line after the first space as a name.
				if (p.Length == 3 && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
					Click(x, Numero(p[2]));
				else
					ClickNombre(linea.Substring(linea.IndexOf(' ') + 1).Trim());
				break;
			case "swipe":
				// A swipe takes three frames: a touch begins at the first point, then moves to the
				// second point and ends there.
				Toque(Numero(p[1]), Numero(p[2]), TouchPhase.Began);
				Toque(Numero(p[3]), Numero(p[4]), TouchPhase.Moved);
				Toque(Numero(p[3]), Numero(p[4]), TouchPhase.Ended);
				break;
			case "wait":
				Esperar(Numero(p[1]));
				break;
			case "show":
				Mostrar();
				break;
			default:
				salida.WriteLine("unknown command: " + linea);
				break;
			}
		} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
			salida.WriteLine("bad command: " + linea);
		}
	}

	public void Esperar(float aSegundos){
		// Rounds to whole frames with Math.Round, so ties go to the even count (1.5 steps gives
		// 2); a negative time runs none.
		int cuadros = Mathf.RoundToInt(aSegundos / Motor.PasoFijo);
		for (int i = 0; i < cuadros && !Terminada(); i++)
			Cuadro();
	}

	private void Cuadro(){
		Motor.Cuadro();
		if (Terminada())
			salida.WriteLine("quit");
	}

	private static float Numero(string aTexto){
		// Invariant culture, so 0.5 reads the same whatever the machine's locale.
		return float.Parse(aTexto, CultureInfo.InvariantCulture);
	}

	private void Tecla(string aTecla, float aSegundos){
		// Key names ignore case, so space and Space both give KeyCode.Space; an unknown name
		// throws ArgumentException, which Ejecutar catches.
		KeyCode tecla = (KeyCode)Enum.Parse(typeof(KeyCode), aTecla, true);
		Motor.TeclasAbajo.Add(tecla);
		Motor.TeclasMantenidas.Add(tecla);
		// The key stays held for at least one step, so key and any hold shorter than a step behave
		// alike.
		Esperar(Mathf.Max(aSegundos, Motor.PasoFijo));
		Motor.TeclasMantenidas.Remove(tecla);
	}

	private void Click(float aX, float aY){
		Motor.PosicionMouse = new Vector3(aX, aY, 0f);
		Motor.ClickMouse = true;
		Cuadro();
	}

	private void Toque(float aX, float aY, TouchPhase aFase){
		Motor.Toques.Add(new Touch { position = new Vector2(aX, aY), phase = aFase });
		Cuadro();
	}

	/// <summary>A GUI button by its caption in the last frame, else a scene object under the camera.</summary>
	private void ClickNombre(string aNombre){
		foreach (GUI.Dibujo d in GUI.UltimoCuadro){
			if (d.tipo == "button" && d.texto == aNombre){
				// GUI rects count y from the top and the mouse counts it from the bottom. A button
				// at y 20 and 40 high on a 480-high screen is clicked at mouse y 480 - 40 = 440.
				// The first button drawn with this caption wins.
				Click(d.rect.x + d.rect.width / 2f, Screen.height - (d.rect.y + d.rect.height / 2f));
				return;
			}
		}
		GameObject objeto = GameObject.Find(aNombre);
		if (objeto == null){
			salida.WriteLine("nothing named " + aNombre);
			return;
		}
		// With the camera pivot at the origin, an object at world (3, 0, 2) maps to screen (490,
		// 300): 30 pixels a unit from the centre (400, 240), x to the right and z upward.
		Vector3 punto = Camera.main.WorldToScreenPoint(objeto.transform.position);
		Click(punto.x, punto.y);
	}

	private void Mostrar(){
		scJuego juego = scJuego.getInstancia();
		Transform cubo = juego.getCuboController().getCubo();
		// The level root is the last active Escenario clone, and the cube's cell is printed
		// relative to it.
		Transform escenario = Ultimo("Escenario(Clone)");
		salida.WriteLine("state " + juego.getEstadoJuego() + ", level " + juego.getRama() + "-" + juego.getNivel() + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
		if (cubo != null && escenario != null)
			salida.WriteLine("cube " + Celda(cubo.position - escenario.position) + (juego.getCuboController().IsActivo() ? " active" : " inactive") + (cubo.gameObject.activeSelf ? "" : ", hidden"));
		else
			salida.WriteLine("cube none");
		// The Main Camera's parent is the pivot Escena builds, so this prints where the camera rig
		// stands.
		salida.WriteLine("camera " + Camera.main.transform.parent.position);
		AudioSource musica = juego.GetComponents<AudioSource>()[0];
		salida.WriteLine("music " + (musica.clip != null ? musica.clip.name : "none") + (musica.isPlaying ? " playing" : " stopped"));
		foreach (GUI.Dibujo d in GUI.UltimoCuadro){
			string rect = "(" + d.rect.x.ToString("0") + ", " + d.rect.y.ToString("0") + ", " + d.rect.width.ToString("0") + ", " + d.rect.height.ToString("0") + ")";
			if (d.tipo == "texture")
				salida.WriteLine("texture " + d.texto + " " + rect + (d.color.a < 1f ? " alpha " + d.color.a.ToString("0.00", CultureInfo.InvariantCulture) : ""));
			else
				salida.WriteLine(d.tipo + " \"" + d.texto.Replace("\n", "\\n").Replace("\r", "") + "\" " + rect);
		}
		Transform opciones = GameObject.Find("MenuOpciones").transform;
		List<string> botones = new List<string>();
		foreach (string b in new string[] { "MusicButton", "SoundButton", "ParticlesButton" })
			botones.Add(b + " " + opciones.Find(b).GetComponent<Renderer>().sharedMaterial.name);
		salida.WriteLine("options " + string.Join(", ", botones));
		// An open levels menu is listed in world coordinates; otherwise the level's children are
		// listed relative to its root.
		Transform menu = Ultimo("MenuNiveles(Clone)");
		if (menu != null)
			Objetos(menu, new Vector3(0f, 0f, 0f));
		else if (escenario != null)
			Objetos(escenario, escenario.position);
	}

	/// <summary>
	/// Keeps the last active match in Motor.Raices order, so with several active clones the last
	/// one listed wins.
	/// </summary>
	private static Transform Ultimo(string aNombre){
		Transform encontrado = null;
		foreach (GameObject go in Motor.Raices())
			if (go.name == aNombre && go.activeInHierarchy)
				encontrado = go.transform;
		return encontrado;
	}

	/// <summary>
	/// Up to two decimals with no trailing zeros: 1.5 prints as 1.5 and 2.0 as 2.
	/// </summary>
	private static string Celda(Vector3 v){
		return "(" + v.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.##", CultureInfo.InvariantCulture) + ", " + v.z.ToString("0.##", CultureInfo.InvariantCulture) + ")";
	}

	/// <summary>Active children of the level or the levels menu, with what a person sees of each.</summary>
	private void Objetos(Transform aRaiz, Vector3 aBase){
		for (int i = 0; i < aRaiz.childCount; i++){
			Transform t = aRaiz.GetChild(i);
			if (!t.gameObject.activeSelf || t.name == "TilePiso1")
				continue;
			string linea = t.name + " " + Celda(t.position - aBase);
			scPuerta puerta = t.GetComponent<scPuerta>();
			scPinches pinches = t.GetComponent<scPinches>();
			scFlecha flecha = t.GetComponent<scFlecha>();
			if (puerta != null) linea += puerta.Abierta() ? " open" : " closed";
			if (pinches != null) linea += pinches.IsActivo() ? " on" : " off";
			if (flecha != null) linea += " " + flecha.GetDireccion();
			if (t.name == "Laser") linea += t.Find("Modelo/LaserBeam").gameObject.activeSelf ? " on" : " off";
			if (t.name == "ArmaLaser") linea += " facing " + t.Find("Modelo/LaserArma").rotation.eulerAngles.y.ToString("0");
			// A visible Candado prints locked, and a visible CuboModelo adds last-played.
			if (t.name.StartsWith("MenuNiveles")) linea += (t.Find("Candado").gameObject.activeSelf ? " locked" : " open") + (t.Find("CuboModelo").gameObject.activeSelf ? " last-played" : "");
			salida.WriteLine("  " + linea);
		}
	}
}
