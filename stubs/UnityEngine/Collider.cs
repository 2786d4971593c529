// Stand-in for Unity's Collider family (Collider, BoxCollider, CapsuleCollider): world bounds for raycasts and triggers.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Vector3 center, extents;
				LocalBox(out center, out extents);
				Transform t = transform;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3(
						center.x + ((i & 1) == 0 ? -extents.x : extents.x),
						center.y + ((i & 2) == 0 ? -extents.y : extents.y),
						center.z + ((i & 4) == 0 ? -extents.z : extents.z));
					Vector3 w = t.TransformPoint(corner);
					min = new Vector3(System.Math.Min(min.x, w.x), System.Math.Min(min.y, w.y), System.Math.Min(min.z, w.z));
					max = new Vector3(System.Math.Max(max.x, w.x), System.Math.Max(max.y, w.y), System.Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// The collider's box in its own space; a collider with no size info is a unit box.
		internal virtual void LocalBox(out Vector3 center, out Vector3 extents)
		{
			center = Vector3.zero;
			extents = new Vector3(0.5f, 0.5f, 0.5f);
		}

		// Enabled and on an active object: what raycasts and triggers see.
		internal bool IsLive
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void LocalBox(out Vector3 c, out Vector3 extents)
		{
			c = center;
			extents = size * 0.5f;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		internal override void LocalBox(out Vector3 c, out Vector3 extents)
		{
			c = center;
			extents = new Vector3(radius, System.Math.Max(height * 0.5f, radius), radius);
		}
	}
}
