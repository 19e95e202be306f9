using System;

/// <summary>
/// The start: builds the scene and runs the commands read from standard input until the input
/// ends or the game quits.
/// </summary>
public static class Program {

	public static void Main(string[] args){
		Partida partida = new Partida(Console.Out);
		string linea;
		while (!partida.Terminada() && (linea = Console.ReadLine()) != null)
			partida.Ejecutar(linea);
	}
}
