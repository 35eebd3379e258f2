// Stand-in for Unity's physics, kept plain: colliders with world bounds (rotation ignored), bounds raycasts
// on masked layers, trigger enter once a frame when the bounds of two objects' colliders start to overlap
// (the colliders of one hierarchy never touch each other, like a compound body), and
// CharacterController.Move that stops on top of a solid collider below.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Reduces collision to axis-aligned bounds checks: All gathers the live colliders from Host's
	/// objects on every query, and Raycast, Move and CheckTriggers all start from it, the last two
	/// filtering pairs through Touch.
	/// </summary>
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		protected virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Vector3 s = transform.lossyScale;
				Vector3 size = Vector3.Scale(local.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(local.center), size);
			}
		}
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		protected override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		protected override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool isGrounded { get; private set; }
		protected override Bounds LocalBounds { get { return new Bounds(center, new Vector3(radius * 2, height, radius * 2)); } }

		public CollisionFlags Move(Vector3 motion)
		{
			float bottomBefore = bounds.min.y;
			transform.position += motion;
			isGrounded = false;
			Bounds me = bounds;
			foreach (Collider c in Physics.All())
			{
				if (c == this || c.isTrigger || c is CharacterController || !Physics.Touch(this, c)) continue;
				Bounds b = c.bounds;
				bool over = me.min.x <= b.max.x && me.max.x >= b.min.x && me.min.z <= b.max.z && me.max.z >= b.min.z;
				if (over && me.min.y <= b.max.y && bottomBefore >= b.max.y - 1e-3f)
				{
					transform.position += Vector3.up * (b.max.y - me.min.y);
					isGrounded = true;
					me = bounds;
				}
			}
			return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}

	public class Collider2D : Behaviour { }
	public sealed class EdgeCollider2D : Collider2D { public Vector2[] points { get; set; } = new Vector2[0]; }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly bool[,] ignored = new bool[32, 32];

		/// <summary>The project's layer collision matrix: colliders on these layers never touch.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }
		internal static bool Touch(Collider a, Collider b)
		{
			return !ignored[a.gameObject.layer, b.gameObject.layer] && a.transform.root != b.transform.root;
		}

		internal static IEnumerable<Collider> All()
		{
			return Host.AllObjects().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.Live).ToList();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in All())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && d < best)
				{
					best = d;
					hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		/// <summary>Once a frame: pairs whose bounds start to overlap, one a trigger, get OnTriggerEnter.</summary>
		internal static void CheckTriggers()
		{
			List<Collider> all = All().ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					// No Rigidbody is needed for a trigger event in this stub, whereas Unity sends
					// trigger messages only when one of the two colliders has a Rigidbody or
					// CharacterController.
					if (!(a.isTrigger || b.isTrigger) || !Touch(a, b) || !a.bounds.Intersects(b.bounds)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (MonoBehaviour mb in a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (mb.awoken) Host.Call(mb, "OnTriggerEnter", b);
					foreach (MonoBehaviour mb in b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (mb.awoken) Host.Call(mb, "OnTriggerEnter", a);
				}
			touching = now;
		}

		internal static void Reset() { touching.Clear(); Array.Clear(ignored, 0, ignored.Length); }
	}
}
