// Stand-in for the Unity engine (not the engine): 2D colliders, each a circle of a quarter cell
// about its object, and line casts against them by layer.
using System.Linq;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		public const float radius = 0.25f;
		public bool isTrigger;
	}

	public struct LayerMask {
		int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public struct RaycastHit2D {
		public Transform transform;
	}

	public static class Physics2D {
		// The enabled collider on a layer of the mask that the segment touches nearest to start;
		// one that holds start counts, and of equals the one made last (drawn on top) wins.
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) {
			RaycastHit2D hit = new RaycastHit2D();
			float best = float.MaxValue;
			foreach (GameObject g in Frame.scene.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0))
				foreach (Collider2D c in g.components.OfType<Collider2D>().Where(c => c.enabled)) {
					float t = touch(start, end, g.transform.position);
					if (t >= 0 && t <= best) {
						best = t;
						hit.transform = g.transform;
					}
				}
			return hit;
		}

		// Where along the segment (0..1) it first touches the circle about center, or -1.
		static float touch(Vector2 start, Vector2 end, Vector2 center) {
			float dx = end.x - start.x, dy = end.y - start.y, fx = start.x - center.x, fy = start.y - center.y;
			float c = fx * fx + fy * fy - Collider2D.radius * Collider2D.radius;
			if (c <= 0) return 0;
			float a = dx * dx + dy * dy, b = 2 * (fx * dx + fy * dy), disc = b * b - 4 * a * c;
			if (a == 0 || disc < 0) return -1;
			float t = (-b - (float)System.Math.Sqrt(disc)) / (2 * a);
			return t >= 0 && t <= 1 ? t : -1;
		}
	}
}
