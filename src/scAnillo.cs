/*
 * Runs the end-of-game sequence of a ring as a state machine stepped in FixedUpdate, and it can
 * start only once progress branches 1 to 6 are all enabled. Activar starts it. Each step calls
 * every phase method in a fixed order, and each method acts only in its own state, so a phase that
 * changes the state lets the next method act in that same step. The cube glides to a final point,
 * the ring speeds up, coloured rings flash, a white ring flashes, the keys and cube vanish and the
 * ring slows to a stop. Four seconds later the camera fades out and the end screen loads.
 */
using UnityEngine;

public class scAnillo : MonoBehaviour 
{
	private enum EstadoAnillo
	{
		INACTIVO = 0,
		POSICIONAR_CUBO = 1,
		ROTAR = 2,
		INICIAR_TELEPORT = 3,
		TELEPORT = 4,
		DETENER_ROTACION = 5,
		FIN = 6
	}

	/// <summary>
	/// Speed gained per second and the top speed, both in degrees turned per physics step, because
	/// Rotar applies the speed without scaling it by step time; from 0 the ring reaches 40 after 8
	/// seconds.
	/// </summary>
	private float aceleracion = 5.0f;
	private float velocidadMaximaRotacion = 40.0f;
	private float velocidadActual;
	private Transform anillo;
	private Transform anilloTeleport1;
	private Transform anilloTeleport2;
	private Transform anilloTeleport3;
	private Transform anilloTeleport4;
	private Transform anilloTeleport5;
	private Transform anilloTeleport6;
	private Transform anilloTeleportBlanco;
	private Transform posicionFinal;
	private Transform posicionFinalSuspendido;
	private Transform LlaveAzul;
	private Transform LlaveRoja;
	private Transform LlaveAmarilla;
	private Transform LlaveVerde;
	private Transform LlaveNaranja;
	private Transform LlaveVioleta;
	private EstadoAnillo estado;
	private Transform Cubo;
	/// <summary>
	/// Runs from 1 up to just below 7, and its integer part picks which of the six coloured rings
	/// is shown.
	/// </summary>
	private float colorTeleportActual = 1.0f;
	/// <summary>
	/// How fast colorTeleportActual climbs per second; it grows itself by 10 per second up to
	/// velocidadCambioMaxima.
	/// </summary>
	private float velocidadCambio = 1.0f;
	private float velocidadCambioMaxima = 50.0f;
	/// <summary>
	/// These three timers hold -1 until their phase begins, then the Time.time at which it began.
	/// </summary>
	private float inicioTeleportBlanco = -1.0f;
	private float pantallaFinDelJuegoTimer = -1.0f;
	private float teleportTimer = -1.0f;
	/// <summary>
	/// Sound pitch, kept between 0.5 and 1.5.
	/// </summary>
	private float pitch = 1.0f;

	void Awake()
	{
		// Child names must match the scene hierarchy; the keys sit under Modelo2 inside the
		// rotating model, so they turn with the ring.
		this.anillo = this.transform.FindChild ("Modelo");
		this.anilloTeleport1 = this.transform.FindChild ("AnilloTeleport1");
		this.anilloTeleport2 = this.transform.FindChild ("AnilloTeleport2");
		this.anilloTeleport3 = this.transform.FindChild ("AnilloTeleport3");
		this.anilloTeleport4 = this.transform.FindChild ("AnilloTeleport4");
		this.anilloTeleport5 = this.transform.FindChild ("AnilloTeleport5");
		this.anilloTeleport6 = this.transform.FindChild ("AnilloTeleport6");
		this.anilloTeleportBlanco = this.transform.FindChild ("AnilloTeleportBlanco");
		Transform llaves = this.anillo.FindChild ("Modelo2");
		this.LlaveAzul = llaves.FindChild ("BaseAZ").FindChild ("LlaveAzul");
		this.LlaveRoja = llaves.FindChild ("BaseRO").FindChild ("LlaveRoja");
		this.LlaveAmarilla = llaves.FindChild ("BaseAM").FindChild ("LlaveAmarilla");
		this.LlaveVerde = llaves.FindChild ("BaseVE").FindChild ("LlaveVerde");
		this.LlaveNaranja = llaves.FindChild ("BaseNA").FindChild ("LlaveNaranja");
		this.LlaveVioleta = llaves.FindChild ("BaseVI").FindChild ("LlaveVioleta");
		this.posicionFinal = this.transform.FindChild ("PosicionFinal");
		this.posicionFinalSuspendido = this.transform.FindChild ("PosicionFinalSuspendido");
		// Shows only the keys whose branches are enabled at wake time; nothing here calls
		// ConfigurarLlavesActivas again.
		ConfigurarLlavesActivas ();
	}

