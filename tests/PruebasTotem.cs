/*
 * Covers the pressure tiles and the totem puzzle in branch 1. The first test walks levels and
 * checks what each tile switches: the door, the laser, the spikes, the button model and the
 * totem's pieces. Resuelve restarts 1-3, rewrites the totem's data, rebuilds it, turns the first
 * piece and reports whether the door at (4, 0, 3) opened; the solving test calls it repeatedly
 * with face sets and keys. The last test turns one piece by hand and checks its faces, rotation
 * and face colour.
 */
using UnityEngine;
using Xunit;

/// <summary>Pressure tiles, doors and the totem; and the totem's own rules.</summary>
public class PruebasTotem {

	[Fact]
	public void LasBaldosasCambianPuertaLaserPinchesYLasPiezasDelTotem(){
		// In 1-1, D then W lands on the tile that opens the door at (4, 0, 1), turns off the laser
		// at (2, 0, 2), makes the spikes at (2, 0, 0) inactive and presses its button down to 0.
		using (Sesion s = new Sesion("L_AZ|0:4|1:1|LAST=101|")){
			s.Entrar(1, 1);
			scPuerta puerta = s.Tile(4, 0, 1).GetComponent<scPuerta>();
			scObjeto laser = s.Tile(2, 0, 2);
			scPinches pinches = s.Tile(2, 0, 0).GetComponent<scPinches>();
			Transform boton = s.Tile(1, 0, 2).transform.Find("Boton");
			Assert.False(puerta.Abierta());
			s.Correr("key D\nwait 1\nkey W\nwait 1");
			Assert.True(puerta.Abierta());
			Assert.Equal(0f, puerta.transform.Find("Modelo").localPosition.y, 2);
			Assert.False(laser.transform.Find("Modelo/LaserBeam").gameObject.activeSelf);
			Assert.False(laser.GetComponent<BoxCollider>().enabled);
			Assert.False(pinches.IsActivo());
			Assert.Equal("matInactivo", pinches.transform.Find("PinchesBase").GetComponent<MeshRenderer>().sharedMaterial.name);
			Assert.Equal(0f, boton.localPosition.y, 2);
			s.Correr("key D\nwait 1\nkey S\nwait 0.5");
			Assert.Contains("1:2|", s.Progreso);
			// Once the cube leaves, the button is back up at 0.1.
			Assert.Equal(0.1f, boton.localPosition.y, 2);
		}
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=103|")){
			s.Entrar(1, 3);
			// The middle lane's tile turns the first piece: after it, the lower lane's tiles leave
			// the totem unsolved.
			s.Correr("key W\nwait 1\nkey W\nwait 1\nkey D\nwait 1\nkey S\nwait 1\nkey A\nwait 2");
			Assert.False(s.Tile(4, 0, 3).GetComponent<scPuerta>().Abierta());
			// After a restart, W then D takes the middle lane; the totem plays its particles and
			// opens the door at (4, 0, 3), which leads to the goal.
			s.Correr("click 26 454\nwait 1\nkey W\nwait 1\nkey D\nwait 1.2");
			scObjeto totem = s.Tile(5, 0, 1);
			Assert.True(totem.transform.Find("Particulas1b").GetComponent<ParticleSystem>().isPlaying);
			Assert.True(s.Tile(4, 0, 3).GetComponent<scPuerta>().Abierta());
			s.Correr("key W\nwait 1\nkey D\nwait 0.5");
			Assert.Contains("0:4|", s.Progreso);
		}
	}

	/// <summary>
	/// The data is "door cell; faces; key". The door must still be closed 0.1 s after the turn, and
	/// the result is read a second later, once the solution has had time to open it.
	/// </summary>
	private static bool Resuelve(Sesion s, string caras, string clave){
		s.Correr("click 26 454\nwait 0.5");
		scObjeto totem = s.Tile(5, 0, 1);
		totem.SetData("4,0,3;" + caras + ";" + clave);
		totem.GetComponent<scTotem>().ConfigurarTotem();
		totem.ToggleEnabled("1");
		s.Correr("wait 0.1");
		Assert.False(s.Tile(4, 0, 3).GetComponent<scPuerta>().Abierta());
		s.Correr("wait 1");
		return s.Tile(4, 0, 3).GetComponent<scPuerta>().Abierta();
	}

	[Fact]
	public void ElTotemSeResuelvePorSimboloPorColorOPorAmbosSegunSuClave(){
		// After the first piece turns once, side 0 shows its fourth face and the others' first.
		string simbolos = "4-W,5-W,6-W,S1-R,S1-G,5-R,6-R,4-R,S1-B,6-B,4-B,5-B";
		// Side 0 shows indexes 3, 4 and 8: simbolos gives S1 in three colours, colores gives G on
		// three symbols, and ambos gives S1-G three times.
		string colores = "4-W,5-W,6-W,S2-G,S1-G,5-R,6-R,4-R,S3-G,6-B,4-B,5-B";
		string ambos = "4-W,5-W,6-W,S1-G,S1-G,5-R,6-R,4-R,S1-G,6-B,4-B,5-B";
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=103|")){
			s.Entrar(1, 3);
			Assert.True(Resuelve(s, simbolos, "CLAVE_SIMBOLO"));
			Assert.False(Resuelve(s, simbolos, "CLAVE_COLOR"));
			Assert.False(Resuelve(s, simbolos, "CLAVE_SIMBOLO_COLOR"));
			Assert.True(Resuelve(s, colores, "CLAVE_COLOR"));
			Assert.False(Resuelve(s, colores, "CLAVE_SIMBOLO"));
			Assert.True(Resuelve(s, ambos, "CLAVE_SIMBOLO_COLOR"));
			// A key the totem does not know leaves it unsolved even with matching faces.
			Assert.False(Resuelve(s, ambos, "OTRA"));
		}
	}

	[Fact]
	public void CadaGiroPasaLasCarasUnLadoYElModeloLasSigue(){
		using (Sesion s = new Sesion("L_AZ|0:4|1:3|LAST=103|")){
			s.Entrar(1, 3);
			scTotemItem pieza = s.Tile(5, 0, 1).transform.Find("TotemItem2").GetComponent<scTotemItem>();
			Assert.Equal(scTotemCara.TipoCara.SIMBOLO2, pieza.GetCaraEnPosicion(0).Tipo);
			Assert.Equal(scTotemCara.TipoCara.SIMBOLO3, pieza.GetCaraEnPosicion(1).Tipo);
			// Girar moves each face one side at once, so side 0 shows SIMBOLO1 and SIMBOLO2 moves
			// to side 1, while the model takes under a second to turn 90°.
			pieza.Girar();
			Assert.True(pieza.EstaGirando());
			Assert.Equal(scTotemCara.TipoCara.SIMBOLO1, pieza.GetCaraEnPosicion(0).Tipo);
			Assert.Equal(scTotemCara.TipoCara.SIMBOLO2, pieza.GetCaraEnPosicion(1).Tipo);
			s.Correr("wait 1");
			Assert.False(pieza.EstaGirando());
			Assert.Equal(90f, pieza.transform.localRotation.eulerAngles.y, 1);
			pieza.Girar();
			// Four turns in all bring the faces and the 0° rotation back; the face intensity then
			// scales the material's white colour by 0.5.
			pieza.Girar();
			pieza.Girar();
			s.Correr("wait 2");
			Assert.Equal(scTotemCara.TipoCara.SIMBOLO2, pieza.GetCaraEnPosicion(0).Tipo);
			Assert.Equal(0f, pieza.transform.localRotation.eulerAngles.y, 1);
			Renderer cara = pieza.transform.Find("Cara1").GetComponent<Renderer>();
			Assert.Equal("matSimbolo2", cara.material.name);
			pieza.SetIntensidadColorCara(0, 0.5f);
			Assert.Equal(Color.white * 0.5f, cara.material.color);
		}
	}
}
