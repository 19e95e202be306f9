/*
 * Checks how the progress file is written, read back and shown: picking up a key, keeping progress
 * and play time between sessions that share a folder, parsing a file with bad entries, and the
 * ending reached with all keys. Some tests run a level through key commands; others seed
 * Progress.txt and query scProgressManager directly. The ending test follows the game from the
 * ring to the final screen and the reset back to the title.
 */
using UnityEngine;
using Xunit;

/// <summary>Keys, the progress file and the ending; and the file's parsing rules.</summary>
public class PruebasProgreso {

	[Fact]
	public void UnaLlaveSeGuardaSeReportaSeEnciendeYAbreSuRama(){
		// The key sits one slide right in 0-3: taking it reports the achievement, prefixes the
		// file with "L_AZ|" and switches the icon to texLlaveAzul.
		using (Sesion s = new Sesion("0:3|LAST=003|")){
			s.Entrar(0, 3);
			Assert.Contains(GUI.UltimoCuadro, d => d.texto == "texLlaveAzulIncognita");
			string salida = s.Correr("key D\nwait 1");
			Assert.Contains("Play Games: achievement unlocked ACHIEVEMENT_ID_LLAVE_AZUL", salida);
			Assert.StartsWith("L_AZ|", s.Progreso);
			Assert.Contains(GUI.UltimoCuadro, d => d.texto == "texLlaveAzul");
			// The path then leads into branch 1 with its Musica1 track, and when 0-3 is loaded
			// again the key is gone while the goal remains.
			s.Correr("key A\nwait 1\nkey W\nwait 1\nkey D\nwait 6");
			Assert.Equal(1, s.Juego.getRama());
			Assert.Equal("Musica1", s.Juego.GetComponents<AudioSource>()[0].clip.name);
			s.Correr("click 80 454\nwait 0.1\nclick Levels Menu\nwait 2\nclick MenuNiveles0-3\nwait 2");
			Assert.Equal(3, s.Juego.getNivel());
			Assert.Null(s.Escenario.Find("LlaveAzul"));
			Assert.NotNull(s.Escenario.Find("Goal"));
		}
	}

	[Fact]
	public void ElProgresoSeConservaEntreEjecuciones(){
		string carpeta = Sesion.CarpetaNueva();
		int segundos;
		using (Sesion s = new Sesion(carpeta: carpeta)){
			s.Entrar(0, 1);
			s.Correr("key W\nwait 1\nkey D\nwait 1\nkey S\nwait 1\nkey D\nwait 1\nkey W\nwait 6");
			// The time is saved with each level loaded, each key, each unlock and every 10 s played.
			string progreso = s.Progreso;
			// Reads the integer after "TIME=" up to the trailing bar; it must be at least 5 and no
			// greater than the live counter.
			segundos = int.Parse(progreso.Substring(progreso.IndexOf("TIME=") + 5).TrimEnd('|'));
			Assert.InRange(segundos, 5, s.Juego.getProgressManager().getProgreso());
		}
		// A new session on the same folder must show 0-2 unlocked, 0-3 locked, 0-2 as the last
		// level and the same saved seconds.
		using (Sesion s = new Sesion(carpeta: carpeta)){
			scProgressManager progreso = s.Juego.getProgressManager();
			Assert.True(progreso.IsLevelUnlocked(0, 2));
			Assert.False(progreso.IsLevelUnlocked(0, 3));
			Assert.Equal(2, progreso.getUltimoNivelCargado());
			Assert.Equal(segundos, progreso.getProgreso());
			Assert.Contains("MenuNiveles0-2 (4, 0, -498) open last-played", s.Correr("wait 1\nclick PlayButton\nwait 2\nshow"));
		}
		System.IO.Directory.Delete(carpeta, true);
		using (Sesion s = new Sesion("0:1|LAST=001|TIME=65|")){
			s.Entrar(0, 1);
			// 65 s is drawn as a label starting "01 m 0".
			Assert.Contains(GUI.UltimoCuadro, d => d.tipo == "label" && d.texto.StartsWith("01 m 0"));
		}
	}

