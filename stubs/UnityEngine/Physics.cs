// Stand-in for Unity's Physics and RaycastHit: rays against enabled colliders' world bounds, trigger enter/exit, rigidbody motion.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>(new PairComparer());

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 dir = ray.direction;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				float t;
				Vector3 normal;
				// Each collider counts as its world-space bounds box, not its real shape as in
				// Unity, and a ray that starts inside a box hits it at distance 0, where Unity
				// reports no hit for that collider.
				if (HitBox(ray.origin, dir, c.bounds, out t, out normal) && t <= distance && (!found || t < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { point = ray.origin + dir * t, normal = normal, distance = t, collider = c };
				}
			}
			return found;
		}

		// Slab test of a ray against an axis-aligned box; t is the entry distance (0 when the origin is inside).
		static bool HitBox(Vector3 o, Vector3 d, Bounds b, out float t, out Vector3 normal)
		{
			float[] ro = { o.x, o.y, o.z };
			float[] rd = { d.x, d.y, d.z };
			Vector3 bmin = b.min, bmax = b.max;
			float[] mn = { bmin.x, bmin.y, bmin.z };
			float[] mx = { bmax.x, bmax.y, bmax.z };
			float tNear = 0f, tFar = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			normal = Vector3.zero;
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (System.Math.Abs(rd[i]) < 1e-9f)
				{
					if (ro[i] < mn[i] || ro[i] > mx[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (mn[i] - ro[i]) / rd[i];
				float t2 = (mx[i] - ro[i]) / rd[i];
				float s = -1f;
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					s = 1f;
				}
				if (t1 > tNear)
				{
					tNear = t1;
					axis = i;
					sign = s;
				}
				if (t2 < tFar)
				{
					tFar = t2;
				}
				if (tNear > tFar)
				{
					return false;
				}
			}
			t = tNear;
			if (axis >= 0)
			{
				normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			}
			return true;
		}

		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in new List<GameObject>(EngineHost.AllGameObjects))
			{
				if (go == null || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (c.IsLive)
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		// Once a frame before Update: rigidbodies move by their velocity, then trigger pairs are sent enter/exit.
		internal static void Simulate()
		{
			foreach (GameObject go in new List<GameObject>(EngineHost.AllGameObjects))
			{
				if (go == null || !go.activeInHierarchy)
				{
					continue;
				}
				Rigidbody body = go.GetComponent<Rigidbody>();
				// Velocity alone moves the body, unlike Unity, which also applies gravity, drag
				// and collision response.
				if (body != null && !body.isKinematic && body.velocity != Vector3.zero)
				{
					body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
				}
			}

			List<Collider> live = LiveColliders();
			Bounds[] bounds = new Bounds[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				bounds[i] = live[i].bounds;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairComparer());
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					// Unlike Unity, a trigger pair here needs no Rigidbody on either collider, and
					// OnTriggerStay is never sent.
					if (!a.isTrigger && !b.isTrigger)
					{
						continue;
					}
					if (a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j]))
					{
						continue;
					}
					var pair = s_touching.Contains((b, a)) ? (b, a) : (a, b);
					now.Add(pair);
					if (!s_touching.Contains(pair))
					{
						entered.Add(pair);
					}
				}
			}
			List<(Collider, Collider)> left = new List<(Collider, Collider)>();
			foreach (var pair in s_touching)
			{
				if (!now.Contains(pair))
				{
					left.Add(pair);
				}
			}
			s_touching.Clear();
			s_touching.UnionWith(now);

			foreach (var pair in left)
			{
				SendPair(pair.Item1, pair.Item2, "OnTriggerExit");
			}
			foreach (var pair in entered)
			{
				SendPair(pair.Item1, pair.Item2, "OnTriggerEnter");
			}
		}

		// Pairs are the same colliders, not colliders that compare equal (two destroyed ones do).
		class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) a, (Collider, Collider) b)
			{
				return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
			}

			public int GetHashCode((Collider, Collider) p)
			{
				return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
			}
		}

		internal static void Clear()
		{
			s_touching.Clear();
		}

		static void SendPair(Collider a, Collider b, string message)
		{
			if (a != null && a.gameObject.activeInHierarchy)
			{
				EngineHooks.Send(a.gameObject, message, b);
			}
			if (b != null && b.gameObject.activeInHierarchy)
			{
				EngineHooks.Send(b.gameObject, message, a);
			}
		}
	}
}
