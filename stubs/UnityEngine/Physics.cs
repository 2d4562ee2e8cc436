// Stand-in for the Unity engine: 2D colliders (box bounds, point test, trigger stays) and a Rigidbody that forces move.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal readonly List<Collider2D> touching = new List<Collider2D>();

		internal virtual Rect WorldBounds => new Rect((Vector2)transform.position, Vector2.zero);

		public bool IsTouchingLayers(int layerMask = -1) => touching.Exists(c => c && (layerMask & (1 << c.gameObject.layer)) != 0);
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] Vector2 m_Offset;
		[SerializeField] Vector2 m_Size = Vector2.one;
		public Vector2 offset { get => m_Offset; set => m_Offset = value; }
		public Vector2 size { get => m_Size; set => m_Size = value; }

		internal override Rect WorldBounds
		{
			get
			{
				var c = transform.localToWorldMatrix.MultiplyPoint3x4(m_Offset);
				var s = transform.lossyScale;
				var size = new Vector2(System.Math.Abs(m_Size.x * s.x), System.Math.Abs(m_Size.y * s.y));
				return new Rect((Vector2)c - size / 2, size);
			}
		}
	}

	public static class Physics2D
	{
		static List<Collider2D> Colliders() => PlayerLoop.Components<Collider2D>().FindAll(c => c.enabled);

		static bool Overlap(Rect a, Rect b) => a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1)
		{
			foreach (var c in Colliders())
			{
				var b = c.WorldBounds;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && point.x >= b.xMin && point.x <= b.xMax && point.y >= b.yMin && point.y <= b.yMax) return c;
			}
			return null;
		}

		// Finds the colliders that overlap this frame; where one is a trigger, both sides get OnTriggerStay2D.
		internal static void Step()
		{
			var all = Colliders();
			foreach (var c in all) c.touching.Clear();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !Overlap(a.WorldBounds, b.WorldBounds)) continue;
					a.touching.Add(b);
					b.touching.Add(a);
					// Only OnTriggerStay2D is sent, never OnTriggerEnter2D or OnTriggerExit2D.
					// Overlapping solid colliders get no collision message and are not pushed
					// apart, unlike Unity.
					if (!a.isTrigger && !b.isTrigger) continue;
					Trigger(a, b);
					Trigger(b, a);
				}
		}

		static void Trigger(Collider2D self, Collider2D other)
		{
			foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
				if (mb.enabled && mb.m_Started) mb.Send("OnTriggerStay2D", other);
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public float mass = 1;
		Vector3 velocity, force;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void AddForce(Vector3 f) => force += f;

		internal void Step(float dt)
		{
			// This integrates once per frame with the scaled frame delta, not at Unity's fixed
			// timestep, and nothing collides.
			velocity += (force / mass + (useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * dt;
			force = Vector3.zero;
			position += velocity * dt;
		}
	}
}
