/*
 * Drives the camera through four effects that share one MonoBehaviour: eased moves to a target
 * point started by ChangePosition, a vertical follow of the cube set by SetCubo, a two-second
 * skybox tint blend started by SetRama, and full-screen black fades drawn in OnGUI. Update runs
 * the move, then the tint blend, then the follow, each frame, while OnGUI advances the fade timer.
 * ChangePosition and FadeOut report completion through the callback passed in. A finished FadeOut
 * keeps the screen black until FadeIn is called.
 */
using UnityEngine;

public class scCamara : MonoBehaviour {
    public delegate void OnCamaraFadeOutEnd();
    public delegate void OnCamaraTransicionEnd();

    /// <summary>
    /// Grows by elapsed seconds during a move and scales each step; it is capped at velocidad and
    /// reset to zero when a move ends.
    /// </summary>
    private float aceleracion;
    private bool fadeIn;
    private bool fadeOut;
    /// <summary>
    /// Seconds left of a fade-out, or seconds elapsed of a fade-in, both measured against fadeTime.
    /// </summary>
    private float fade;
    private Vector3 fadePosition;
    /// <summary>
    /// Keeps the full black texture drawn after a fade-out completes, until FadeIn clears it.
    /// </summary>
    private bool blackScreen;

    private bool transicionar;
    private Vector3 posicionNueva = new Vector3(0,0,0);

    public Texture texNegro;
    private float velocidad = 5f;
    private float fadeTime = 1f; // Duracion del FadeOut/Fadein
    /// <summary>
    /// Seconds left of the tint blend; zero means no blend is running.
    /// </summary>
    private float ramaChangeTimeout;
    private Color lastColor;
    private bool posicionYAutomatica = true;

    /// <summary>
    /// -1 is the colour index used before any SetRama call, and scColorManager has its own tint for
    /// it.
    /// </summary>
    private int rama = -1;

    private Transform cubo;
    private Transform pantallaNegra;
    private OnCamaraFadeOutEnd onCamaraFadeOutEndEvento;
    private OnCamaraTransicionEnd onCamaraTransicionEnd;

    void Awake()
    {
        this.pantallaNegra = this.transform.FindChild("PantallaNegra");
        // The skybox tint starts at the colour for rama -1, so the first SetRama blends from it.
        RenderSettings.skybox.SetColor("_Tint", scColorManager.getColorRama(this.rama));
        this.lastColor = scColorManager.getColorRama(rama);
    }

    /// <summary>
    /// Update eases toward aPosicionNueva and calls the callback once it snaps into place; a later
    /// call replaces both the target and the callback.
    /// </summary>
    public void ChangePosition(Vector3 aPosicionNueva, OnCamaraTransicionEnd aOnCamaraTransicionEnd) {
        this.posicionNueva = aPosicionNueva;
        this.transicionar = true;
        this.onCamaraTransicionEnd = aOnCamaraTransicionEnd;
    }
    public void SetCubo(Transform aCubo) {
        this.cubo = aCubo;
    }
    /// <summary>
    /// Jumps immediately and cancels any running move, so that move's callback is not invoked.
    /// </summary>
    public void SetPosition(Vector3 aPosicionNueva) {
        this.posicionNueva = aPosicionNueva;
        this.transform.position = aPosicionNueva;
        this.transicionar = false;
    }

    public void FadeOut(OnCamaraFadeOutEnd aEvento) {
        this.fadeIn = false;
        this.fadeOut = true;
        this.fade = this.fadeTime;
        this.onCamaraFadeOutEndEvento = aEvento;
    }

    public void FadeIn() {
        this.fadeOut = false;
        this.fadeIn = true;
        this.fade = 0f;
    }

    /// <summary>
    /// Captures the tint currently on the skybox, which may be mid-blend, as the start colour for a
    /// two-second blend to the new rama.
    /// </summary>
    public void SetRama(int aRama) {
        this.rama = aRama;
        this.ramaChangeTimeout = 2;

        this.lastColor = RenderSettings.skybox.GetColor("_Tint");
    }

