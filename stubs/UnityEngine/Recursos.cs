// Stand-in for the game engine (UnityEngine): assets and the components that show or play them.
// Nothing is drawn or heard; each keeps the state the game sets and reads back.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Resources/&lt;path&gt;.txt beside the program as a TextAsset, else null.</summary>
		public static Object Load(string path)
		{
			string archivo = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(archivo))
				return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(archivo) };
		}
	}

	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> colores = new Dictionary<string, Color>();

		public Material()
		{
			colores["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			colores = new Dictionary<string, Color>(source.colores);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color value) { colores[propertyName] = value; }
		public Color GetColor(string propertyName) { return colores.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0); }
	}

	public static class RenderSettings
	{
		public static Material skybox = new Material();
	}

	/// <summary>Each renderer makes its own copy of its material the first time it is asked for it.</summary>
	public class Renderer : Component
	{
		private Material compartido = new Material();
		[NonSerialized] private Material[] propios;

		public Material sharedMaterial { get { return compartido; } set { compartido = value; propios = null; } }

		public Material material
		{
			get { return materials[0]; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				if (propios == null)
					propios = new Material[] { new Material(compartido) };
				return propios;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		[NonSerialized] private List<Vector3> puntos = new List<Vector3>();

		public void SetVertexCount(int count)
		{
			while (puntos.Count < count) puntos.Add(Vector3.zero);
			if (puntos.Count > count) puntos.RemoveRange(count, puntos.Count - count);
		}

		public void SetPosition(int index, Vector3 position) { puntos[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Animator : Behaviour
	{
		[NonSerialized] private readonly Dictionary<string, bool> valores = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { valores[name] = value; }
	}

	/// <summary>Plays for its duration from the last Play.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		[NonSerialized] private float inicio = -1f;

		public void Play() { inicio = Time.time; }
		public bool isPlaying { get { return inicio >= 0f && Time.time - inicio < duration; } }
	}

	/// <summary>Plays from Play until Stop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		[NonSerialized] private bool sonando;

		public void Play() { sonando = true; }
		public void Stop() { sonando = false; }
		public bool isPlaying { get { return sonando; } }
	}
}
