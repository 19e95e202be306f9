/*
 * Runs a press that cycles through rest, down and up on a timer in FixedUpdate. scObjeto.SetData
 * calls Inicializar, which parses the start delay and interval and activates the press. The
 * trigger collider is enabled only while the press is moving, and it destroys the cube or a roach
 * that touches it then.
 */
using System;
using UnityEngine;

public class scPrensa : MonoBehaviour {
	private enum EtapaPrensa
	{
		DESCANSO,
		BAJANDO,
		SUBIENDO
	};

	private bool activo;
	/// <summary>
	/// Time of the scheduled hit for the current cycle; it advances by the interval rather than
	/// being set from the current time, so the schedule does not drift.
	/// </summary>
	private float ultimoGolpe;
	private float intervalo = 2.0f;
	private Collider collPrensa;
	
	private Transform posicionBaja;
	private Transform posicionAlta;
	
	private Transform prensaGolpe;
	
	private ParticleSystem particulas;
	private AudioSource audioSource;
	public AudioClip sonido;
	
	private EtapaPrensa etapa;
	
	
	void Awake () 
	{
		collPrensa = GetComponent<BoxCollider>();
		collPrensa.enabled = false;
		
		posicionBaja = transform.FindChild("PrensaPosicionBaja");
		posicionAlta = transform.FindChild("PrensaPosicionAlta");
		prensaGolpe = transform.FindChild("PrensaGolpe");
		
		particulas = transform.FindChild("Particulas").GetComponent<ParticleSystem>();
		
		audioSource = GetComponent<AudioSource>();
		// The clip goes to this object's own source, which is played through the sound manager.
		audioSource.clip = sonido;
	}
	
	public void Inicializar()
	{
		// Data is "start;interval" in seconds; missing or empty parts default to 0,
		// and non-numeric text makes float.Parse throw.
		string[] datos = GetComponent<scObjeto>().GetData().Split(';');
		
		string inicio = "0";
		string intervalo = "0";
		
		if(datos.Length > 0 && datos[0].Length > 0)
		{
			inicio = datos[0];
		}
		
		if(datos.Length > 1 && datos[1].Length > 0)
		{
			intervalo = datos[1];
		}
		
		Configurar(float.Parse(inicio), float.Parse(intervalo));
		
		SetActivo(true);
	}
	
	public void Configurar(float aInicio, float aIntervalo)
	{
		// Intervals under half a second are raised to 0.5; e.g. data "3;0.2" gives a first hit
		// after about 3.5 s and later hits every 0.5 s.
		if(aIntervalo < 0.5f)
		{
			aIntervalo = 0.5f;
		}
		
		ultimoGolpe = (Time.time + aInicio);
		intervalo = aIntervalo;
	}
	
	public void SetActivo(bool aActivo)
	{
		activo = aActivo;
	}
	
	void FixedUpdate()
	{
		float velocidad = 10.0f;
		
		if(activo)
		{
			switch(etapa)
			{
			case EtapaPrensa.DESCANSO:
				// Fires once ultimoGolpe + intervalo has passed; e.g. start 1 and interval 2,
				// loaded at time 0, give hits near 3, 5 and 7.
				if(ultimoGolpe + intervalo < Time.time)
				{
					ultimoGolpe = ultimoGolpe + intervalo;
					collPrensa.enabled = true;
					etapa = EtapaPrensa.BAJANDO;
				}

				break;
			case EtapaPrensa.BAJANDO:
				// Moves down at 10 units per second and snaps to the low marker on reaching it,
				// then plays particles and sound.
				prensaGolpe.position = prensaGolpe.position + new Vector3(0.0f, -1.0f*velocidad*Time.deltaTime, 0.0f);
				if(prensaGolpe.position.y <= posicionBaja.position.y)
				{
					prensaGolpe.position = posicionBaja.position;
					etapa = EtapaPrensa.SUBIENDO;	
					PlayParticulas();
					PlaySonido();
					
				}

				break;
			case EtapaPrensa.SUBIENDO:
				prensaGolpe.position = prensaGolpe.position + new Vector3(0.0f, 1.0f*velocidad*Time.deltaTime, 0.0f);
				if(prensaGolpe.position.y >= posicionAlta.position.y)
				{
					prensaGolpe.position = posicionAlta.position;
					// The collider is switched off again at the top, so a resting press destroys
					// nothing.
					collPrensa.enabled = false;
					etapa = EtapaPrensa.DESCANSO;
				}

				break;
			}
		}
	}
	
	private void PlayParticulas()
	{
		particulas.Play();
	}
	
	private void PlaySonido()
	{
		scJuego.getInstancia().getSoundManager().PlayCustom(audioSource);
	}

	/// <summary>
	/// Cubes are handled through the cube controller; any other collider must carry scObjeto, and
	/// only roaches are destroyed.
	/// </summary>
	void OnTriggerEnter(Collider other) 
	{
		if(other.GetComponent<scCubo>() != null)
		{
			scJuego.getInstancia().getCuboController().DestruirCubo();
		}
		else if(other.GetComponent<scObjeto>().tipo.Equals("Cucaracha"))
		{
			other.GetComponent<scCucaracha>().Destruir();
		}
	}
}