	void FixedUpdate()
	{
		// INACTIVO is both the state before Activar and the state after Fin, so no phase runs
		// then.
		if (this.estado != EstadoAnillo.INACTIVO)
		{
			PlaySonidoRotacion ();
			PosicionarCubo ();
			Rotar ();
			Teleport ();
			TeleportBlanco ();
			Fin ();
		}

		// Fin stamps this timer. Four seconds later it is reset to -1 before the fade starts, so
		// the fade is requested only once.
		if (pantallaFinDelJuegoTimer > -1.0f && pantallaFinDelJuegoTimer + 4.0f < Time.time)
		{
			this.pantallaFinDelJuegoTimer = -1.0f;
			scJuego.getInstancia ().getCamara ().FadeOut (new scCamara.OnCamaraFadeOutEnd (OnFadeOut));
		}
	}

	public void Activar()
	{
		// Does nothing unless all six branches are enabled, leaving the state and the game-over
		// flag as they were.
		if (TieneTodasLasLLaves ())
		{
			this.estado = EstadoAnillo.POSICIONAR_CUBO;
			scJuego.getInstancia ().SetGameOver ();
		}
	}

	private void PosicionarCubo()
	{
		if (this.estado == EstadoAnillo.POSICIONAR_CUBO)
		{
			// The cube is fetched on first use rather than in Awake.
			if (this.Cubo == null)
			{
				this.Cubo = scJuego.getInstancia ().getCuboController ().getCubo ();
			}

			// Each step moves the cube by the remaining gap times the step time, so it closes a
			// fixed fraction of the gap and slows as it nears; with a 0.02 s step it covers 2% of
			// the gap. It stops once it is within 0.1 units.
			if ((this.posicionFinal.position - this.Cubo.position).magnitude > 0.1)
			{
				this.Cubo.position += (this.posicionFinal.position - this.Cubo.position) * Time.deltaTime;
			}
			else
			{
				// Turns the cube half round about Y on arrival, then hands over to Rotar, which
				// acts in this same step.
				this.Cubo.Rotate (new Vector3 (0.0f, 180.0f, 0.0f));
				this.estado = EstadoAnillo.ROTAR;
			}
		}
	}

	private void PlaySonidoRotacion()
	{
		// After positioning ends the sound plays every step, and only its pitch changes.
		if (this.estado != EstadoAnillo.POSICIONAR_CUBO)
		{
			if (this.estado == EstadoAnillo.ROTAR || this.estado == EstadoAnillo.INICIAR_TELEPORT || this.estado == EstadoAnillo.TELEPORT)
			{
				// Rises 1/16 per second while the ring spins, so from 1.0 it hits the 1.5 cap
				// after 8 seconds; while slowing it falls 1/8 per second to the 0.5 floor.
				pitch += Time.deltaTime / 16.0f;
				if (pitch > 1.5f)
				{
					pitch = 1.5f;
				}
			}
			else if (this.estado == EstadoAnillo.DETENER_ROTACION)
			{
				pitch -= Time.deltaTime / 8.0f;
				if (pitch < 0.5f)
				{
					pitch = 0.5f;
				}
			}
			scJuego.getInstancia ().getSoundManager ().PlayAnillo1(pitch);
		}
	}

