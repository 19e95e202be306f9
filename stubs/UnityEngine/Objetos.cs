// Stand-in for the game engine (UnityEngine): objects, components and the transform hierarchy,
// written from the game's calls. Instantiate clones a whole hierarchy; Destroy takes effect at the
// end of the frame, after which the object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string nombre;
		internal bool destruido;

		public virtual string name { get { return nombre; } set { nombre = value; } }

		private static bool EsNulo(Object o) { return ReferenceEquals(o, null) || o.destruido; }

		public static implicit operator bool(Object o) { return !EsNulo(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool nuloA = EsNulo(a), nuloB = EsNulo(b);
			if (nuloA || nuloB)
				return nuloA && nuloB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destruido); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Clones the whole hierarchy of the original (a GameObject or one of its components) and
		/// returns the same kind of thing from the clone. The clone has no parent and is awake when
		/// this returns.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Component componente = original as Component;
			GameObject origen = componente != null ? componente.gameObject : (GameObject)original;
			GameObject clon = Motor.Clonar(origen, position, rotation);
			if (componente != null)
				return clon.GetComponent(componente.GetType());
			return clon;
		}

		public static void Destroy(Object o)
		{
			Motor.Destruir(o);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> componentes = new List<Component>();
		internal bool activo = true;
		private readonly Transform miTransform;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			miTransform = new Transform();
			miTransform.gameObject = this;
			componentes.Add(miTransform);
			Motor.Registrar(miTransform);
		}

		public Transform transform { get { return miTransform; } }
		public bool activeSelf { get { return activo; } }

		public bool activeInHierarchy
		{
			get { return activo && (miTransform.parent == null || miTransform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Turning an object on or off sends no OnEnable or OnDisable here; it only wakes
		/// components not yet awake, unlike Unity, which also calls those two messages.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activo == value)
				return;
			activo = value;
			if (value && Motor.enMarcha && activeInHierarchy)
				Motor.Despertar(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type tipo)
		{
			Component c = (Component)Activator.CreateInstance(tipo);
			c.gameObject = this;
			componentes.Add(c);
			Motor.Registrar(c);
			if (Motor.enMarcha && activeInHierarchy)
				Motor.Despertar(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type tipo)
		{
			foreach (Component c in componentes)
				if (!c.destruido && tipo.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string tipo)
		{
			foreach (Component c in componentes)
				if (!c.destruido && c.GetType().Name == tipo)
					return c;
			return null;
		}

		/// <summary>Active objects only, in creation order.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Motor.Objetos())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject objeto;
		internal bool despierto;
		internal bool iniciado;

		public GameObject gameObject { get { return objeto; } internal set { objeto = value; } }
		public Transform transform { get { return objeto.transform; } }
		public override string name { get { return objeto.name; } set { objeto.name = value; } }

		public T GetComponent<T>() where T : class { return objeto.GetComponent<T>(); }
		public Component GetComponent(string tipo) { return objeto.GetComponent(tipo); }

		public T[] GetComponents<T>() where T : class
		{
			List<T> lista = new List<T>();
			foreach (Component c in objeto.componentes)
				if (!c.destruido && c is T t)
					lista.Add(t);
			return lista.ToArray();
		}

		/// <summary>This object and its descendants, active ones only, depth first.</summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> lista = new List<T>();
			Recoger(transform, lista);
			return lista.ToArray();
		}

		private static void Recoger<T>(Transform t, List<T> lista) where T : class
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			foreach (Component c in t.gameObject.componentes)
				if (!c.destruido && c is T encontrado)
					lista.Add(encontrado);
			foreach (Transform hijo in t.hijos)
				Recoger(hijo, lista);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform padre;
		[NonSerialized] internal readonly List<Transform> hijos = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return padre; }
			set
			{
				// World scale is not kept: localScale stays as it was, unlike Unity, which changes
				// it so the object keeps its size in the world.
				Vector3 p = position;
				Quaternion r = rotation;
				if (padre != null)
					padre.hijos.Remove(this);
				padre = value;
				if (value != null)
					value.hijos.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			// The parents' scale is left out of the world position in this stub, unlike Unity,
			// where a parent's scale stretches the child's local offset.
			get { return padre == null ? localPosition : padre.position + padre.rotation * localPosition; }
			set { localPosition = padre == null ? value : Quaternion.Inverse(padre.rotation) * (value - padre.position); }
		}

		public Quaternion rotation
		{
			get { return padre == null ? localRotation : padre.rotation * localRotation; }
			set { localRotation = padre == null ? value : Quaternion.Inverse(padre.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public int childCount { get { return hijos.Count; } }
		public Transform GetChild(int index) { return hijos[index]; }

		/// <summary>Turns in the object's own space.</summary>
		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		/// <summary>A direct child by name, or a path of names separated by '/'; inactive ones too.</summary>
		public Transform Find(string n)
		{
			Transform actual = this;
			foreach (string parte in n.Split('/'))
			{
				Transform siguiente = null;
				foreach (Transform hijo in actual.hijos)
					if (!hijo.destruido && hijo.name == parte)
					{
						siguiente = hijo;
						break;
					}
				if (siguiente == null)
					return null;
				actual = siguiente;
			}
			return actual;
		}

		public Transform FindChild(string n) { return Find(n); }
	}
}
