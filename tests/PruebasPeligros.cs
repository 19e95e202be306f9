using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The hazards destroy the cube and the level restarts; and the hazards' own rules.</summary>
public class PruebasPeligros {

	private static void Reinicia(Sesion s, string camino, System.Action alMorir = null){
		s.Correr(camino);
		for (int i = 0; i < 300 && s.Juego.getCuboController().IsActivo(); i++)
			s.Correr("wait 0.02");
		Assert.False(s.Juego.getCuboController().IsActivo());
		Assert.False(s.Juego.getCuboController().getCubo().Find("Cubix").gameObject.activeSelf);
		if (alMorir != null)
			alMorir();
		s.Correr("wait 2.9");
		Assert.False(s.Juego.getCuboController().IsActivo());
		s.Correr("wait 0.2");
		Assert.Equal(scJuego.EstadoJuego.JUEGO, s.Juego.getEstadoJuego());
		Assert.True(s.Juego.getCuboController().IsActivo());
		Sesion.Igual(Vector3.zero, s.Cubo);
	}

	[Fact]
	public void CadaPeligroDestruyeElCuboYElNivelSeReiniciaTresSegundosDespues(){
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=101|")){
			s.Entrar(1, 1);
			Reinicia(s, "key W");                     // laser
			Reinicia(s, "key D\nwait 1\nkey D", () => Assert.True(s.Tile(2, 0, 0).GetComponent<scPinches>().IsEjecutado()));
		}
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=102|")){
			s.Entrar(1, 2);
			Reinicia(s, "key W\nwait 1\nkey D", () => Sesion.Igual(new Vector3(4, 0, 1), s.Cubo));   // press
			Reinicia(s, "key W\nwait 1\nkey W\nwait 1\nkey D", () => Assert.Contains(s.Escenario.GetComponentsInChildren<scLuz>(), l => !l.transform.Find("Modelo").gameObject.activeSelf));   // moving light
			Reinicia(s, "key W\nwait 1\nkey W\nwait 1\nkey W\nwait 1\nkey W", () => Assert.True(s.Cubo.z > 3.5f && s.Cubo.z < 4f));   // turret
		}
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=103|")){
			s.Entrar(1, 3);
			Reinicia(s, "key W\nwait 1\nkey W\nwait 1\nkey W\nwait 1\nkey W", () => Assert.True(s.Escenario.GetComponentsInChildren<scCucaracha>().Length < 2));   // roach
		}
		}

	[Fact]
	public void LaTorretaGiraUnCuartoLeeSuGiroYDejaDeGirarAlDisparar(){
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=102|")){
			s.Entrar(1, 2);
			scObjeto torreta = s.Tile(4, 0, 4);
			Transform arma = torreta.transform.Find("Modelo/LaserArma");
			Assert.Equal(270f, arma.rotation.eulerAngles.y, 1);
			torreta.ToggleEnabled("");
			s.Correr("wait 0.5");
			Assert.InRange(arma.rotation.eulerAngles.y, 280f, 359f);
			s.Correr("wait 1.5");
			Assert.Equal(0f, arma.rotation.eulerAngles.y, 1);
			torreta.ToggleEnabled("");
			s.Correr("wait 2");
			Assert.Equal(90f, arma.rotation.eulerAngles.y, 1);
			// Facing right it fires down its row no more; back to facing left, it fires once the
			// cube comes into its row, and then it does not turn again.
			torreta.ToggleEnabled("");
			torreta.ToggleEnabled("");
			s.Correr("wait 4");
			torreta.ToggleEnabled("");
			torreta.ToggleEnabled("");
			s.Correr("wait 4");
			Assert.Equal(270f, arma.rotation.eulerAngles.y, 1);
			s.Correr("key W\nwait 1\nkey W\nwait 1\nkey W\nwait 1\nkey W\nwait 0.5");
			Assert.False(s.Juego.getCuboController().IsActivo());
			torreta.ToggleEnabled("");
			s.Correr("wait 2");
			Assert.Equal(270f, arma.rotation.eulerAngles.y, 1);
		}
	}

	[Fact]
	public void LaPrensaGolpeaSegunSuInicioEIntervaloYSuCajaSoloVaAlMoverse(){
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=102|")){
			s.Correr("wait 1\nclick PlayButton\nwait 2\nclick MenuNiveles1-2");
			BoxCollider caja = null;
			List<float> golpes = new List<float>();
			List<float> duraciones = new List<float>();
			float carga = -1f, encendida = 0f;
			bool antes = false;
			for (int i = 0; i < 500; i++){
				s.Correr("wait 0.02");
				if (caja == null && GameObject.Find("Prensa") != null){
					caja = GameObject.Find("Prensa").GetComponent<BoxCollider>();
					carga = Time.time;
				}
				if (caja == null)
					continue;
				if (caja.enabled && !antes)
					golpes.Add(Time.time - carga);
				if (caja.enabled)
					encendida += 0.02f;
				else if (antes)
					duraciones.Add(encendida);
				if (!caja.enabled)
					encendida = 0f;
				antes = caja.enabled;
			}
			// Data "1;2": the first strike 1 + 2 s after loading, then one every 2 s, the box on
			// only while the press goes down and up again (2 units each way at 10 a second).
			Assert.True(golpes.Count >= 3);
			Assert.Equal(3f, golpes[0], 1);
			Assert.Equal(2f, golpes[1] - golpes[0], 1);
			Assert.Equal(2f, golpes[2] - golpes[1], 1);
			Assert.All(duraciones, d => Assert.InRange(d, 0.35f, 0.45f));
			// Empty data: start 0 and the interval floored at 0.5 s, so it strikes far more often.
			caja.GetComponent<scObjeto>().SetData("");
			int nuevos = 0;
			for (int i = 0; i < 100; i++){
				antes = caja.enabled;
				s.Correr("wait 0.02");
				if (caja.enabled && !antes) nuevos++;
			}
			Assert.True(nuevos >= 3);
		}
	}

	[Fact]
	public void DosCucarachasQueSeEncuentranSeDanLaVuelta(){
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=103|")){
			s.Entrar(1, 3);
			scCucaracha[] cucarachas = s.Escenario.GetComponentsInChildren<scCucaracha>();
			Assert.Equal(2, cucarachas.Length);
			float minimo = float.MaxValue, maximo = 0f;
			for (int i = 0; i < 1000; i++){
				s.Correr("wait 0.02");
				float distancia = cucarachas[1].transform.position.x - cucarachas[0].transform.position.x;
				Assert.True(distancia > 0f, "the roaches passed through each other");
				minimo = Mathf.Min(minimo, distancia);
				maximo = Mathf.Max(maximo, distancia);
			}
			// They meet (boxes overlapping) and part again, without ever leaving their row.
			Assert.True(minimo < 1f);
			Assert.True(maximo > 2f);
			Assert.Equal(2, s.Escenario.GetComponentsInChildren<scCucaracha>().Length);
		}
	}
}
