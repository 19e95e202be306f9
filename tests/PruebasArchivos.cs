using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The encoding of the progress and config files, and the level files' reading rules.</summary>
public class PruebasArchivos {

	[Fact]
	public void UnTextoVuelveIgualDeEncriptarYDesencriptar(){
		string texto = "L_AZ|0:4|1:2|LAST=102|TIME=65|";
		string cifrado = scEncriptar.Encrypt(texto);
		Assert.StartsWith("v01.", cifrado);
		Assert.DoesNotContain("L_AZ", cifrado);
		Assert.Equal(texto, scEncriptar.Decrypt(cifrado));
	}

	[Fact]
	public void UnaVersionDesconocidaODatosDanadosQuedanIguales(){
		Assert.Equal("v02.100.200", scEncriptar.Decrypt("v02.100.200"));
		Assert.Equal("v01.163.x.154", scEncriptar.Decrypt("v01.163.x.154"));
	}

	[Fact]
	public void ElNivelSeLeeConCrlfComentariosDefYFilasDesiguales(){
		string carpeta = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Niveles");
		string archivo = Path.Combine(carpeta, "Nivel901.txt");
		File.WriteAllText(archivo, "## a comment\r\nX=30\r\nZ=50\r\n#DEFUNO:1,0,2-3,0,2\r\n0,1=.|S\r\n0,0=C|.|G:902\r\n1,1=\r\n1,0=|.\r\n");
		try {
			scMapaDef.CargarNivel(9, 1);
			Assert.Equal(2, scMapaDef.getAlto());
			Assert.Equal(3, scMapaDef.getAncho());
			Assert.Equal(2, scMapaDef.getLargo());
			Assert.Equal(30, scMapaDef.getPosicionX());
			Assert.Equal(50, scMapaDef.getPosicionZ());
			Assert.Equal("1,0,2-3,0,2", scMapaDef.getDefinicion("DEFUNO"));
			// The last row of a floor is Z = 0; cells split into code and data.
			Assert.Equal(new[] { "G", "902" }, scMapaDef.getTileDef(0, 2, 0));
			Assert.Equal(new[] { "S" }, scMapaDef.getTileDef(0, 1, 1));
			// Outside a ragged row, or outside the floors, the code is empty.
			Assert.Equal(new[] { "" }, scMapaDef.getTileDef(0, 2, 1));
			Assert.Equal(new[] { "" }, scMapaDef.getTileDef(2, 0, 0));
			Assert.Equal(new[] { "." }, scMapaDef.getTileDef(1, 1, 0));
			Assert.True(scMapaDef.ExisteNivel(9, 1));
			Assert.False(scMapaDef.ExisteNivel(9, 2));
		} finally {
			File.Delete(archivo);
		}
	}
}
