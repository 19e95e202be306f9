// Stand-in for the game engine (UnityEngine): the immediate-mode GUI. Nothing is drawn; what the
// scripts draw in a frame is kept for the host to print, and a button is pressed when the frame's
// mouse click falls inside it (GUI y counts from the top of the screen).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>One thing drawn in the last frame: "label", "button" or "texture".</summary>
		public class Dibujo
		{
			public string tipo;
			public Rect rect;
			public string texto;
			public Color color;
		}

		public static Color color = Color.white;
		private static List<Dibujo> dibujos = new List<Dibujo>();
		private static List<Dibujo> ultimoCuadro = new List<Dibujo>();
		private static bool clickUsado;

		/// <summary>What was drawn in the last frame.</summary>
		public static List<Dibujo> UltimoCuadro { get { return ultimoCuadro; } }

		internal static void Reiniciar()
		{
			color = Color.white;
			dibujos = new List<Dibujo>();
			ultimoCuadro = dibujos;
		}

		internal static void Comenzar()
		{
			dibujos = new List<Dibujo>();
			ultimoCuadro = dibujos;
			color = Color.white;
			clickUsado = false;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			dibujos.Add(new Dibujo { tipo = "button", rect = position, texto = text, color = color });
			Vector2 raton = new Vector2(Motor.PosicionMouse.x, Screen.height - Motor.PosicionMouse.y);
			if (!Motor.ClickMouse || clickUsado || !position.Contains(raton))
				return false;
			clickUsado = true;
			return true;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			dibujos.Add(new Dibujo { tipo = "label", rect = position, texto = text, color = color });
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			dibujos.Add(new Dibujo { tipo = "texture", rect = position, texto = image != null ? image.name : "", color = color });
		}
	}
}