	[Fact]
	public void ElArchivoDeProgresoLeeLlavesNivelesUltimoYTiempoYSaltaLoMalo(){
		// "zz" and "3:x" are logged and skipped; the L_RO key enables branch 2 only, and LAST=102
		// reads as branch 1, level 2.
		using (Sesion s = new Sesion("L_RO|0:3|1:2|zz|3:x|LAST=102|TIME=3725|")){
			scProgressManager progreso = s.Juego.getProgressManager();
			Assert.True(progreso.EsRamaHabilitada(2));
			Assert.False(progreso.EsRamaHabilitada(1));
			Assert.Equal(1, progreso.GetCantidadLlaves());
			Assert.True(progreso.IsLevelUnlocked(0, 3));
			Assert.False(progreso.IsLevelUnlocked(0, 4));
			Assert.True(progreso.IsLevelUnlocked(1, 2));
			Assert.False(progreso.IsLevelUnlocked(3, 1));
			Assert.Equal(1, progreso.getUltimaRamaCargada());
			Assert.Equal(2, progreso.getUltimoNivelCargado());
			Assert.Equal(3725, progreso.getProgreso());
			// Worked example: 3725 s is 3600 + 120 + 5, shown as "1 h 02 m 05 s".
			Assert.Equal("1 h 02 m 05 s", progreso.getProgresoTexto());
			string salida = s.Salida.ToString();
			Assert.Contains("Error parseando nivel de archivo de progreso: zz", salida);
			Assert.Contains("Error parseando nivel de archivo de progreso: 3:x", salida);
			// Rewriting the file keeps the last level and the time.
			Assert.Contains("LAST=102|TIME=3725|", s.Progreso);
		}
	}

	[Fact]
	public void ConLasSeisLlavesElAnilloTerminaElJuegoYVuelveAlTitulo(){
		// Without the keys the ring in 0-4 leaves the game in play; with this second save it ends
		// the game with six keys counted.
		using (Sesion s = new Sesion("0:4|LAST=004|")){
			s.Entrar(0, 4);
			s.Correr("key D\nwait 3");
			Assert.Equal(scJuego.EstadoJuego.JUEGO, s.Juego.getEstadoJuego());
		}
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=004|")){
			s.Entrar(0, 4);
			s.Correr("key D\nwait 1");
			Assert.Equal(scJuego.EstadoJuego.GAMEOVER, s.Juego.getEstadoJuego());
			Assert.Equal(6, s.Juego.getProgressManager().GetCantidadLlaves());
			Transform anillo = s.Escenario.Find("Anillo");
			s.Correr("wait 10");
			Assert.Contains(new[] { 1, 2, 3, 4, 5, 6 }, i => anillo.Find("AnilloTeleport" + i).gameObject.activeSelf);
			s.Correr("wait 5");
			Assert.False(s.Juego.getCuboController().getCubo().gameObject.activeSelf);
			Assert.False(anillo.Find("Modelo/Modelo2/BaseAZ/LlaveAzul").gameObject.activeSelf);
			string salida = "";
			// Polls for at most 1000 frames of 0.02 s, 20 s in all, until the final screen comes
			// up.
			for (int i = 0; i < 1000 && s.Juego.getEstadoJuego() != scJuego.EstadoJuego.PANTALLAFINAL; i++)
				salida += s.Correr("wait 0.02");
			Assert.Equal(scJuego.EstadoJuego.PANTALLAFINAL, s.Juego.getEstadoJuego());
			int segundos = s.Juego.getProgressManager().getProgreso();
			salida += s.Correr("wait 0.1");
			// The score sent is the seconds played times 1000, so 300 s would be sent as 300000.
			Assert.Contains("Play Games: best score on YOUR_LEADERBOARD_ID is now " + segundos * 1000, salida);
			Assert.Contains(GUI.UltimoCuadro, d => d.tipo == "label" && d.texto.StartsWith("Congratulations") && d.texto.EndsWith(s.Juego.getProgressManager().getProgresoTexto()));
			// Main Menu is not drawn at first; once clicked after 4 s, it resets the progress file
			// and the leaderboard still holds the score.
			Assert.DoesNotContain(GUI.UltimoCuadro, d => d.texto == "Main Menu");
			s.Correr("wait 4\nclick Main Menu\nwait 1");
			Assert.Equal(scJuego.EstadoJuego.TITULO, s.Juego.getEstadoJuego());
			Assert.Equal("0:1|1:0|2:0|3:0|4:0|5:0|6:0|LAST=001|TIME=0|", s.Progreso);
			Assert.Contains("leaderboards (1): YOUR_LEADERBOARD_ID " + segundos * 1000, s.Correr("click LeaderBoardButton"));
		}
	}
}
