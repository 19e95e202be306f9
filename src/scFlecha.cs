/*
 * Shows an arrow panel pointing one of four ways and animates each change. After CambiarDireccion
 * the panel fades to black over half a second, takes the new rotation, then fades back over the
 * next half second. Girar advances the direction in the order UP, RIGHT, DOWN, LEFT and plays a
 * sound. SetDireccionInicial changes the direction with no fade.
 */
using UnityEngine;

public class scFlecha : MonoBehaviour
{
	private Transform panel;
	private Color colorBase;
	private scCuboController.Direccion direccion = scCuboController.Direccion.NULL;
	
	/// <summary>
	/// Time of the last CambiarDireccion. Starting at -10 makes Update treat the panel as settled
	/// from the first frame.
	/// </summary>
	private float cambioDireccionDateTime = -10;
	
	private void Awake()
	{
		panel = transform.FindChild("Panel");
		// Copies the starting colour so every fade scales from it rather than from an
		// already-dimmed colour.
		colorBase = new Color(panel.GetComponent<Renderer>().material.color.r, panel.GetComponent<Renderer>().material.color.g, panel.GetComponent<Renderer>().material.color.b, panel.GetComponent<Renderer>().material.color.a);
	}
	
	private void Update()
	{
		// From one second after a change, the rotation and base colour are reapplied every frame.
		if (cambioDireccionDateTime <= Time.time - 1)
		{
			setRotacion(direccion);
			panel.GetComponent<Renderer>().material.color = colorBase;
		}
		else
		{
			if (Time.time - cambioDireccionDateTime < 0.5f)
			{
				// The factor falls from 1 to 0 over the first half second; 0.25 s after the change
				// gives 0.5. Emission is set to match so the glow fades too.
				float valorActual = 1 - (Time.time - cambioDireccionDateTime) * 2;
				panel.GetComponent<Renderer>().material.color = new Color(colorBase.r * valorActual, colorBase.g *  valorActual, colorBase.b *  valorActual, colorBase.a *  valorActual);
				panel.GetComponent<Renderer>().material.SetColor("_EmissionColor", panel.GetComponent<Renderer>().material.color);
			}
			else
			{
				setRotacion(direccion);

				// From 0.5 s to 1 s the factor rises from 0 to 1; 0.75 s gives 0.5.
				float valorActual = (Time.time - cambioDireccionDateTime - 0.5f) * 2;
				panel.GetComponent<Renderer>().material.color = new Color(colorBase.r * valorActual, colorBase.g *  valorActual, colorBase.b *  valorActual, colorBase.a *  valorActual);
				panel.GetComponent<Renderer>().material.SetColor("_EmissionColor", panel.GetComponent<Renderer>().material.color);
			}
		}
	}
	
	public scCuboController.Direccion GetDireccion()
	{
		return direccion;
	}
	
	public void SetDireccionInicial(scCuboController.Direccion aDireccion)
	{
		direccion = aDireccion;
	}
	
	public void CambiarDireccion(scCuboController.Direccion aNuevaDireccion)
	{
		cambioDireccionDateTime = Time.time;
		direccion = aNuevaDireccion;
	}
	
	private void setRotacion(scCuboController.Direccion aDireccion)
	{
		// Resetting first makes the rotation absolute rather than cumulative across frames. DOWN
		// and NULL keep identity, UP turns 180° about Y, RIGHT -90° and LEFT 90°.
		panel.rotation = Quaternion.identity;
		
		switch (aDireccion)
		{
			case scCuboController.Direccion.UP:
				panel.Rotate(new Vector3(0, 180, 0));
				break;
			case scCuboController.Direccion.RIGHT:
				panel.Rotate(new Vector3(0, -90, 0));
				break;
			case scCuboController.Direccion.DOWN:
				panel.Rotate(new Vector3(0, 0, 0));
				break;
			case scCuboController.Direccion.LEFT:
				panel.Rotate(new Vector3(0, 90, 0));
				break;
		}
	}
	
	public void Girar()
	{
		// A NULL direction changes nothing, but the sound still plays.
		switch (direccion)
		{
			case scCuboController.Direccion.UP:
				CambiarDireccion(scCuboController.Direccion.RIGHT);
				break;
			case scCuboController.Direccion.RIGHT:
				CambiarDireccion(scCuboController.Direccion.DOWN);
				break;
			case scCuboController.Direccion.DOWN:
				CambiarDireccion(scCuboController.Direccion.LEFT);
				break;
			case scCuboController.Direccion.LEFT:
				CambiarDireccion(scCuboController.Direccion.UP);
				break;
		}
		
		scJuego.getInstancia().getSoundManager().PlayFlecha();
	}
}
