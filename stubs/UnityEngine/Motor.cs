// Stand-in for the game engine (UnityEngine): the part that runs the scene. The host (example/)
// builds the scene, calls Iniciar once and Cuadro once a frame, and sets the input of each frame
// here. It keeps the engine's order: Awake when a component is first active, Start before its first
// Update or FixedUpdate, then each frame FixedUpdate, trigger messages, Update, OnGUI, and the
// objects given to Destroy go away.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Motor
	{
		public const float PasoFijo = 0.02f;

		private static List<Component> componentes = new List<Component>();
		private static List<Object> porDestruir = new List<Object>();
		private static Dictionary<string, MethodInfo> metodos = new Dictionary<string, MethodInfo>();
		internal static bool enMarcha;

		/// <summary>Set by Application.Quit; the host stops running frames.</summary>
		public static bool Terminado { get; internal set; }

		// Input of the current frame, set by the host. Keys down and the click last one frame.
		public static HashSet<KeyCode> TeclasAbajo = new HashSet<KeyCode>();
		public static HashSet<KeyCode> TeclasMantenidas = new HashSet<KeyCode>();
		public static Vector3 PosicionMouse;
		public static bool ClickMouse;
		public static List<Touch> Toques = new List<Touch>();

		/// <summary>Empties the scene and puts time, input and the services back to their start.</summary>
		public static void Reiniciar()
		{
			componentes = new List<Component>();
			porDestruir = new List<Object>();
			enMarcha = false;
			Terminado = false;
			TeclasAbajo.Clear();
			TeclasMantenidas.Clear();
			ClickMouse = false;
			Toques.Clear();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Screen.width = 800;
			Screen.height = 480;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			GUI.Reiniciar();
			Physics.Reiniciar();
			RenderSettings.skybox = new Material();
			Social.Active = null;
			UnityEngine.Advertisements.Advertisement.Reiniciar();
			GooglePlayGames.PlayGamesPlatform.Reiniciar();
		}

		/// <summary>Wakes the scene built so far, in creation order.</summary>
		public static void Iniciar()
		{
			enMarcha = true;
			foreach (Component c in componentes.ToArray())
				if (!c.destruido && c.gameObject.activeInHierarchy)
					Despertar(c);
		}

		/// <summary>Runs one frame of PasoFijo seconds, scaled by Time.timeScale.</summary>
		public static void Cuadro()
		{
			Time.deltaTime = PasoFijo * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (Component c in Vivos())
				if (!c.iniciado && c.despierto)
				{
					c.iniciado = true;
					Llamar(c, "Start");
				}

			if (Time.timeScale > 0f)
			{
				foreach (Component c in Vivos())
					if (c.iniciado)
						Llamar(c, "FixedUpdate");
				Physics.Disparadores();
			}

			foreach (Component c in Vivos())
				if (c.iniciado)
					Llamar(c, "Update");

			GUI.Comenzar();
			foreach (Component c in Vivos())
				if (c.iniciado)
					Llamar(c, "OnGUI");

			foreach (Object o in porDestruir.ToArray())
				Eliminar(o);
			porDestruir.Clear();

			TeclasAbajo.Clear();
			ClickMouse = false;
			Toques.Clear();
		}

		/// <summary>The root objects of the scene, in creation order (prefab holders too).</summary>
		public static List<GameObject> Raices()
		{
			List<GameObject> lista = new List<GameObject>();
			foreach (GameObject go in Objetos())
				if (go.transform.parent == null)
					lista.Add(go);
			return lista;
		}

		internal static IEnumerable<GameObject> Objetos()
		{
			foreach (Component c in componentes.ToArray())
				if (c is Transform && !c.destruido)
					yield return c.gameObject;
		}

		// Enabled scripts on active objects, snapshot taken now.
		private static List<Component> Vivos()
		{
			List<Component> lista = new List<Component>();
			foreach (Component c in componentes)
				if (c is MonoBehaviour m && !c.destruido && m.enabled && c.gameObject.activeInHierarchy)
					lista.Add(c);
			return lista;
		}

		internal static void Registrar(Component c)
		{
			componentes.Add(c);
		}

		internal static void Despertar(Component c)
		{
			if (c.despierto)
				return;
			c.despierto = true;
			if (c is MonoBehaviour)
				Llamar(c, "Awake");
		}

		/// <summary>Wakes every component of the object and its active descendants, parents first.</summary>
		internal static void Despertar(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.componentes.ToArray())
				if (!c.destruido)
					Despertar(c);
			foreach (Transform hijo in go.transform.hijos.ToArray())
				Despertar(hijo.gameObject);
		}

		/// <summary>Calls a message method, public or private, with no argument or with the one given.</summary>
		internal static void Llamar(Component c, string mensaje, object argumento = null)
		{
			Type tipo = c.GetType();
			string clave = tipo.FullName + "." + mensaje;
			if (!metodos.TryGetValue(clave, out MethodInfo metodo))
			{
				for (Type t = tipo; t != null && metodo == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == mensaje && m.GetParameters().Length <= 1)
							metodo = m;
				metodos[clave] = metodo;
			}
			if (metodo == null)
				return;
			try
			{
				metodo.Invoke(c, metodo.GetParameters().Length == 0 ? null : new object[] { argumento });
			}
			catch (TargetInvocationException e)
			{
				// As the engine does, an exception in a script is logged and the frame goes on.
				Debug.LogError(tipo.Name + "." + mensaje + ": " + e.InnerException);
			}
		}

		internal static void Destruir(Object o)
		{
			if (o != null && !porDestruir.Contains(o))
				porDestruir.Add(o);
		}

		private static void Eliminar(Object o)
		{
			if (o.destruido)
				return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				o.destruido = true;
				return;
			}
			if (go.transform.padre != null)
				go.transform.padre.hijos.Remove(go.transform);
			Marcar(go);
			componentes.RemoveAll(c => c.destruido);
		}

		private static void Marcar(GameObject go)
		{
			go.destruido = true;
			foreach (Component c in go.componentes)
				c.destruido = true;
			foreach (Transform hijo in go.transform.hijos)
				Marcar(hijo.gameObject);
		}

		internal static GameObject Clonar(GameObject original, Vector3 posicion, Quaternion rotacion)
		{
			Dictionary<Object, Object> mapa = new Dictionary<Object, Object>();
			List<Component[]> pares = new List<Component[]>();
			GameObject clon = ClonarArbol(original, mapa, pares);
			foreach (Component[] par in pares)
				CopiarCampos(par[0], par[1], mapa);
			clon.name = original.name + "(Clone)";
			clon.transform.localPosition = posicion;
			clon.transform.localRotation = rotacion;
			if (enMarcha)
				Despertar(clon);
			return clon;
		}

		private static GameObject ClonarArbol(GameObject original, Dictionary<Object, Object> mapa, List<Component[]> pares)
		{
			GameObject clon = new GameObject(original.name);
			clon.activo = original.activo;
			clon.layer = original.layer;
			clon.tag = original.tag;
			mapa[original] = clon;
			mapa[original.transform] = clon.transform;
			clon.transform.localPosition = original.transform.localPosition;
			clon.transform.localRotation = original.transform.localRotation;
			clon.transform.localScale = original.transform.localScale;
			foreach (Component c in original.componentes)
			{
				if (c is Transform || c.destruido)
					continue;
				Component nuevo = (Component)Activator.CreateInstance(c.GetType());
				nuevo.gameObject = clon;
				clon.componentes.Add(nuevo);
				Registrar(nuevo);
				mapa[c] = nuevo;
				pares.Add(new Component[] { c, nuevo });
			}
			foreach (Transform hijo in original.transform.hijos)
			{
				if (hijo.destruido)
					continue;
				GameObject hijoClon = ClonarArbol(hijo.gameObject, mapa, pares);
				hijoClon.transform.padre = clon.transform;
				clon.transform.hijos.Add(hijoClon.transform);
			}
			return clon;
		}

		/// <summary>
		/// Copies what the engine keeps of a component: every field of its own types that is not
		/// marked NonSerialized, and the public fields of the game's scripts. References to objects
		/// inside the cloned hierarchy are pointed at their clones.
		/// </summary>
		private static void CopiarCampos(Component de, Component a, Dictionary<Object, Object> mapa)
		{
			for (Type t = de.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool delMotor = t.Assembly == typeof(Motor).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!delMotor && !f.IsPublic))
						continue;
					object valor = f.GetValue(de);
					if (valor is Object o && mapa.TryGetValue(o, out Object nuevo))
						valor = nuevo;
					f.SetValue(a, valor);
				}
			}
		}
	}
}
