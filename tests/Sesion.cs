using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game from the start, as Program runs it, in a save folder of its own. The game's
/// log and the example's output are both caught in Salida.
/// </summary>
public sealed class Sesion : IDisposable {

	public readonly string Carpeta;
	public readonly StringWriter Salida = new StringWriter();
	public readonly Partida Partida;
	private readonly TextWriter consola;
	private readonly bool propia;

	/// <summary>A fresh save folder, or the one given (kept afterwards); progress, when given, is saved encoded first.</summary>
	public Sesion(string progreso = null, string carpeta = null, bool sinCuenta = false){
		propia = carpeta == null;
		Carpeta = carpeta ?? CarpetaNueva();
		Directory.CreateDirectory(Carpeta);
		if (progreso != null)
			File.WriteAllText(Path.Combine(Carpeta, "Progress.txt"), scEncriptar.Encrypt(progreso));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Carpeta);
		Environment.SetEnvironmentVariable("PLAYGAMES_SIN_CUENTA", sinCuenta ? "1" : null);
		consola = Console.Out;
		Console.SetOut(Salida);
		UnityEngine.Random.InitState(7);
		Partida = new Partida(Salida);
	}

	public static string CarpetaNueva(){
		return Path.Combine(Path.GetTempPath(), "pruebas-juego", Guid.NewGuid().ToString("N"));
	}

	/// <summary>Runs the commands (one a line) and gives what they printed.</summary>
	public string Correr(string comandos){
		int inicio = Salida.GetStringBuilder().Length;
		foreach (string linea in comandos.Split('\n'))
			Partida.Ejecutar(linea);
		return Salida.ToString().Substring(inicio);
	}

	/// <summary>From the title, through the levels menu, into level rama-nivel (unlocked in the save).</summary>
	public void Entrar(int rama, int nivel){
		Correr("wait 1\nclick PlayButton\nwait 2\nclick MenuNiveles" + rama + "-" + nivel + "\nwait 2");
		Assert.Equal(scJuego.EstadoJuego.JUEGO, Juego.getEstadoJuego());
	}

	public scJuego Juego { get { return scJuego.getInstancia(); } }

	public Transform Escenario { get { return GameObject.Find("Escenario(Clone)").transform; } }

	/// <summary>The cube's cell relative to the level's base, where the level's root stands.</summary>
	public Vector3 Cubo {
		get { return Juego.getCuboController().getCubo().position - Escenario.position; }
	}

	/// <summary>The object of the current level at the cell relative to its base.</summary>
	public scObjeto Tile(int x, int y, int z){
		Vector3 b = Escenario.position;
		return Juego.getMapa().getTile(x + (int)b.x, y, z + (int)b.z);
	}

	public string Progreso { get { return scEncriptar.Decrypt(File.ReadAllText(Path.Combine(Carpeta, "Progress.txt"))); } }
	public string Config { get { return scEncriptar.Decrypt(File.ReadAllText(Path.Combine(Carpeta, "Config.txt"))); } }

	public static void Igual(Vector3 esperado, Vector3 real){
		Assert.True((esperado - real).magnitude < 0.01f, "expected " + esperado + ", got " + real);
	}

	public void Dispose(){
		Console.SetOut(consola);
		Environment.SetEnvironmentVariable("PLAYGAMES_SIN_CUENTA", null);
		if (propia)
			Directory.Delete(Carpeta, true);
	}
}