	private void Rotar()
	{
		// All three spin-up states keep accelerating and clamping. In TELEPORT the clamp sets the
		// state back to INICIAR_TELEPORT each step; Teleport then finds its 4.4 seconds over and
		// sets TELEPORT again, so TeleportBlanco still sees TELEPORT in that step. Reordering
		// these calls changes that outcome.
		if (this.estado == EstadoAnillo.ROTAR || this.estado == EstadoAnillo.INICIAR_TELEPORT || this.estado == EstadoAnillo.TELEPORT)
		{
			this.velocidadActual += Time.deltaTime * aceleracion;
			if (this.velocidadActual > this.velocidadMaximaRotacion)
			{
				this.velocidadActual = this.velocidadMaximaRotacion;
				this.estado = EstadoAnillo.INICIAR_TELEPORT;
			}
		}
		else if (this.estado == EstadoAnillo.DETENER_ROTACION)
		{
			// Slows at the same rate, so from 40 the ring stops after 8 seconds and moves to FIN.
			this.velocidadActual -= Time.deltaTime * aceleracion;
			if (this.velocidadActual < 0)
			{
				this.velocidadActual = 0;
				this.estado = EstadoAnillo.FIN;
			}
		}

		// Runs in every active state, so the ring keeps turning at the current speed until that
		// speed reaches zero.
		this.anillo.Rotate (Vector3.up, this.velocidadActual);
	}

	private void Teleport()
	{
		if (this.estado == EstadoAnillo.INICIAR_TELEPORT)
		{
			// On the first step of this phase, stamps the start time and plays the sound once.
			if (teleportTimer < 0.0f)
			{
				this.teleportTimer = Time.time;
				scJuego.getInstancia ().getSoundManager ().PlayAnillo2 ();
			}

			// This holds here because Rotar clamps the speed to exactly the maximum before it sets
			// this state.
			if (this.velocidadActual == this.velocidadMaximaRotacion)
			{
				this.colorTeleportActual += Time.deltaTime * this.velocidadCambio;
				// Wraps to 1 rather than subtracting 6, so any overshoot past 7 is dropped.
				if (colorTeleportActual >= 7.0f)
				{
					colorTeleportActual = 1.0f;
				}
				
				// The cycling speeds up: after 1 second velocidadCambio is about 11, so the index
				// moves about 11 rings per second. Over the 4.4 seconds it grows to about 45,
				// short of the 50 cap.
				this.velocidadCambio += Time.deltaTime * 10.0f;
				if (this.velocidadCambio >= this.velocidadCambioMaxima)
				{
					this.velocidadCambio = this.velocidadCambioMaxima;
				}
				
				if (teleportTimer + 4.4f < Time.time)
				{
					this.anilloTeleport1.gameObject.SetActive(false);
					this.anilloTeleport2.gameObject.SetActive(false);
					this.anilloTeleport3.gameObject.SetActive(false);
					this.anilloTeleport4.gameObject.SetActive(false);
					this.anilloTeleport5.gameObject.SetActive(false);
					this.anilloTeleport6.gameObject.SetActive(false);
					this.estado = EstadoAnillo.TELEPORT;
				}
				else
				{
					// Floors the counter to a value from 1 to 6 and shows only that ring, after
					// hiding all six.
					int i = Mathf.FloorToInt(this.colorTeleportActual);
					this.anilloTeleport1.gameObject.SetActive(false);
					this.anilloTeleport2.gameObject.SetActive(false);
					this.anilloTeleport3.gameObject.SetActive(false);
					this.anilloTeleport4.gameObject.SetActive(false);
					this.anilloTeleport5.gameObject.SetActive(false);
					this.anilloTeleport6.gameObject.SetActive(false);
					
					switch(i)
					{
					case 1: this.anilloTeleport1.gameObject.SetActive(true); break;
					case 2: this.anilloTeleport2.gameObject.SetActive(true); break;
					case 3: this.anilloTeleport3.gameObject.SetActive(true); break;
					case 4: this.anilloTeleport4.gameObject.SetActive(true); break;
					case 5: this.anilloTeleport5.gameObject.SetActive(true); break;
					case 6: this.anilloTeleport6.gameObject.SetActive(true); break;
					}

					// Meanwhile the cube glides toward the suspended point in the same way as in
					// PosicionarCubo.
					if ((this.posicionFinalSuspendido.position - this.Cubo.position).magnitude > 0.1)
					{
						this.Cubo.position += (this.posicionFinalSuspendido.position - this.Cubo.position) * Time.deltaTime;
					}
				}
			}
		}
	}

