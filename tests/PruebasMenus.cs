/*
 * Starts sessions at the title screen and in the levels menu and checks the console output of the
 * show command, the saved files, the game state and the camera. The first test runs two sessions
 * on one folder: the first creates the encoded Config and Progress files, then an encoded config
 * is written by hand and the second session must read it and quit on Escape. The other tests check
 * the menu's nodes, links and camera limits, and that a click loads only an unlocked level.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The title screen, the levels menu and loading a level from it.</summary>
public class PruebasMenus {

	[Fact]
	public void LaPantallaDeTituloArrancaCreaLosArchivosYEscapeSale(){
		string carpeta = Sesion.CarpetaNueva();
		using (Sesion s = new Sesion(carpeta: carpeta)){
			string salida = s.Correr("wait 2\nshow");
			Assert.Contains("Play Games: signed in", salida);
			Assert.Contains("state TITULO", salida);
			Assert.Contains("music Musica0 playing", salida);
			Assert.DoesNotContain("texNegro", salida);
			// Both save files are written at start, and their raw text begins with "v01." ahead of
			// the encoded content.
			Assert.StartsWith("v01.", File.ReadAllText(Path.Combine(s.Carpeta, "Config.txt")));
			Assert.StartsWith("v01.", File.ReadAllText(Path.Combine(s.Carpeta, "Progress.txt")));
			Assert.Contains("LAST=001", s.Progreso);
		}
		// The file holds music off, which the next session must load without logging any error.
		File.WriteAllText(Path.Combine(carpeta, "Config.txt"), scEncriptar.Encrypt("-NM-"));
		using (Sesion s = new Sesion(carpeta: carpeta)){
			string salida = s.Correr("wait 1\nkey Escape\nwait 1");
			Assert.False(s.Juego.getConfigManager().Music);
			Assert.DoesNotContain("ERROR", salida);
			Assert.Contains("quit", salida);
			Assert.True(s.Partida.Terminada());
		}
		Directory.Delete(carpeta, true);
	}

	[Fact]
	public void ElMenuDeNivelesMuestraCadaNivelYLaCamaraQuedaEnLosLimites(){
		using (Sesion s = new Sesion()){
			string salida = s.Correr("wait 1\nclick PlayButton\nwait 2\nshow");
			Assert.Contains("state MENUNIVELES", salida);
			// Show lists each node with its position and state; with a fresh save only 0-1 is open
			// and marked last-played.
			Assert.Contains("MenuNiveles0-1 (2, 0, -498) open last-played", salida);
			foreach (string nodo in new[] { "0-2", "0-3", "0-4", "1-1", "1-2", "1-3" })
				Assert.Contains("MenuNiveles" + nodo + " ", salida.Replace("locked", "locked "));
			// Exactly six of the seven nodes are reported locked.
			Assert.Equal(6, salida.Split("locked").Length - 1);
			// Three halos for each link: 0-1..0-4, 1-1..1-3, and 0-4 to 1-1.
			Assert.Equal(18, salida.Split("Halo(Clone)").Length - 1);
			Assert.Contains("Halo(Clone) (7, 0, -497)", salida);
			Sesion.Igual(new Vector3(2, 0, -498), s.Juego.getCamara().transform.position);
			s.Correr("hold D 3");
			// Worked example: three seconds of D move the camera only 6 units on each axis while
			// one second of A moves it 5, so D stopped at the bound x = 8.
			Sesion.Igual(new Vector3(8, 0, -492), s.Juego.getCamara().transform.position);
			s.Correr("hold A 1");
			Sesion.Igual(new Vector3(3, 0, -497), s.Juego.getCamara().transform.position);
		}
	}

	[Fact]
	public void UnClicEnUnNodoAbiertoCargaElNivelYEnUnoCerradoNada(){
		using (Sesion s = new Sesion()){
			// A click on the locked node 0-2 leaves the game in the levels menu.
			s.Correr("wait 1\nclick PlayButton\nwait 2\nclick MenuNiveles0-2\nwait 2");
			Assert.Equal(scJuego.EstadoJuego.MENUNIVELES, s.Juego.getEstadoJuego());
			s.Correr("click MenuNiveles0-1\nwait 2");
			Assert.Equal(scJuego.EstadoJuego.JUEGO, s.Juego.getEstadoJuego());
			Assert.Equal(1, s.Juego.getNivel());
			Sesion.Igual(Vector3.zero, s.Cubo);
			Assert.True(s.Juego.getCuboController().IsActivo());
			Sesion.Igual(new Vector3(22.5f, 0, 22), s.Juego.getCamara().transform.position);
		}
		// "0:2" unlocks level 2 of branch 0, so the same click now loads level 2.
		using (Sesion s = new Sesion("0:2|LAST=001|")){
			string salida = s.Correr("wait 1\nclick PlayButton\nwait 2\nshow");
			Assert.Contains("MenuNiveles0-2 (4, 0, -498) open", salida);
			s.Correr("click MenuNiveles0-2\nwait 2");
			Assert.Equal(2, s.Juego.getNivel());
			Assert.Equal(scJuego.EstadoJuego.JUEGO, s.Juego.getEstadoJuego());
		}
	}
}