    void Update() {
        if (transicionar) {
            this.aceleracion += Time.deltaTime;
            if (this.aceleracion > this.velocidad) {
                this.aceleracion = this.velocidad;
            }
            // Each step covers the fraction dt*aceleracion of the remaining gap, so the camera
            // slows as it nears the target; for example, after 1 s of movement at dt 0.02 it
            // closes 2% of the gap per frame.
            Vector3 vectorDir = this.posicionNueva - this.transform.position;
            // Within 0.1 units the camera snaps exactly to the target, ends the move and fires the
            // callback before resetting the acceleration.
            if (vectorDir.magnitude < 0.1f) {
                this.transform.position = this.posicionNueva;
                this.transicionar = false;
                if (this.onCamaraTransicionEnd != null) {
                    this.onCamaraTransicionEnd();
                }
                this.aceleracion = 0f;
            }
            else {
                this.transform.position = this.transform.position + (vectorDir * Time.deltaTime * this.aceleracion);
            }
        }

        if (this.ramaChangeTimeout > 0f) {
            this.ramaChangeTimeout -= Time.deltaTime;
            if (this.ramaChangeTimeout < 0f) {
                this.ramaChangeTimeout = 0;
                // Once the timer passes zero, the exact target colour is set so no partial blend
                // remains.
                RenderSettings.skybox.SetColor("_Tint", scColorManager.getColorRama(this.rama));
            }
            else {

                // The Lerp weight is timeout/2, so the tint starts at lastColor (weight 1) and
                // approaches the rama colour as the timeout falls; with 1 s left it is halfway.
                Color c = Color.Lerp(scColorManager.getColorRama(this.rama), this.lastColor, this.ramaChangeTimeout / 2);
                RenderSettings.skybox.SetColor("_Tint", c);
            }
        }

        // Vertical following runs after the scripted move, so while it is enabled it overrides any
        // Y set by MoveUp, MoveDown or SetAltura on the next frame, as long as a cube is set and
        // the game is not over.
        if (this.posicionYAutomatica) {
            MoverPosicionYCubo();
        }
	}

    private void MoverPosicionYCubo() {
        if (scJuego.getInstancia().getEstadoJuego() != scJuego.EstadoJuego.GAMEOVER && this.cubo != null) {
            if (this.transform.position.y != this.cubo.position.y) {
                // Steps at 10 units per second toward the cube's Y, and lands exactly on it if the
                // step would reach or pass it; for example, a 0.1 gap with dt 0.02 gives a 0.2
                // step and snaps.
                float avance = Time.deltaTime * 10f * Mathf.Sign(this.cubo.position.y - this.transform.position.y);
                if (Mathf.Abs(avance) < Mathf.Abs(this.cubo.position.y - this.transform.position.y)) {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + avance, this.transform.position.z);
                }
                else {
                    this.transform.position = new Vector3(this.transform.position.x, this.cubo.position.y, this.transform.position.z);
                }
            }
        }
    }

 void OnGUI() {
        if (this.fadeOut) {
            if (this.fade > 0) {
                this.fade -= Time.deltaTime;
                // Alpha rises from 0 to 1 as fade counts down from fadeTime; with fadeTime 1 and
                // fade 0.75 the overlay is 25% opaque.
                float alpha = (this.fadeTime - this.fade) / this.fadeTime;
                GUI.color = new Color(0f, 0f, 0f, alpha);
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.texNegro);
                // When the countdown ends, the black screen takes over the drawing and the
                // fade-out callback fires once.
                if (this.fade <= 0f) {
                    this.fadeOut = false;
                    this.blackScreen = true;
                    if (this.onCamaraFadeOutEndEvento != null) {
                        this.onCamaraFadeOutEndEvento();
                    }
                }
            } else {
                // Reached only when fade was already at or below zero, so the screen goes black
                // without the callback firing.
                this.fadeOut = false;
                this.blackScreen = true;
            }
        }

        // This is drawn before the fade-in block, so the call in which FadeIn starts still paints
        // full black first.
        if (this.blackScreen) {
            GUI.color = new Color(0f, 0f, 0f, 255f);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.texNegro);
        }

        if (this.fadeIn) {
            // Fade-in ends the persistent black screen, then fades the overlay from opaque to
            // clear as fade climbs to fadeTime.
            this.blackScreen = false;
            if (this.fade < this.fadeTime) {
                this.fade += Time.deltaTime;
                float alpha = (this.fadeTime - this.fade) / this.fadeTime;
                GUI.color = new Color(0f, 0f, 0f, alpha);
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.texNegro);
                if (this.fade >= this.fadeTime) {
                    this.fadeIn = false;
                    GUI.color = new Color(0, 0, 0, 0);
                }
            } else {
                this.fadeIn = false;
            }
        }
    }

    public void SetPosicionYAutomatica(bool aValue) {
        this.posicionYAutomatica = aValue;
    }

    public void MoveUp() {
        // Moves up one unit at a time while below the map height minus 3; with height 10, y 6 goes
        // to 7 and no further.
        if(this.transform.position.y < scJuego.getInstancia().getMapa().getAlto() - 3) {
            this.transform.position += Vector3.up;
        }
    }

    public void MoveDown() {
        // Steps down one unit while y is above zero, so it stops at the first value at or below
        // zero.
        if (this.transform.position.y > 0f) {
            this.transform.position -= Vector3.up;
        }
    }

    public void SetAltura(float aAltura) {
        this.transform.position = new Vector3(this.transform.position.x, aAltura, this.transform.position.z);
    }

    public float GetPositionY() {
        return this.transform.position.y;
    }

    // PantallaNegra
    public void ActivarPantallaNegra() {
        // Toggles the PantallaNegra child found in Awake, which is separate from the OnGUI fade
        // overlay.
        this.pantallaNegra.gameObject.SetActive(true);
    }
    public void DesactivarPantallaNegra() {
        this.pantallaNegra.gameObject.SetActive(false);
    }
}
