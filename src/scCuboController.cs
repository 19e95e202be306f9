/*
 * Turns player input into grid movement for the single active cube. Update reads a touch swipe or
 * WASD into direccionNueva. FixedUpdate takes that direction only when the cube is stopped, checks
 * it with PuedeMover, then slides the cube cell by cell, running RevisarTile and CheckGoal at each
 * cell it reaches. Tiles can redirect, stop, teleport or kill the cube, and reaching a Goal tile
 * hands control to scJuego and starts the cube's teleport-out. NuevoCubo must be called before
 * ActivarCubo, which enables input and movement.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


	public class scCuboController : MonoBehaviour {
		public Transform CuboPrefab;
		public Transform ExplosionPrefab;
		/// <summary>
		/// The one live cube instance; it is null after EliminarCubo, which makes Update and
		/// FixedUpdate skip their work.
		/// </summary>
		private Transform Cubo;

		public enum Direccion {UP, DOWN, LEFT, RIGHT, NULL};
		/// <summary>
		/// direccionActual is the move in progress and is NULL when the cube is stopped;
		/// direccionNueva buffers the latest input until the cube next stops.
		/// </summary>
		private Direccion direccionActual = Direccion.NULL;
		private Direccion direccionNueva = Direccion.NULL;


		private float velocidad = 10f;
		private Vector2 startPos;
		private Vector2 endPos;
		private float angulo;
		public float minSwipeDistY = Screen.width / 10f;
		public float minSwipeDistX = Screen.height / 5f;
		/// <summary>
		/// goal halts movement once the Goal tile is reached, and activo gates both input and
		/// movement.
		/// </summary>
		private bool goal;
		private bool activo;
		private scJuego juego;
		private scMapa mapa;
		private Transform modelo;
		private Animator anim;

		// Use this for initialization
		void Awake () {
			this.juego = GetComponent<scJuego>();
			this.mapa = GetComponent<scMapa>();
			this.startPos = new Vector2(0,0);
			this.endPos = new Vector2(0,0);
		}

		/// <summary>
		/// Replaces any previous cube, links the new one to the game and to the camera's vertical
		/// follow, and caches its Cubix model and Animator for rotation and animation.
		/// </summary>
		public void NuevoCubo(float aX, float aY, float aZ) {
			this.direccionActual = Direccion.NULL;
			this.direccionNueva = Direccion.NULL;
			this.goal = false;
            if (this.Cubo != null) {
                Destroy(this.Cubo.gameObject);
            }
			this.Cubo = Instantiate(this.CuboPrefab, new Vector3(aX, aY, aZ), Quaternion.identity) as Transform;
			this.Cubo.name = "Cubo";
			this.Cubo.GetComponent<scCubo>().SetJuego(this.juego);
			this.juego.getCamara().SetCubo(this.Cubo);
            this.modelo = Cubo.FindChild("Cubix");
            this.anim = modelo.GetComponent<Animator>();
		}

		/// <summary>
		/// Starting the teleport-in also blocks input for its duration, through IsTeleporting.
		/// </summary>
		public void ActivarCubo() {
			this.Cubo.gameObject.SetActive(true);
            this.modelo.gameObject.SetActive(true);
			this.activo = true;
			this.Cubo.GetComponent<scCubo>().TeleportIn();
		}

		void Update() {
			// Input is read only while a cube exists, is active and is not teleporting.
			if ((this.Cubo != null) && this.activo && !this.Cubo.GetComponent<scCubo>().IsTeleporting()) {
            	// Physical swipe
            	if (Input.touchCount > 0) {
                	Touch touch = Input.touches [0];
                	switch (touch.phase) {
                    	case TouchPhase.Began :
                        	this.startPos = touch.position;
                        	break;
                    	case TouchPhase.Ended :
							// Touches that start in the top strip of height Screen.height/10, or
							// in a right strip of that same width, are ignored; on a 1920x1080
							// screen that excludes y from 972 up and x from 1812 up.
							if (this.startPos.y < Screen.height - Screen.height / 10f & this.startPos.x < Screen.width - Screen.height / 10f) { // no dentro de botones
                            	this.endPos = touch.position;

							    // Swipes shorter than Screen.height/30 (36 pixels at 1080 high)
							    // are dropped. For example, a right swipe from (0,0) to (100,0)
							    // gives (-100,0) and an Atan2 of -90 degrees, and (-90+225) mod
							    // 360 = 135, which falls in the RIGHT band.
							    Vector2 directionV = this.startPos - this.endPos;
							    // La distancia minima
								if (directionV.magnitude > (Screen.height / 30f)) {
								    // start minus end points opposite to the swipe; adding 180
								    // turns it back, with 0 up and 90 right, and 45 more centres each
								    // 90-degree band below on its direction (up is 0..90 here).
								    this.angulo = (Mathf.Atan2(directionV.normalized.x, directionV.normalized.y) * 180 / Mathf.PI + 180 + 45) % 360;

								    // angulo en grados
							        if ((this.angulo >= 0) && (this.angulo < 90)) {
										this.direccionNueva = Direccion.UP;
							        } else if ((this.angulo >= 90) && (this.angulo < 180)) {
							            this.direccionNueva = Direccion.RIGHT;
							        } else if ((this.angulo >= 180) && (this.angulo < 270)) {
							            this.direccionNueva = Direccion.DOWN;
							        } else if ((this.angulo >= 270) && (this.angulo < 360)) {
							            this.direccionNueva = Direccion.LEFT;
							        }
								}
							}
					        break;
					    }
				}

				// Arriba
				if (Input.GetKeyDown(KeyCode.W)) {
				    // Keys are checked after the touch, so a key pressed in the same frame as a
				    // swipe overrides it; the last assignment wins.
				    this.direccionNueva = Direccion.UP;
				}
				// Abajo
				if (Input.GetKeyDown(KeyCode.S)) {
				    this.direccionNueva = Direccion.DOWN;
				}
				// Izquierda
				if (Input.GetKeyDown(KeyCode.A)) {
				    this.direccionNueva = Direccion.LEFT;
				}
                // Derecha
                if (Input.GetKeyDown(KeyCode.D)) {
				    this.direccionNueva = Direccion.RIGHT;
                }
			}
		}

        /// <summary>
        /// Resets the model and turns it to face the move: 0 for UP or no move, 90 for RIGHT, 180
        /// for DOWN and 270 for LEFT.
        /// </summary>
        void RotarModelo() {
            if (this.modelo != null) {
                this.modelo.rotation = Quaternion.identity;
                float angulo = 0f;
				switch (this.direccionActual) {
					case Direccion.LEFT : angulo = 270;
						break;
					case Direccion.DOWN : angulo = 180;
						break;
					case Direccion.RIGHT : angulo = 90;
						break;
					default :
						break;
				}
                this.modelo.Rotate(new Vector3(0, angulo, 0));
            }
        }

		/// <summary>
		/// Movement runs on the physics step, so each step's distance follows the fixed delta time.
		/// </summary>
		void FixedUpdate () {
			if (this.activo & !this.goal & this.Cubo != null) {
				MoverCubos();
			}
		}

		/// <summary>
		/// Advances the cube along direccionActual by velocidad times the step's delta, splitting
		/// the distance at each grid cell so that tile effects, goal checks and stop tests happen
		/// exactly on cells.
		/// </summary>
		void MoverCubos() {
			if (this.direccionActual == Direccion.NULL) {
				// A buffered direction is taken only when the cube is stopped, and it is consumed
				// even if blocked, so a rejected move is not retried on the next step.
				this.direccionActual = this.direccionNueva;

				this.direccionNueva = Direccion.NULL;

				// Chequear si el movimiento es posible
				if (!PuedeMover(this.Cubo.position, this.direccionActual)) {
					// Blocked or empty input leaves the cube idle; PuedeMover with NULL returns
					// before any sound or alert, so idling stays silent.
					this.direccionActual = Direccion.NULL;
					this.direccionNueva = Direccion.NULL;
                    this.AnimIdle();
					return;
				}
			}

			if (this.direccionActual != Direccion.NULL) {
                this.AnimMoving();
                RotarModelo();
                // The distance is rounded to three decimals, here and again after each cell, so
                // float error does not leave tiny leftover distances; at fixed dt 0.02 this is 0.2
                // units per step.
                float distancia = Time.deltaTime * this.velocidad;

                // Redondear decimales
                distancia = (Mathf.Round(distancia * 1000f)) / 1000f;

                while (distancia > 0f) {
                    Vector3 vectorDir = getVectorDireccion(this.direccionActual);
                    Vector3 posInicial = this.Cubo.position;
                    Vector3 posActual = this.Cubo.position;

					switch (this.direccionActual)
					{
					case Direccion.UP :
						// Floor or Ceil along the travel axis gives the cell just behind the cube,
						// so adding vectorDir targets the next cell; a cube sitting exactly on a
						// cell targets the one after it.
						posInicial = new Vector3(this.Cubo.position.x, this.Cubo.position.y, Mathf.Floor(this.Cubo.position.z));
						break;
					case Direccion.DOWN :
						posInicial = new Vector3(this.Cubo.position.x, this.Cubo.position.y, Mathf.Ceil(this.Cubo.position.z));
						break;
					case Direccion.LEFT :
						posInicial = new Vector3(Mathf.Ceil(this.Cubo.position.x), this.Cubo.position.y, this.Cubo.position.z);
						break;
					case Direccion.RIGHT :
						posInicial = new Vector3(Mathf.Floor(this.Cubo.position.x), this.Cubo.position.y, this.Cubo.position.z);
						break;
					default :
						break;
					}
					// Example: moving UP from z 3.9 with 0.2 to go targets z 4. The 0.1 gap is
					// shorter, so the cube snaps to 4 and the tile and goal checks run; if it can
					// go on, the remaining 0.1 moves it to z 4.1.
					posActual = posInicial + vectorDir;

					if (distancia < (this.Cubo.position - posActual).magnitude) {
						//normal
						this.Cubo.position += vectorDir * distancia;
						distancia = 0;
					}
                    else {
						//se pasa, verificamos si sigue
						distancia -= (this.Cubo.position - posActual).magnitude;
						// Redondear decimales
						distancia = (Mathf.Round(distancia * 1000f)) / 1000f;

						this.Cubo.position = posActual;

						// acciones tile
						RevisarTile(this.Cubo);

						// chequear goal
						CheckGoal();

						// Stops when the next cell is blocked or a tile set the direction to NULL;
						// a Flecha tile may have changed the direction, which PuedeMover then
						// checks.
						if (!PuedeMover(this.Cubo.position, this.direccionActual) | this.direccionActual == Direccion.NULL) {
							distancia = 0;
							this.direccionActual = Direccion.NULL;
						}
					}
				}
			}
		}

		/// <summary>
		/// Switches on direccionActual and returns its unit step on the XZ plane; NULL gives zero.
		/// </summary>
		Vector3 getVectorDireccion(Direccion aDireccion) {
			Vector3 resultado;
			switch (this.direccionActual)
			{
			case Direccion.UP:
				resultado = new Vector3(0,0,1);
				break;
			case Direccion.DOWN:
				resultado = new Vector3(0,0,-1);
				break;
			case Direccion.LEFT:
				resultado = new Vector3(-1,0,0);
				break;
			case Direccion.RIGHT:
				resultado = new Vector3(1,0,0);
				break;
			default :
				resultado = new Vector3(0,0,0);
				break;
			}
			return resultado;
		}

		/// <summary>
		/// Checks the next cell in order: a floor tile must exist, its rama must be enabled, doors
		/// must be open, Totem and ArmaLaser block, any tile directly above blocks, and an arrow
		/// under the cube allows only its own direction.
		/// </summary>
		bool PuedeMover(Vector3 aPosicion, Direccion aDireccion) {
			if (aDireccion == Direccion.NULL) {
                return false;
			}

			// Obtener tile siguiente
			Vector3 posicionSiguiente = aPosicion + getVectorDireccion(aDireccion);

			// The tile at the cube's own height is the one it moves onto, while the check at y+1
			// below treats anything stacked on it as a wall.
			scObjeto tilePosicionSiguiente = this.mapa.getTile((int)(posicionSiguiente.x), (int)(posicionSiguiente.y), (int)(posicionSiguiente.z));
            if (tilePosicionSiguiente == null) {
				return false;
            }

			// The alert fires on each failed check, but a refused move clears both directions, so
			// it does not repeat every step.
			if (!juego.GetComponent<scProgressManager>().EsRamaHabilitada(tilePosicionSiguiente.GetRamaPiso())) {
				juego.GetComponent<scProgressManager>().AlertarRamaFaltante(tilePosicionSiguiente.GetRamaPiso());
				return false;
			}

			if (tilePosicionSiguiente.tipo == "Puerta") {
				return tilePosicionSiguiente.GetComponent<scPuerta>().Abierta();
			}

			if (tilePosicionSiguiente.tipo == "Totem") {
				// no se puede mover a los totems
				return false;
			}
			if (tilePosicionSiguiente.tipo == "ArmaLaser") {
				// no se puede mover a las armas
				return false;
			}

			// Chequear si hay tile arriba
			scObjeto tileArriba = this.mapa.getTile((int)(posicionSiguiente.x), (int)(posicionSiguiente.y) + 1, (int)(posicionSiguiente.z));
			// A tile stacked above the target cell counts as a wall and plays the crash sound.
			if (tileArriba != null) {
				this.juego.GetComponent<scSoundManager>().PlayChoqueCubo();
				return false;
			}

			// Chequear tile actual
			scObjeto tile = this.mapa.getTile((int)(aPosicion.x), (int)(aPosicion.y), (int)(aPosicion.z));

			// Si estoy en una flecha solo me puedo mover en el sentido de la flecha
			if (tile.tipo == "Flecha") {
			    // Standing on an arrow restricts movement to the arrow's own direction.
			    Direccion dir = tile.transform.GetComponent<scFlecha>().GetDireccion();

			    if (dir == aDireccion) {
			        // puede moverse
			        return true;
			    }
			    else {
			        return false;
			    }
			}

			// Si pasan todos los checks
			return true;
		}

		/// <summary>
		/// Applies the effect of the tile the cube has just reached; tiles of other types, or no
		/// tile, do nothing.
		/// </summary>
		void RevisarTile(Transform Cubo) {
			scObjeto tile = this.mapa.getTile((int)(Cubo.position.x), (int)(Cubo.position.y), (int)(Cubo.position.z));
            if (tile != null) {
                switch (tile.tipo) {
                    case "Portal" :
                        Vector3 posBase = this.mapa.GetPosBaseNivel(this.juego.getRama(), this.juego.getNivel());
                        // Portal data holds x,y,z offsets from the level's base position; for
                        // example, 2,0,5 with base (10,0,20) moves the cube to (12,0,25).
                        string[] tileData = tile.GetData().Split(',');
                        // Evento en el portal
                        tile.GetComponent<scPortal>().Burst();
                        // Mover cubo
                        Cubo.position = new Vector3(int.Parse(tileData[0]) + posBase.x, int.Parse(tileData[1]) + posBase.y, int.Parse(tileData[2]) + posBase.z);
                        this.juego.GetComponent<scSoundManager>().PlayPortal();
                        break;
                    case "Flecha" :
                        // Redirects the move in progress, and MoverCubos then tests the new
                        // direction before continuing.
                        this.direccionActual = tile.transform.GetComponent<scFlecha>().GetDireccion();
                        break;
                    case "Stop" :
                        this.direccionActual = Direccion.NULL;
                        break;
                    case "Pinches" :
                        scPinches spinches = tile.transform.GetComponent<scPinches>();
                        // Only active spikes kill; DestruirCubo then clears activo, so FixedUpdate
                        // stops moving the cube from the next step.
                        if (spinches.IsActivo()) {
                            // Destruir cubo
                            spinches.Ejecutar();
                            this.DestruirCubo();
                        }
                        break;
                    case "Anillo" :
                        // Activar anillo
                        scAnillo anillo = tile.transform.GetComponent<scAnillo>();
                        anillo.Activar();
                        break;
                }

            }
		}

		/// <summary>
		/// Reaching Goal sets goal and clears activo, which stops input and movement; the
		/// teleport-out then destroys the cube object after its effect.
		/// </summary>
		void CheckGoal() {
			scObjeto tile = this.mapa.getTile((int)(this.Cubo.position.x), (int)(this.Cubo.position.y), (int)(this.Cubo.position.z));
            if ((tile != null) && (tile.tipo == "Goal")) {
				this.goal = true;

				// animacion fadeout
				this.Cubo.GetComponent<scCubo>().TeleportOut();

				// avisar juego de goal
				this.juego.setGoal(tile);
				this.activo = false;
			}
		}

		public void DestruirCubo() {
			// The activo guard makes the death run only once, even if more spikes are reached.
			if (this.activo) {
				this.activo = false;

				// reiniciar nivel
				this.juego.ResetNivel(3);

                // destruir cubo
				this.Cubo.GetComponent<scCubo>().Destruir();

                this.juego.GetComponent<scSoundManager>().PlayMuerteCubo();
			}
		}

		public void EliminarCubo() {
			if (this.Cubo != null) {
				Destroy(this.Cubo.gameObject);
			}
			// Clearing the reference also stops the input and movement checks, which test for
			// null.
			this.Cubo = null;
		}

		public bool IsActivo() {
			return this.activo;
		}

		public Transform getCubo() {
			return this.Cubo;
		}

		private void AnimIdle() {
			if (this.anim != null) {
				this.anim.SetBool("MOVIENDO", false);
			}
		}
		private void AnimMoving() {
			if (this.anim != null) {
				this.anim.SetBool("MOVIENDO", true);
			}
		}


	}
