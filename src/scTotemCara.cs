using UnityEngine;

/// <summary>
/// One of the four faces of a totem piece: what it shows and in which colour.
/// </summary>
public class scTotemCara : MonoBehaviour {

	public enum TipoCara {
		VACIA,
		NUMERO1, NUMERO2, NUMERO3, NUMERO4, NUMERO5, NUMERO6,
		SIMBOLO1, SIMBOLO2, SIMBOLO3, SIMBOLO4, SIMBOLO5, SIMBOLO6
	}

	public TipoCara Tipo = TipoCara.VACIA;
	public Color ColorCara = Color.white;
}
