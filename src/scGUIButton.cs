/*
 * Draws an on-screen button with OnGUI and detects presses from the first touch, or from the mouse
 * when there is no touch. SetData gives the rectangle in GUI coordinates and the callback.
 * SetActivo enables input handling and SetVisible enables drawing, each independently. The hold
 * texture shows while the pointer is over the rectangle, and a click invokes the callback once.
 */
using UnityEngine;

public class scGUIButton : MonoBehaviour
{
	public delegate void EventoBotonClick();

	private bool activo = false;
	private bool visible;
	
	private float left;
	private float top;
	private float width;
	private float height;
	
	public Texture buttonTexture;
	public Texture buttonTextureHold;
	
	private bool holdingButton = false;
	private bool coincideTouchInicio = false;

	private EventoBotonClick botonClick;
	
	public void SetData(float aLeft, float aTop, float aWidth, float aHeight, EventoBotonClick aBotonClick)
	{
		left = aLeft;
		top = aTop;
		width = aWidth;
		height = aHeight;
		botonClick = aBotonClick;
	}
	
	public void SetActivo(bool aActivo)
	{
		activo = aActivo;
	}
	
	public void SetVisible(bool aVisible)
	{
		visible = aVisible;
	}
	
	void Update()
	{
		if (activo)
		{
			bool vHayEvento = false;
			bool vBotonClickeado = false;
			
			float vX = 0;
			float vY = 0;
			
			if (Input.touchCount > 0)
			{
				Touch vCurrentTouch = Input.touches[0];
	
				vHayEvento = true;
				vX = vCurrentTouch.position.x;
				// Screen y grows upward but GUI rects grow downward, so y is flipped before
				// comparing with top and height.
				vY = Screen.height - vCurrentTouch.position.y;
				
				switch (vCurrentTouch.phase)
				{
					// A touch counts as a click only if it both begins and ends inside the
					// rectangle; coincideTouchInicio remembers the start.
					case TouchPhase.Began:
						if (CoincidePosicionPuntero(vX, vY))
						{
							coincideTouchInicio = true;
						} 
						else
						{
							coincideTouchInicio = false;
						}
						break;
						
					case TouchPhase.Ended:
						if (coincideTouchInicio && CoincidePosicionPuntero(vX, vY))
						{
							vBotonClickeado = true;
						} 
						else
						{
							coincideTouchInicio = false;
							// A lifted touch that is no click leaves the button released.
							vHayEvento = false;
							holdingButton = false;
						}
						break;
				}
			}
			else if (Input.mousePresent)
			{
				vHayEvento = true;
				vX = Input.mousePosition.x;
				vY = Screen.height - Input.mousePosition.y;
				
				// The mouse fires on the frame button 0 goes down, unlike touch, which fires on
				// release. Hover alone still sets the hold texture.
				if (Input.GetMouseButtonDown(0))
				{
					vBotonClickeado = true;
				}
			}
			
			if (vHayEvento)
			{
				if (CoincidePosicionPuntero(vX, vY))
				{
					holdingButton = true;
				
					// Chequear si se hizo click
					if (vBotonClickeado)
					{
						if (botonClick != null)
						{
							botonClick();
						}
						vBotonClickeado = false;
						// Clearing the hold after the callback shows the normal texture again.
						holdingButton = false;
					}
				}
				else
				{
					holdingButton = false;
				}
			}
		}
	}
	
	private bool CoincidePosicionPuntero(float aX, float aY)
	{
		// Bounds are inclusive on all four edges.
		if (aX >= left && aX <= left + width &&
			aY >= top && aY <= top + height)
		{
			return true;
		}
		
		return false;
	}
	
	void OnGUI()
	{
		if (visible)
		{
			if (!holdingButton)
			{
				GUI.DrawTexture(new Rect(left, top, width, height), buttonTexture);
			}
			else
			{
				GUI.DrawTexture(new Rect(left, top, width, height), buttonTextureHold);
			}
		}
	}
}
