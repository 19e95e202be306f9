// Stand-in for the game engine (UnityEngine): box colliders, trigger messages, raycasts and the
// orthographic camera. Boxes are axis-aligned in world space; two boxes touch only when they
// overlap strictly, so cubes on neighbouring cells do not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// World centre and half sizes of the collider's axis-aligned box.
		internal abstract void Limites(out Vector3 centro, out Vector3 extension);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Limites(out Vector3 centro, out Vector3 extension)
		{
			Quaternion r = transform.rotation;
			centro = transform.position + r * center;
			Vector3 e = size / 2f;
			Vector3 ex = r * new Vector3(e.x, 0, 0), ey = r * new Vector3(0, e.y, 0), ez = r * new Vector3(0, 0, e.z);
			extension = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x),
				Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y),
				Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
		}
	}

	public class Rigidbody : Component
	{
	}

	public static class LayerMask
	{
		private static readonly string[] capas = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Cubo" };

		public static int NameToLayer(string nombre) { return Array.IndexOf(capas, nombre); }

		public static int GetMask(params string[] nombres)
		{
			int mascara = 0;
			foreach (string n in nombres)
				if (NameToLayer(n) >= 0)
					mascara |= 1 << NameToLayer(n);
			return mascara;
		}
	}

	public static class Physics
	{
		private static HashSet<(Collider, Collider)> contactos = new HashSet<(Collider, Collider)>();

		internal static void Reiniciar()
		{
			contactos = new HashSet<(Collider, Collider)>();
		}

		private static List<Collider> Activos()
		{
			List<Collider> lista = new List<Collider>();
			foreach (GameObject go in Motor.Objetos())
				if (go.activeInHierarchy)
					foreach (Component c in go.componentes)
						if (c is Collider col && !col.destruido && col.enabled)
							lista.Add(col);
			return lista;
		}

		private static bool TieneRigidbody(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Rigidbody>() != null)
					return true;
			return false;
		}

		private static bool Solapan(Collider a, Collider b)
		{
			a.Limites(out Vector3 ca, out Vector3 ea);
			b.Limites(out Vector3 cb, out Vector3 eb);
			const float margen = 1e-3f;
			return Math.Abs(ca.x - cb.x) < ea.x + eb.x - margen
				&& Math.Abs(ca.y - cb.y) < ea.y + eb.y - margen
				&& Math.Abs(ca.z - cb.z) < ea.z + eb.z - margen;
		}

		/// <summary>
		/// Sends OnTriggerEnter to both objects when a trigger pair with a Rigidbody starts to
		/// overlap, and OnTriggerExit when it stops. A pair whose collider is gone or switched off
		/// is forgotten, so it enters again once it is back.
		/// </summary>
		internal static void Disparadores()
		{
			List<Collider> activos = Activos();
			HashSet<Collider> presentes = new HashSet<Collider>(activos);
			contactos.RemoveWhere(p => !presentes.Contains(p.Item1) || !presentes.Contains(p.Item2));
			for (int i = 0; i < activos.Count; i++)
				for (int j = i + 1; j < activos.Count; j++)
				{
					Collider a = activos[i], b = activos[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !(TieneRigidbody(a) || TieneRigidbody(b)))
						continue;
					bool solapan = Solapan(a, b);
					bool estaban = contactos.Contains((a, b));
					if (solapan && !estaban)
					{
						contactos.Add((a, b));
						Avisar(a, b, "OnTriggerEnter");
					}
					else if (!solapan && estaban)
					{
						contactos.Remove((a, b));
						Avisar(a, b, "OnTriggerExit");
					}
				}
		}

		private static void Avisar(Collider a, Collider b, string mensaje)
		{
			foreach (Component c in a.gameObject.componentes.ToArray())
				if (c is MonoBehaviour && !c.destruido && c.despierto)
					Motor.Llamar(c, mensaje, b);
			foreach (Component c in b.gameObject.componentes.ToArray())
				if (c is MonoBehaviour && !c.destruido && c.despierto)
					Motor.Llamar(c, mensaje, a);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, -1);
		}

		/// <summary>The nearest enabled collider box in front of the origin within the distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float mejor = float.MaxValue;
			foreach (Collider c in Activos())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				c.Limites(out Vector3 centro, out Vector3 ext);
				float t = Cortar(origin, d, centro - ext, centro + ext);
				if (t >= 0 && t <= maxDistance && t < mejor)
				{
					mejor = t;
					hitInfo.collider = c;
					hitInfo.point = origin + d * t;
				}
			}
			return hitInfo.collider != null;
		}

		// Distance along the ray to the box, or -1 when it misses or starts inside.
		private static float Cortar(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
		{
			float entrada = float.MinValue, salida = float.MaxValue;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, mn = { min.x, min.y, min.z }, mx = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-7f)
				{
					if (oo[i] < mn[i] || oo[i] > mx[i])
						return -1;
					continue;
				}
				float t1 = (mn[i] - oo[i]) / dd[i], t2 = (mx[i] - oo[i]) / dd[i];
				entrada = Math.Max(entrada, Math.Min(t1, t2));
				salida = Math.Min(salida, Math.Max(t1, t2));
			}
			if (entrada > salida || entrada < 0)
				return -1;
			return entrada;
		}
	}

	/// <summary>An orthographic camera looking along its transform's forward.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Motor.Objetos())
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
						return go.GetComponent<Camera>();
				return null;
			}
		}

		private float Escala { get { return orthographicSize / (Screen.height / 2f); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origen = transform.position
				+ transform.right * ((position.x - Screen.width / 2f) * Escala)
				+ transform.up * ((position.y - Screen.height / 2f) * Escala);
			return new Ray(origen, transform.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			Vector3 r = transform.right, u = transform.up, f = transform.forward;
			return new Vector3(Screen.width / 2f + (d.x * r.x + d.y * r.y + d.z * r.z) / Escala,
				Screen.height / 2f + (d.x * u.x + d.y * u.y + d.z * u.z) / Escala,
				d.x * f.x + d.y * f.y + d.z * f.z);
		}
	}
}
