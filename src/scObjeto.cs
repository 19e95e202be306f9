/*
 * Holds a map object's type string and raw data text, and dispatches type-specific behaviour to
 * sibling components. SetData triggers the press or tile setup, and ToggleEnabled forwards a
 * toggle to the laser, arrow, laser gun, spikes, door or totem. EsPisable decides whether the cube
 * can stand here, checking the tile above through the game map.
 */
using UnityEngine;

public class scObjeto : MonoBehaviour
{
	/// <summary>
	/// Every switch and comparison here matches this string exactly; unknown types fall through
	/// with no action.
	/// </summary>
	public string tipo;
	private scJuego juego;
	private string data = string.Empty;
	private int ramaPiso;
	
	public void SetJuego(scJuego aJuego)
	{
		juego = aJuego;
	}
	
	public scJuego GetJuego()
	{
		return juego;
	}
	
	/// <summary>
	/// Data must be stored before Inicializar runs, because Inicializar reads it back through
	/// GetData.
	/// </summary>
	public void SetData(string aData)
	{
		data = aData;
		
		switch(tipo)
		{
			case "Prensa":	GetComponent<scPrensa>().Inicializar(); break;
			case "Baldosa": GetComponent<scBaldosa>().Inicializar(); break;
		}
	}
	
	public string GetData()
	{
		return data;
	}

	public bool EstaEnPosicion(int ax, int ay, int az)
	{
		// Integer coordinates are compared exactly with float positions, so an object that is not
		// on a whole-unit position never matches.
		if(ax == transform.position.x)
			if(az == transform.position.z)
				if(ay == transform.position.y)
					return true;
		return false;
	}
	
	public bool EsPisable()
	{
		// Floor-like tiles count only when the cell directly above is empty according to getTile;
		// spikes count until they have fired.
		if(tipo.Equals("Piso") | tipo.Equals("Stop") | tipo.Equals("Prensa") | tipo.Equals("Puerta") | tipo.Equals("Baldosa"))
		{
			scObjeto obj = scJuego.getInstancia().getMapa().getTile((int)transform.position.x, (int)transform.position.y + 1, (int)transform.position.z);
			
			if(obj != null)
				return false;
			else
				return true;	
		}
		else if(tipo.Equals("Pinches"))
		{
			if(GetComponent<scPinches>().IsEjecutado())
				return false;
			else
				return true;
		}
			
		return false;
	}

	public void ToggleEnabled(string aFlag)
	{
		switch(tipo)
		{
			case "Laser":
				GameObject laserBeam = transform.FindChild("Modelo").FindChild("LaserBeam").gameObject;
				bool visible = laserBeam.activeSelf;
				laserBeam.SetActive(!visible);
				// The collider follows the new beam visibility, so a hidden beam has no collider.
				transform.GetComponent<BoxCollider>().enabled = !visible;
				break;
			case "Flecha":
				transform.GetComponent<scFlecha>().Girar();
				break;
			case "ArmaLaser":
				transform.GetComponent<scArmaLaser>().Girar();
				break;
			case "Pinches":
				transform.GetComponent<scPinches>().ToggleActivo();
				break;
			case "Puerta":
				transform.GetComponent<scPuerta>().ToggleActivo();
				break;
			case "Totem":
				transform.GetComponent<scTotem>().Girar(aFlag);
				break;
				
		}
	}
	
	public void SetRamaPiso(string aRamaPiso)
	{
		try
		{
			// Empty text leaves the branch and colour unchanged; any exception, such as text that
			// int.Parse rejects, resets the branch to 0 and logs.
			if(aRamaPiso != string.Empty)
			{
				ramaPiso = int.Parse(aRamaPiso);
				
				transform.FindChild("Cube").GetComponent<Renderer>().material.color = scColorManager.getColorRama(ramaPiso);
			}
		}
		catch
		{
			ramaPiso = 0;
			Debug.Log("ScObjeto. ERROR estableciendo Rama (" + aRamaPiso + ")" + transform.position);
		}
	}
	
	public int GetRamaPiso()
	{
		return ramaPiso;
	}
}
