// Stand-in for the Unity engine's 2D physics: gravity on bodies, box colliders in world units,
// push-out along the shallower axis and the enter messages. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// Steps 2D physics for the engine loop. Simulate applies gravity and velocity to each live,
	/// simulated, non-kinematic body. It then tests enabled box colliders in pairs as upright
	/// rectangles, pushes the moving body out along the shallower overlap and zeroes that velocity.
	/// Enter messages go out only after all bodies have moved. Unlike Unity, boxes ignore rotation,
	/// box colliders are the only shape, and no stay or exit messages are sent.
	/// </summary>
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool simulated = true;
		public bool freezeRotation;

		/// <summary>Mass is 1: an impulse adds to the velocity as it is.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
		}
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) {
			angularVelocity += mode == ForceMode2D.Impulse ? torque : torque * Time.deltaTime;
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size;

		internal (Vector2 min, Vector2 max) Bounds() {
			var scale = transform.lossyScale;
			var centre = transform.position + Vector3.Scale(scale, offset);
			var half = new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f);
			return (new Vector2(centre.x - half.x, centre.y - half.y), new Vector2(centre.x + half.x, centre.y + half.y));
		}
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		internal static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		static bool Moves(Rigidbody2D body) {
			return body != null && body.simulated && body.gameObject.activeInHierarchy;
		}

		internal static void Simulate(float dt) {
			foreach (var body in Engine.Live().Select(o => o.GetComponent<Rigidbody2D>()).Where(Moves)) {
				if (body.isKinematic) continue;
				body.velocity += gravity * (body.gravityScale * dt);
				body.transform.position += (Vector3)(body.velocity * dt);
			}
			var colliders = Engine.Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			var entered = new List<(BoxCollider2D, BoxCollider2D)>();
			foreach (var a in colliders) {
				var body = a.attachedRigidbody;
				if (!Moves(body)) continue;
				foreach (var b in colliders) {
					if (b.attachedRigidbody == body || now.Contains((b, a))) continue;
					var (aMin, aMax) = a.Bounds();
					var (bMin, bMax) = b.Bounds();
					float overlapX = Math.Min(aMax.x, bMax.x) - Math.Max(aMin.x, bMin.x);
					float overlapY = Math.Min(aMax.y, bMax.y) - Math.Max(aMin.y, bMin.y);
					if (overlapX <= 0f || overlapY <= 0f) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
					if (a.isTrigger || b.isTrigger || body.isKinematic) continue;
					// 浅い方の軸に沿って押し出し、その向きの速度を止める
					if (overlapX < overlapY) {
						body.transform.position += new Vector3(aMin.x + aMax.x < bMin.x + bMax.x ? -overlapX : overlapX, 0f, 0f);
						body.velocity.x = 0f;
					} else {
						body.transform.position += new Vector3(0f, aMin.y + aMax.y < bMin.y + bMax.y ? -overlapY : overlapY, 0f);
						body.velocity.y = 0f;
					}
				}
			}
			touching = now;
			foreach (var (a, b) in entered) {
				Notify(a, b);
				Notify(b, a);
			}
		}

		/// <summary>Tells the collider's object and its body's object that the other collider came in.</summary>
		static void Notify(BoxCollider2D self, BoxCollider2D other) {
			if (self.destroyed || other.destroyed) return;
			var otherBody = other.attachedRigidbody;
			var collision = new Collision2D { gameObject = otherBody != null ? otherBody.gameObject : other.gameObject };
			var body = self.attachedRigidbody;
			foreach (var go in new[] { self.gameObject, body != null ? body.gameObject : null }.Where(o => o != null).Distinct()) {
				foreach (var b in go.components.OfType<MonoBehaviour>().Where(m => m.enabled).ToList()) {
					if (self.isTrigger || other.isTrigger) Engine.Send(b, "OnTriggerEnter2D", other);
					else Engine.Send(b, "OnCollisionEnter2D", collision);
				}
			}
		}
	}
}