	private void TeleportBlanco()
	{
		if (this.estado == EstadoAnillo.TELEPORT)
		{
			// A value of -1 marks the first step of this phase.
			if (this.inicioTeleportBlanco == -1.0f)
			{
				this.inicioTeleportBlanco = Time.time;
			}
			
			// Shows only the white ring for 0.2 seconds, then hides it along with the keys and the
			// cube, and starts slowing down.
			if (this.inicioTeleportBlanco + 0.2f > Time.time)
			{
				this.anilloTeleport1.gameObject.SetActive(false);
				this.anilloTeleport2.gameObject.SetActive(false);
				this.anilloTeleport3.gameObject.SetActive(false);
				this.anilloTeleport4.gameObject.SetActive(false);
				this.anilloTeleport5.gameObject.SetActive(false);
				this.anilloTeleport6.gameObject.SetActive(false);
				this.anilloTeleportBlanco.gameObject.SetActive(true);
			}
			else
			{
				this.LlaveAzul.gameObject.SetActive(false);
				this.LlaveRoja.gameObject.SetActive(false);
				this.LlaveAmarilla.gameObject.SetActive(false);
				this.LlaveVerde.gameObject.SetActive(false);
				this.LlaveNaranja.gameObject.SetActive(false);
				this.LlaveVioleta.gameObject.SetActive(false);
				this.Cubo.gameObject.SetActive(false);
				this.anilloTeleportBlanco.gameObject.SetActive(false);
				this.estado = EstadoAnillo.DETENER_ROTACION;
			}
		}
	}

	private void Fin()
	{
		if (this.estado == EstadoAnillo.FIN)
		{
			// Going INACTIVO stops all phase calls, and the stamped time starts the four-second
			// wait in FixedUpdate.
			this.estado = EstadoAnillo.INACTIVO;
			this.pantallaFinDelJuegoTimer = Time.time;
		}
	}

	private void OnFadeOut()
	{
		// Called by the camera once its fade-out ends.
		scJuego.getInstancia ().CargarPantallaFinDelJuego ();
	}

	private bool TieneTodasLasLLaves()
	{
		scProgressManager prog = scJuego.getInstancia ().getProgressManager ();
		// Branch numbers 1 to 6 match the keys in the order used by ConfigurarLlavesActivas.
		return (prog.EsRamaHabilitada (1) && prog.EsRamaHabilitada (2) && prog.EsRamaHabilitada (3) &&
			prog.EsRamaHabilitada (4) && prog.EsRamaHabilitada (5) && prog.EsRamaHabilitada (6));
	}

	private void ConfigurarLlavesActivas()
	{
		scProgressManager prog = scJuego.getInstancia ().getProgressManager ();

		// Branch 1 is the blue key, 2 red, 3 yellow, 4 green, 5 orange and 6 violet; each key is
		// shown when its branch is enabled and hidden otherwise.
		if (prog.EsRamaHabilitada(1))
		{
			this.LlaveAzul.gameObject.SetActive(true);
		}
		else
		{
			this.LlaveAzul.gameObject.SetActive(false);		
		}
		
		if (prog.EsRamaHabilitada(2))
		{
			this.LlaveRoja.gameObject.SetActive(true);
		}
		else
		{
			this.LlaveRoja.gameObject.SetActive(false);
		}
		
		if (prog.EsRamaHabilitada(3))
		{
			this.LlaveAmarilla.gameObject.SetActive(true);
		}
		else
		{
			this.LlaveAmarilla.gameObject.SetActive(false);
		}
		
		if (prog.EsRamaHabilitada(4))
		{
			this.LlaveVerde.gameObject.SetActive(true);
		}
		else
		{
			this.LlaveVerde.gameObject.SetActive(false);
		}
		
		if (prog.EsRamaHabilitada(5))
		{
			this.LlaveNaranja.gameObject.SetActive(true);
		}
		else
		{
			this.LlaveNaranja.gameObject.SetActive(false);
		}
		
		if (prog.EsRamaHabilitada(6))
		{
			this.LlaveVioleta.gameObject.SetActive(true);
		}
		else
		{
			this.LlaveVioleta.gameObject.SetActive(false);
		}
	}
}
