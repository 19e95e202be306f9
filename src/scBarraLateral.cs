/*
 * Draws a slider bar at the right edge of the screen that sets the camera height. A tap on the bar
 * places the camera at the matching height between 0 and mapHeight, and a marker shows the current
 * height. Two seconds after the last tap, the camera goes back to automatic height.
 */
using UnityEngine;

public class scBarraLateral : MonoBehaviour 
{
	public Texture BotonBarraLateral;
	public Texture BarraLateral;
	public GUIStyle estiloBarra;
	public Texture VistaAutomatica;
	public Texture VistaManual;
	private bool visible = false;
	/// <summary>
	/// The camera Y that the top of the bar stands for, set through SetData.
	/// </summary>
	private float mapHeight;
	private float anchoBarra;
	private float topBarra;
	private float altoBarra;
	private float leftBarra;
	private float anchoBoton;
	private float leftBoton;
	private float topBoton;
	private scCamara cam;
	private float lastTouch;

	public void SetVisible(bool aVisible)
	{
		this.visible = aVisible;
	}

	public void SetData(float aMapHeight)
	{
		this.mapHeight = aMapHeight;
	}

	private void GetCamara()
	{
		if (this.cam == null)
		{
			// Needs an scJuego on the same GameObject.
			this.cam = this.GetComponent<scJuego>().getCamara();
		}
	}

	void Update()
	{
		// lastTouch starts at 0, so automatic height is set every frame from two seconds after
		// start until the first tap.
		if (this.lastTouch + 2 < Time.time)
		{
			GetCamara();
			if (this.cam != null)
				this.cam.SetPosicionYAutomatica(true);
		}
	}

	void OnGUI()
	{
		if (this.visible)
		{
			GetCamara();
			if (this.cam != null)
			{
				// Sizes follow screen height: at 800 pixels the bar is 100 wide, starts 200 from
				// the top and is 500 tall, so its bottom sits 100 above the screen bottom.
				this.anchoBarra = Screen.height / 8f;
				this.topBarra = this.anchoBarra * 2;
				this.altoBarra = Screen.height - this.anchoBarra * 3;
				this.leftBarra = Screen.width - this.anchoBarra;
				this.anchoBoton = Screen.height / 8f;
				this.leftBoton = this.leftBarra;
				Rect rectbarra = new Rect(this.leftBarra, this.topBarra, this.anchoBarra, this.altoBarra);
				if (GUI.Button (rectbarra, string.Empty, this.estiloBarra))
				{
					this.cam.SetPosicionYAutomatica(false);
					float tap = -1f;
					if (Input.mousePresent)
					{
						tap = Input.mousePosition.y;
					}
					else if (Input.touchCount > 0)
					{
						tap = Input.GetTouch(0).position.y;
					}
					if (tap >= 0f)
					{
						float heightReal = tap - this.anchoBarra;
						// Maps the tap over the bar height linearly onto 0 to mapHeight. Input y
						// counts from the bottom, where the bar begins one bar width up.
						this.cam.SetPosition(new Vector3(this.cam.transform.position.x, heightReal / this.altoBarra * this.mapHeight, this.cam.transform.position.z));
						this.lastTouch = Time.time;
					}
				}
				float proporcion = this.cam.GetPositionY() / this.mapHeight;
				// GUI y counts from the top, so the bar is flipped. At 800 pixels with the camera
				// halfway up, the marker top is 200 + 500 - 250 - 50 = 400, which centres it on
				// the bar's middle.
				this.topBoton = this.topBarra + this.altoBarra - this.altoBarra * proporcion - this.anchoBoton / 2;
				Rect rectboton = new Rect(this.leftBoton, this.topBoton, this.anchoBoton, this.anchoBoton);
				GUI.DrawTexture(rectboton, this.BotonBarraLateral);
			}
		}
	}
}
