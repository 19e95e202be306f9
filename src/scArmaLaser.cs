/*
 * Controls a laser weapon that points in one of four directions and turns to the next one
 * clockwise when Girar is called. While standing still it fires a ray along its facing that
 * destroys the cube. Girar only records a target direction; FixedUpdate turns the model toward it
 * at 60 degrees per second and fires only when no turn is under way. Once the cube has been hit,
 * turning stops for good, and the beam line stays visible until 0.1 seconds after the last hit.
 */
using UnityEngine;

public class scArmaLaser : MonoBehaviour 
{
	public Material balizaOn;
	public Material balizaOff;
	public Material balizaOff2;

	private Transform cubo;
	private scJuego juego;
	private Transform arma;
	private Transform laserBeam;
	private Renderer balizaRenderer;
	private LineRenderer lineRenderer;
	private float lastCheckCubo;
	private scCuboController.Direccion direccion = scCuboController.Direccion.DOWN;
	private scCuboController.Direccion direccionNueva = scCuboController.Direccion.DOWN;
	private bool rotando = false;
	/// <summary>
	/// Holds -1 until the cube is first hit; after that RotarModelo no longer turns the weapon.
	/// </summary>
	private float timeCuboDestruido = -1.0f;

	void Awake()
	{
		this.juego = scJuego.getInstancia ();
		this.arma = this.transform.FindChild ("Modelo").transform.FindChild ("LaserArma");
		this.laserBeam = this.arma.FindChild ("LaserBeam");
		this.balizaRenderer = this.arma.FindChild ("Baliza").GetComponent<Renderer> ();
		this.lineRenderer = this.laserBeam.GetComponent<LineRenderer> ();
		// Zero vertices keeps the beam hidden until a hit.
		this.lineRenderer.SetVertexCount (0);
	}

	public void SetDireccionInicial(scCuboController.Direccion aDireccion)
	{
		this.direccion = aDireccion;
		// Setting both directions leaves RotarModelo with no turn to make, so the weapon goes
		// straight to its angle.
		this.direccionNueva = aDireccion;
		float angulo = this.getAnguloDireccion (this.direccion);
		setAnguloGiro (angulo);
	}

	public void CambiarDireccion(scCuboController.Direccion aNuevaDireccion)
	{
		this.direccionNueva = aNuevaDireccion;
	}

	public void Girar()
	{
		if (!this.rotando)
		{
			juego.getSoundManager().PlayArmaLaser();
		}
		// The next direction comes from the settled direction, not the pending one, so several
		// calls during one turn still aim at the same quarter turn.
		switch(this.direccion)
		{
		case scCuboController.Direccion.UP:
			this.CambiarDireccion(scCuboController.Direccion.RIGHT);
			break;
		case scCuboController.Direccion.RIGHT:
			this.CambiarDireccion(scCuboController.Direccion.DOWN);
			break;
		case scCuboController.Direccion.DOWN:
			this.CambiarDireccion(scCuboController.Direccion.LEFT);
			break;
		case scCuboController.Direccion.LEFT:
			this.CambiarDireccion(scCuboController.Direccion.UP);
			break;
		}
	}

	void Update()
	{
		if (this.rotando)
		{
			// While turning, the beacon alternates between the two off materials every 0.1
			// seconds; when still, it shows the on material for 0.1 of every 0.4 seconds.
			float count = Mathf.Floor(Time.time * 10.0f) % 2.0f;
			if (count == 0.0f)
			{
				this.balizaRenderer.material = this.balizaOff;
			}
			else
			{
				this.balizaRenderer.material = this.balizaOff2;
			}
		}
		else
		{
			float count = Mathf.Floor(Time.time * 10.0f) % 4.0f;
			if (count == 0.0f)
			{
				this.balizaRenderer.material = this.balizaOn;
			}
			else
			{
				this.balizaRenderer.material = this.balizaOff2;
			}
		}
	}

	void FixedUpdate()
	{
		RotarModelo ();
		
		if (!this.rotando)
		{
			Vector3 target = Vector3.back;
			switch (this.direccion)
			{
			case scCuboController.Direccion.UP: target = Vector3.forward; break;
			case scCuboController.Direccion.RIGHT: target = Vector3.right; break;
			case scCuboController.Direccion.DOWN: target = Vector3.back; break;
			case scCuboController.Direccion.LEFT: target = Vector3.left; break;
			}
			
			RaycastHit hit = new RaycastHit();
			// Hits only the Cubo layer, up to 30 units away; each step with a hit destroys the
			// cube again and restamps the time.
			if (Physics.Raycast(this.laserBeam.position, target, out hit, 30.0f, LayerMask.GetMask("Cubo")))
			{
				juego.getCuboController().DestruirCubo();
				timeCuboDestruido = Time.time;
				this.lineRenderer.SetVertexCount(2);
				this.lineRenderer.SetPosition(0, this.laserBeam.position);
				this.lineRenderer.SetPosition(1, hit.point);
			}

			// Hides the beam once 0.1 seconds pass without a fresh hit.
			if (timeCuboDestruido > -1.0f && Time.time - timeCuboDestruido > 0.1f)
			{
				this.lineRenderer.SetVertexCount(0);
			}
		}
	}

	private void RotarModelo()
	{
		if (timeCuboDestruido == -1.0f && this.direccion != this.direccionNueva)
		{
			rotando = true;
			float target = this.getAnguloDireccion (this.direccionNueva);
			float increment = 60.0f;
			// Adds 60 degrees per second to the current Y angle, which Unity reports in the range
			// 0 to 360.
			float actual = this.arma.rotation.eulerAngles.y + increment * Time.deltaTime;
			// A target of 0 can't be met by the <= test, so the angle is allowed to pass 360. Once
			// the reported angle wraps to a small value, such as 0.7 plus the step, it is at most
			// 90 and snaps to 0.
			if (target == 0)
			{
				if (actual <= 90)
				{
					actual = 0;
					this.direccion = this.direccionNueva;
				}
			}
			else if (target <= actual)
			{
				// Reaching or passing a nonzero target snaps to it; for example, turning RIGHT to
				// DOWN climbs from 90 to 180 in 1.5 seconds.
				actual = target;
				this.direccion = this.direccionNueva;
			}
			this.setAnguloGiro (actual);

			if (this.direccion == this.direccionNueva)
			{
				this.rotando = false;
			}
			
		}
	}

	private void setAnguloGiro(float aAngulo)
	{
		// Rotates about the local forward axis by 360 minus the current Y angle, then by aAngulo,
		// so aAngulo replaces the current angle rather than adding to it.
		this.arma.Rotate (Vector3.forward, 360 - this.arma.rotation.eulerAngles.y);
		this.arma.Rotate (Vector3.forward, aAngulo);
	}

	private float getAnguloDireccion(scCuboController.Direccion aDireccion)
	{
		// UP is 0, RIGHT 90, DOWN 180 and LEFT 270, running clockwise to match the order used by
		// Girar.
		int angulo = 0;
		switch(aDireccion)
		{
		case scCuboController.Direccion.UP:
			angulo = 0;
			break;
		case scCuboController.Direccion.RIGHT:
			angulo = 90;
			break;
		case scCuboController.Direccion.DOWN:
			angulo = 180;
			break;
		case scCuboController.Direccion.LEFT:
			angulo = 270;
			break;
		}
		return angulo;
	}
}
