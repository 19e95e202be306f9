// Stand-in for the game engine (UnityEngine): time, input, screen, application and log. The host
// sets the input of each frame through Motor.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public enum KeyCode { None, W, A, S, D, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Motor.TeclasAbajo.Contains(key); }
		public static bool GetKey(KeyCode key) { return Motor.TeclasAbajo.Contains(key) || Motor.TeclasMantenidas.Contains(key); }
		public static int touchCount { get { return Motor.Toques.Count; } }
		public static Touch[] touches { get { return Motor.Toques.ToArray(); } }
		public static Touch GetTouch(int index) { return Motor.Toques[index]; }
		/// <summary>
		/// Always true in this stub, while Unity reports whether a mouse is present.
		/// </summary>
		public static bool mousePresent { get { return true; } }
		/// <summary>Screen pixels, origin at the bottom left.</summary>
		public static Vector3 mousePosition { get { return Motor.PosicionMouse; } }
		/// <summary>
		/// Only button 0 can be down in this stub; Unity reports the other buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Motor.ClickMouse; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 480;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Application
	{
		/// <summary>PERSISTENT_DATA_PATH when it is set, else a folder of the user's; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string ruta = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(ruta))
					ruta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "juego-datos");
				Directory.CreateDirectory(ruta);
				return ruta;
			}
		}

		public static void Quit()
		{
			// Only raises a flag for the host to stop running frames, unlike Unity, which closes
			// the player; the current frame runs to its end.
			Motor.Terminado = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object mensaje) { Console.WriteLine(mensaje); }
		public static void LogError(object mensaje) { Console.WriteLine("ERROR: " + mensaje); }
	}
}
