/*
 * Drives whole game sessions through scripted command lines (wait, key, click, swipe) and then
 * checks the game state, the last drawn GUI frame, the decoded save files, the camera and the
 * audio sources. The tests cover restarting, pausing and leaving a level; toggling options and
 * having them remembered by a later session in the same folder; Play Games reports with and
 * without an account; and the side bar that holds the camera height. Each test wraps its Sesion in
 * a using block, so the console and the environment variables are restored even when an assertion
 * fails.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>In-level controls, options, achievements and the side bar.</summary>
public class PruebasControles {

	/// <summary>
	/// Returns the shared material name of the named object's renderer, so the object must be
	/// present in the current scene when this is called.
	/// </summary>
	private static string Material(string boton){
		return GameObject.Find(boton).GetComponent<Renderer>().sharedMaterial.name;
	}

	[Fact]
	public void EnUnNivelSeReiniciaSePausaYSeVuelveALosMenus(){
		using (Sesion s = new Sesion()){
			s.Entrar(0, 1);
			// The swipe ends on the restart button's point (26, 454), yet the last frame must not
			// draw that button in its held texture.
			s.Correr("swipe 200 300 26 454");
			Assert.DoesNotContain(GUI.UltimoCuadro, d => d.texto == "buttonTextureHold");
			// After one slide up, a click at (26, 454) puts the cube back at the origin, still
			// active, and a timer label ending in " s" is drawn near the bottom of the frame.
			s.Correr("key W\nwait 1\nclick 26 454\nwait 0.2");
			Sesion.Igual(Vector3.zero, s.Cubo);
			Assert.True(s.Juego.getCuboController().IsActivo());
			Assert.Contains(GUI.UltimoCuadro, d => d.tipo == "label" && d.texto.EndsWith(" s") && d.rect.y > 400);
			s.Correr("click 80 454\nwait 0.1");
			Assert.Equal(scJuego.EstadoJuego.PAUSA, s.Juego.getEstadoJuego());
			Assert.NotNull(GameObject.Find("PantallaNegra"));
			float tiempo = Time.time;
			s.Correr("wait 1");
			Assert.Equal(tiempo, Time.time);
			s.Correr("click Back to Game\nwait 0.1");
			Assert.Equal(scJuego.EstadoJuego.JUEGO, s.Juego.getEstadoJuego());
			Assert.Null(GameObject.Find("PantallaNegra"));
			s.Correr("key Escape\nwait 0.1");
			Assert.Equal(scJuego.EstadoJuego.PAUSA, s.Juego.getEstadoJuego());
			s.Correr("click Levels Menu\nwait 2");
			Assert.Equal(scJuego.EstadoJuego.MENUNIVELES, s.Juego.getEstadoJuego());
			// Re-enters 0-1, pauses again and chooses Main Menu, which must bring back the title
			// state, the Musica0 track on the first source and the camera at (0, 0, 200).
			s.Correr("click MenuNiveles0-1\nwait 2\nclick 80 454\nwait 0.1\nclick Main Menu\nwait 1");
			Assert.Equal(scJuego.EstadoJuego.TITULO, s.Juego.getEstadoJuego());
			Assert.Equal("Musica0", s.Juego.GetComponents<AudioSource>()[0].clip.name);
			Sesion.Igual(new Vector3(0, 0, 200), s.Juego.getCamara().transform.position);
			s.Correr("click PlayButton\nwait 2\nclick MenuNiveles0-1\nwait 2\nclick 80 454\nwait 0.1\nclick Exit Game");
			Assert.True(s.Partida.Terminada());
		}
	}

	[Fact]
	public void LasOpcionesSeGuardanSeVenYSeRecuerdan(){
		// The folder is given to both sessions, so neither Dispose deletes it; it is removed by
		// hand at the end.
		string carpeta = Sesion.CarpetaNueva();
		using (Sesion s = new Sesion("L_AZ|0:2|LAST=002|", carpeta)){
			s.Correr("wait 1\nclick OpcionesButton\nwait 5");
			Sesion.Igual(new Vector3(60, 0, 200), s.Juego.getCamara().transform.position);
			// Turning all three options off must stop the music, grey each button and write
			// "-NM--NS--NP-" into Config.txt.
			s.Correr("click MusicButton\nwait 0.1\nclick SoundButton\nwait 0.1\nclick ParticlesButton\nwait 0.1");
			Assert.False(s.Juego.GetComponents<AudioSource>()[0].isPlaying);
			Assert.Equal("mtBotonInactivo", Material("MusicButton"));
			Assert.Equal("mtBotonInactivo", Material("SoundButton"));
			Assert.Equal("mtBotonInactivo", Material("ParticlesButton"));
			Assert.Equal("-NM--NS--NP-", s.Config);
			string progreso = s.Progreso;
			// While the credits label is up, a press on the reset button leaves the progress file
			// unchanged; only after Return closes the credits does the next press reset it.
			s.Correr("click Credits\nwait 0.1");
			Assert.Contains(GUI.UltimoCuadro, d => d.tipo == "label" && d.texto.StartsWith("Developers:"));
			s.Correr("click ResetProgressButton\nwait 0.1");
			Assert.Equal(progreso, s.Progreso);
			Assert.Contains("OpenURL: http://www.composer.example/", s.Correr("click http://www.composer.example/\nclick Return\nwait 0.1"));
			Assert.DoesNotContain(GUI.UltimoCuadro, d => d.tipo == "label");
			s.Correr("click ResetProgressButton\nwait 0.1");
			// A reset leaves branch 0 at level 1, every other branch at 0, the last level 0-1 and
			// no time played.
			Assert.Equal("0:1|1:0|2:0|3:0|4:0|5:0|6:0|LAST=001|TIME=0|", s.Progreso);
			s.Correr("click ReturnButton\nwait 5");
			Sesion.Igual(new Vector3(0, 0, 200), s.Juego.getCamara().transform.position);
			// The second audio source is the one for effects, and with sound off the return press
			// must not have loaded BotonMenu1 into it.
			Assert.NotEqual("BotonMenu1", s.Juego.GetComponents<AudioSource>()[1].clip.name);
			s.Correr("click PlayButton\nwait 2");
			Assert.Equal(scJuego.EstadoJuego.MENUNIVELES, s.Juego.getEstadoJuego());
		}
		// A new session in the same folder reads the saved options, so the music stays off and the
		// goal's particles are inactive.
		using (Sesion s = new Sesion(carpeta: carpeta)){
			s.Correr("wait 1");
			Assert.Equal("mtBotonInactivo", Material("MusicButton"));
			Assert.False(s.Juego.GetComponents<AudioSource>()[0].isPlaying);
			s.Entrar(0, 1);
			Assert.False(s.Escenario.Find("Goal").Find("Particulas").gameObject.activeSelf);
		}
		Directory.Delete(carpeta, true);
	}

	[Fact]
	public void LogrosYTablaMuestranLoQueGuardaPlayGamesOReintentanLaSesion(){
		using (Sesion s = new Sesion("L_AZ|LAST=001|")){
			Assert.Contains("Play Games: achievement unlocked ACHIEVEMENT_ID_LLAVE_AZUL", s.Correr("wait 1"));
			string salida = s.Correr("click AchievementsButton\nclick LeaderBoardButton");
			Assert.Contains("Play Games: achievements (1): ACHIEVEMENT_ID_LLAVE_AZUL", salida);
			Assert.Contains("Play Games: leaderboards (0)", salida);
		}
		// With sinCuenta set there is no signed-in account, so no unlock is reported and each of
		// the two button presses logs exactly one "sign-in failed".
		using (Sesion s = new Sesion("L_AZ|LAST=001|", sinCuenta: true)){
			Assert.DoesNotContain("achievement unlocked", s.Correr("wait 1"));
			string salida = s.Correr("click AchievementsButton\nclick LeaderBoardButton");
			Assert.DoesNotContain("Play Games: achievements", salida);
			Assert.DoesNotContain("Play Games: leaderboards", salida);
			Assert.Equal(2, salida.Split("sign-in failed").Length - 1);
		}
	}

	[Fact]
	public void LaBarraLateralFijaLaAlturaDeLaCamaraPorDosSegundos(){
		// The save unlocks branch 1 up to level 3 and marks 1-1 as the last level.
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=101|")){
			s.Entrar(1, 1);
			// Level 1-1 draws no side bar; level 1-2 draws it at x 740, y 120, 300 px tall.
			Assert.DoesNotContain(GUI.UltimoCuadro, d => d.tipo == "button");
			s.Correr("click 80 454\nwait 0.1\nclick Levels Menu\nwait 2\nclick MenuNiveles1-2\nwait 2");
			Assert.Contains(GUI.UltimoCuadro, d => d.tipo == "button" && d.rect.x == 740 && d.rect.y == 120 && d.rect.height == 300);
			// The bar runs from 60 to 360 px up the screen over the 7 floors.
			s.Correr("click 770 90\nwait 0.1");
			// Worked example: a click 90 px up is 30 px above the bar's bottom at 60, a tenth of
			// its 300 px, which over 7 floors gives a camera height of 0.7.
			Assert.Equal(0.7f, s.Juego.getCamara().transform.position.y, 2);
			// The handle's centre (rect.y + 30) sits at 480 - 90 = 390 from the top, the same
			// point as the click.
			Assert.Contains(GUI.UltimoCuadro, d => d.texto == "BotonBarraLateral" && Mathf.Abs(d.rect.y + 30 - (480 - 90)) < 1);
			s.Correr("wait 1.5");
			Assert.Equal(0.7f, s.Juego.getCamara().transform.position.y, 2);
			// The height is still held 1.5 s after the click and back at 0 by 2.5 s.
			s.Correr("wait 1");
			Assert.Equal(0f, s.Juego.getCamara().transform.position.y, 2);
		}
	}
}
