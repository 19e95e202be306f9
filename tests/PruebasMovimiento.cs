/*
 * Plays levels through keys and swipes and checks the cube's cell relative to the level base, the
 * progress file, the effects sound and the level that gets loaded next. Beyond plain slides it
 * covers arrows that turn the cube or hold it, a portal that moves it, branch floors refused for
 * want of a key, and the ad shown after leaving 1-2.
 */
using UnityEngine;
using Xunit;

/// <summary>Moving the cube, reaching a goal; and the movement rules they rest on.</summary>
public class PruebasMovimiento {

	/// <summary>
	/// Returns the name of the clip playing on the second audio source, the effects one, or an
	/// empty string when that source is silent or has no clip.
	/// </summary>
	private static string Sonido(Sesion s){
		AudioSource efectos = s.Juego.GetComponents<AudioSource>()[1];
		return efectos.isPlaying && efectos.clip != null ? efectos.clip.name : "";
	}

	[Fact]
	public void ElCuboSeDeslizaHastaUnMuroUnBordeOUnStopConTeclasOToques(){
		using (Sesion s = new Sesion()){
			s.Entrar(0, 1);
			// D given during the slide up is taken when the cube stops.
			s.Correr("key W\nwait 0.1\nkey D\nwait 1");
			// The slide up ends at z 3 and the queued D then takes the cube right to x 2, where
			// hitting the wall plays ChoqueCubo.
			Sesion.Igual(new Vector3(2, 0, 3), s.Cubo);
			Assert.Equal("ChoqueCubo", Sonido(s));
			s.Correr("key S\nwait 1");
			Sesion.Igual(new Vector3(2, 0, 1), s.Cubo);
			// Swipes that drift a little still go the way they mostly point.
			s.Correr("swipe 300 200 500 230\nwait 1");
			Sesion.Igual(new Vector3(4, 0, 1), s.Cubo);
			// This swipe goes mostly upward and reaches the goal, which saves "0:2|".
			s.Correr("swipe 300 100 270 300\nwait 0.2");
			Assert.Contains("0:2|", s.Progreso);
		}
	}

	[Fact]
	public void LaMetaDesbloqueaGuardaYLlevaAlSiguienteNivel(){
		using (Sesion s = new Sesion()){
			s.Entrar(0, 1);
			// Five slides reach the goal in 0-1: progress is saved and the cube is disabled at
			// once, and after 5 s level 2 is loaded with no ad shown.
			string salida = s.Correr("key W\nwait 1\nkey D\nwait 1\nkey S\nwait 1\nkey D\nwait 1\nkey W\nwait 0.5");
			Assert.Contains("0:2|", s.Progreso);
			Assert.False(s.Juego.getCuboController().IsActivo());
			salida += s.Correr("wait 5");
			Assert.Equal(scJuego.EstadoJuego.JUEGO, s.Juego.getEstadoJuego());
			Assert.Equal(2, s.Juego.getNivel());
			Sesion.Igual(Vector3.zero, s.Cubo);
			Assert.True(s.Juego.getCuboController().IsActivo());
			Sesion.Igual(new Vector3(42.5f, 0, 21.5f), s.Juego.getCamara().transform.position);
			Assert.Equal("Musica0", s.Juego.GetComponents<AudioSource>()[0].clip.name);
			Assert.DoesNotContain("Advertisement", salida);
		}
		// Finishing 1-2 shows an ad and loads level 3 with the branch's Musica1 track.
		using (Sesion s = new Sesion("L_AZ|0:4|1:2|LAST=102|")){
			s.Entrar(1, 2);
			string salida = s.Correr("key W\nwait 1\nkey W\nwait 1\nkey W\nwait 1\nkey D\nwait 7");
			Assert.Contains("Advertisement: an ad was shown", salida);
			Assert.Equal(3, s.Juego.getNivel());
			Assert.Equal(scJuego.EstadoJuego.JUEGO, s.Juego.getEstadoJuego());
			Assert.Equal("Musica1", s.Juego.GetComponents<AudioSource>()[0].clip.name);
		}
	}

	[Fact]
	public void LaFlechaGiraElDeslizamientoYElPortalLoDejaEnSuDestino(){
		using (Sesion s = new Sesion("0:2|LAST=002|")){
			s.Entrar(0, 2);
			Assert.NotEqual(scCuboController.Direccion.NULL, s.Tile(4, 0, 2).GetComponent<scFlecha>().GetDireccion());
			s.Correr("key D\nwait 0.14");
			// At 0.14 s the cube is already past the arrow at x 1 and moving along z; by 0.34 s
			// the portal has put it at (4, 0, 0), which completes the level.
			Sesion.Igual(new Vector3(1, 0, 0.4f), s.Cubo);
			s.Correr("wait 0.2");
			Sesion.Igual(new Vector3(4, 0, 0), s.Cubo);
			Assert.True(s.Tile(1, 0, 2).transform.Find("ParticulasBurst").GetComponent<ParticleSystem>().isPlaying);
			Assert.Contains("0:3|", s.Progreso);
		}
	}

	[Fact]
	public void ElCuboSoloSaleDeUnaFlechaHaciaDondeApunta(){
		using (Sesion s = new Sesion("0:2|LAST=002|")){
			s.Entrar(0, 2);
			scObjeto flecha = s.Tile(1, 0, 0);
			// Two toggles leave the arrow pointing DOWN; a cube resting on it refuses W, D and A,
			// and after a third toggle A takes it back to the origin.
			flecha.ToggleEnabled("");
			flecha.ToggleEnabled("");
			Assert.Equal(scCuboController.Direccion.DOWN, flecha.GetComponent<scFlecha>().GetDireccion());
			s.Correr("key D\nwait 1");
			Sesion.Igual(new Vector3(1, 0, 0), s.Cubo);
			s.Correr("key W\nwait 0.5\nkey D\nwait 0.5\nkey A\nwait 0.5");
			Sesion.Igual(new Vector3(1, 0, 0), s.Cubo);
			flecha.ToggleEnabled("");
			s.Correr("wait 1\nkey A\nwait 1");
			Sesion.Igual(new Vector3(0, 0, 0), s.Cubo);
		}
	}

	[Fact]
	public void UnPisoDeRamaSinSuLlaveRechazaElMovimientoYHaceParpadearLaLlave(){
		using (Sesion s = new Sesion("0:3|LAST=003|")){
			s.Entrar(0, 3);
			// D aims for the branch floor without its key: the cube stays at (0, 0, 2) and the
			// unknown-key icon blinks, seen and hidden more than 5 times each over 40 frames of
			// 0.02 s, then shows steadily.
			s.Correr("key W\nwait 1\nkey D");
			int vistos = 0, ocultos = 0;
			for (int i = 0; i < 40; i++){
				s.Correr("wait 0.02");
				if (GUI.UltimoCuadro.Exists(d => d.texto == "texLlaveAzulIncognita")) vistos++; else ocultos++;
			}
			Sesion.Igual(new Vector3(0, 0, 2), s.Cubo);
			Assert.True(vistos > 5 && ocultos > 5);
			s.Correr("wait 1");
			Assert.Contains(GUI.UltimoCuadro, d => d.texto == "texLlaveAzulIncognita");
		}
	}
}
