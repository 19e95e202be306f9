/*
 * Makes a scene object act as a button: each frame it casts a ray from the main camera through the
 * pointer and calls the stored delegate when the ray's first hit has this object's name. A touch
 * counts only if it both begins and ends on the button; with a mouse, pressing the left button is
 * enough.
 */
using System;
using UnityEngine;

public class scBotonMenu : MonoBehaviour
{
	public delegate void EventoBotonClick();

	private EventoBotonClick botonClick;
	private bool activo = true;
	private bool coincidetouch = false;

	public void SetActivo(bool aActivo)
	{
		this.activo = aActivo;
	}

	public void SetOnClick(EventoBotonClick aBotonClick)
	{
		// Must be set before the button can be hit, because the delegate is called without a null
		// check.
		this.botonClick = aBotonClick;
	}

	void Update()
	{
		if (this.activo)
		{
			bool hay_puntero = false;
			bool complete_hit = false;
			float pos_x = 0;
			float pos_y = 0;
			// Touch takes priority over the mouse.
			if (Input.touchCount != 0) 
			{
				hay_puntero = true;
				Touch touch = Input.touches[0];
				pos_x = touch.position.x;
				pos_y = touch.position.y;
				if (touch.phase == TouchPhase.Began) 
				{
					if (CoincidePosicionPuntero(pos_x, pos_y))
					{
						coincidetouch = true;
					}
					else
					{
						coincidetouch = false;
					}
				}        
				else if (touch.phase == TouchPhase.Ended) 
				{
					if (coincidetouch && CoincidePosicionPuntero(pos_x, pos_y))
					{
						complete_hit = true;
					}
					else
					{
						coincidetouch = false;
					}
				}  
			}
			else if (Input.mousePresent)
			{
				hay_puntero = true;
				pos_x = Input.mousePosition.x; 
				pos_y = Input.mousePosition.y;
				if (Input.GetMouseButtonDown(0))
				{
					complete_hit = true;
				}
			}

			if (hay_puntero && complete_hit && CoincidePosicionPuntero(pos_x, pos_y))
			{
				botonClick();
				complete_hit = false;
			}
		}
	}

	bool CoincidePosicionPuntero(float aX, float aY)
	{
		Vector2 point = new Vector2(aX, aY);
		Ray ray = Camera.main.ScreenPointToRay(point);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100.0f))
		{
			// Matches by name, so any object sharing this name also counts as a hit; only the
			// first hit within 100 units is checked.
			if (hit.collider.gameObject.name.Equals(this.gameObject.name))
			{
				return true;
			}
		}
		return false;
	}
}
