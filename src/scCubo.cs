/*
 * Runs the visual life of one cube object: a short teleport-in effect, a teleport-out effect that
 * ends by destroying the cube, and a death sequence. The death sequence plays particles and an
 * explosion and destroys the cube two seconds later. Update advances the teleport state machine
 * and the death timer each frame, and IsTeleporting exposes whether an effect is still running.
 * SetJuego must be called for the teleport sounds to play.
 */
using UnityEngine;

public class scCubo : MonoBehaviour {
    public enum TeleportState { TELEPORT_IN, TELEPORT_OUT, NULL };

    private TeleportState estado = TeleportState.NULL;
    /// <summary>
    /// Seconds that each teleport effect lasts.
    /// </summary>
    private float duracionEfecto = 0.1f;
    private float teleportStartTime;

    /// <summary>
    /// -1 means no death is in progress; Destruir sets it to the current time.
    /// </summary>
    private float muerteStartTime = -1;

    private Transform ParticulasMuerte;
    private Transform ParticulasMuerte2;
    private Transform ParticulasMuerte3;
    private Transform CuboModelo;
    private Transform PointLight;
    public Transform prefabExplosion;
    private Transform Teleport;

    private scJuego juego;

	void Awake () {
        this.estado = TeleportState.NULL;
        this.Teleport = transform.FindChild("Teleport");
        this.ParticulasMuerte = transform.FindChild("ParticulasMuerte");
        this.ParticulasMuerte2 = transform.FindChild("ParticulasMuerte2");
        this.ParticulasMuerte3 = transform.FindChild("ParticulasMuerte3");
        this.CuboModelo = transform.FindChild("Cubix");
        this.PointLight = transform.FindChild("Point light");

        this.muerteStartTime = -1;
	}

    public void SetJuego(scJuego aJuego) {
        this.juego = aJuego;
    }
	
	void Update () {
        switch (this.estado) {
            case TeleportState.TELEPORT_IN:
                // True while less than duracionEfecto has passed since the teleport began; for
                // example, an effect started at 5.00 runs until 5.10.
                if ((Time.time - this.duracionEfecto) < this.teleportStartTime) {
                    // Efecto en curso
                    if (!this.Teleport.gameObject.activeSelf) {
                        this.Teleport.gameObject.SetActive(true);
                    }
                }
                else {
                    // Terminar el efecto
                    this.estado = TeleportState.NULL;
                    this.Teleport.gameObject.SetActive(false);
                }
                break;
            case TeleportState.TELEPORT_OUT:
                // The effect object is forced on each frame of a teleport-out, and the whole cube
                // is destroyed when the duration ends.
                this.Teleport.gameObject.SetActive(true);
                if ((Time.time - this.duracionEfecto) < this.teleportStartTime) {
                    // Efecto en curso
                    if (!this.Teleport.gameObject.activeSelf) {
                        this.Teleport.gameObject.SetActive(true);
                    }
                }
                else {
                    // Terminar el efecto
                    this.estado = TeleportState.NULL;
                    Destroy(this.gameObject);
                }
                break;
            default:
                break;
        }

        // The cube is destroyed two seconds after Destruir.
        if (this.muerteStartTime > 0 && (Time.time - this.muerteStartTime) > 2f) {
            Destroy(this.gameObject);
        }
	}

    /// <summary>
    /// Any teleport state other than NULL counts, so the controller holds off input while an effect
    /// runs.
    /// </summary>
    public bool IsTeleporting() {
        return (this.estado != TeleportState.NULL);
    }

    public void TeleportIn() {
        this.estado = TeleportState.TELEPORT_IN;
        this.teleportStartTime = Time.time;
        // Unity's object truth test skips the sound when no game was set or the game object has
        // been destroyed.
        if (this.juego) {
            this.juego.GetComponent<scSoundManager>().PlayTeleport();
        }
    }
    public void TeleportOut() {
        this.estado = TeleportState.TELEPORT_OUT;
        this.teleportStartTime = Time.time;
        if (this.juego) {
            this.juego.GetComponent<scSoundManager>().PlayTeleport();
        }
    }

    /// <summary>
    /// Hides the model, light, collider and teleport effect so the cube vanishes at once, while the
    /// object lives on for the particles until Update destroys it.
    /// </summary>
    public void Destruir() {
        this.CuboModelo.gameObject.SetActive(false);
        this.PointLight.gameObject.SetActive(false);
        GetComponent<BoxCollider>().enabled = false;
        this.Teleport.gameObject.SetActive(false);
        this.ParticulasMuerte2.GetComponent<ParticleSystem>().Play();
        this.ParticulasMuerte3.GetComponent<ParticleSystem>().Play();
        // The explosion spawns half a unit above the cube's origin.
        Instantiate(this.prefabExplosion, this.transform.position + new Vector3(0f, .5f, 0f), Quaternion.identity);
        this.muerteStartTime = Time.time;
    }
}
