/*
 * Keeps three on/off settings and persists them to Config.txt under persistentDataPath. They are
 * loaded in Awake and saved through scEncriptar on every property set. The file stores only
 * markers for disabled settings, so an empty payload means all settings are on.
 */
using UnityEngine;
using System.IO;

public class scConfigManager : MonoBehaviour {
	private bool music = true;
	private bool sound = true;
	private bool particles = true;

	void Awake() {
		LoadConfig();
	}

	public bool Music {
		get {
			return music;
		}
		set {
			this.music = value;
			SaveConfig();
		}
	}

	public bool Sound {
		get {
			return sound;
		}
		set {
			this.sound = value;
			SaveConfig();
		}
	}

	public bool Particles {
		get {
			return particles;
		}
		set {
			this.particles = value;
			SaveConfig();
		}
	}

	private void LoadConfig() {
		try {
			string filePath = Application.persistentDataPath + "/Config.txt";

			// A missing file is first written from the current field values, all true at this
			// point, so the read below finds it.
			if (!File.Exists(filePath)) {
				SaveConfig();
			}

			string content = File.ReadAllText(filePath);
            content = scEncriptar.Decrypt(content);


			// The presence of a marker turns a setting off, and its absence turns it on.
			if (content.Contains("-NM-")) {
				this.music = false;
			}
			else {
				this.music = true;
			}

            if (content.Contains("-NS-")) {
                this.sound = false;
            }
            else {
                this.sound = true;
            }

            if (content.Contains("-NP-")) {
                this.particles = false;
            }
            else {
                this.particles = true;
            }

		}catch(System.Exception e){
			// Any failure, including read or decrypt errors, is only logged; fields assigned
			// before the failure keep their new values and the rest stay as they were.
			Debug.LogError("Error cargando archivo de configuracion: " + e);
		}
	}

	private void SaveConfig() {
		try {
            string filePath = Application.persistentDataPath + "/Config.txt";
			// Markers are appended in a fixed order; for example, music and particles off gives
			// -NM--NP- before encryption.
			string content = string.Empty;

			if (!this.music) {
				content += "-NM-";
			}

            if (!this.sound) {
                content += "-NS-";
            }

            if (!this.particles) {
                content += "-NP-";
            }

            content = scEncriptar.Encrypt(content);

            File.WriteAllText(filePath, content);

		}catch(System.Exception e){
			Debug.LogError("Error guardando archivo de configuracion: " + e);
		}
	}
}
