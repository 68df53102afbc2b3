// Stand-in for the Unity engine: not Unity's code. Plain physics: bodies integrate gravity, forces
// and velocities; colliders are boxes, tested by their world-aligned bounds; a dynamic body is pushed
// out of any solid box it overlaps; triggers report enter and exit; rays hit the nearest solid box.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Tests rays and contacts on world-aligned bounds, where Unity uses each collider's own shape,
	/// so a rotated box collides and is hit as its larger enclosing box. ForceMode also lacks
	/// Unity's Impulse and VelocityChange modes.
	/// </summary>
	public enum ForceMode { Force = 0, Acceleration = 5 }
	public enum RigidbodyInterpolation { None, Interpolate }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePosition = 2 | 4 | 8,
		FreezeRotation = 16 | 32 | 64
	}

	public class PhysicMaterial : Object { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;
		public RigidbodyInterpolation interpolation;
		internal Vector3 force;
		internal Vector3 acceleration;

		public Vector3 position { get { return transform.position; } }
		public Quaternion rotation { get { return transform.rotation; } }

		public void AddForce(Vector3 f) { force += f; }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (mode == ForceMode.Acceleration) acceleration += f; else force += f;
		}
		/// <summary>Applied as AddForce: this stand-in gives no torque.</summary>
		public void AddForceAtPosition(Vector3 f, Vector3 position) { force += f; }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
	}

	/// <summary>Keeps its body at the distance from the connected body that it had at the first step.</summary>
	public class CharacterJoint : Component
	{
		public Rigidbody connectedBody;
		internal float length = -1f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		internal Vector3 boxCenter;
		internal Vector3 boxSize;

		/// <summary>The world-aligned box around the collider's box.</summary>
		public Bounds bounds
		{
			get {
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 max = min * -1f;
				for (int i = 0; i < 8; i++) {
					Vector3 corner = boxCenter + Vector3.Scale(boxSize * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 p = transform.TransformPoint(corner);
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal bool live { get { return enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.asset; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get { return boxCenter; } set { boxCenter = value; } }
		public Vector3 size { get { return boxSize; } set { boxSize = value; } }
		public BoxCollider() { boxSize = Vector3.one; }
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	/// <summary>Holds its settings; it takes no part in contacts or rays here.</summary>
	public class WheelCollider : Collider
	{
		public WheelFrictionCurve forwardFriction;
		public WheelFrictionCurve sidewaysFriction;
		public float brakeTorque;
	}

	public struct RaycastHit
	{
		internal Vector3 hitPoint;
		internal float hitDistance;
		internal Collider hitCollider;
		public Vector3 point { get { return hitPoint; } }
		public float distance { get { return hitDistance; } }
		public Collider collider { get { return hitCollider; } }
	}

	public class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static List<KeyValuePair<Collider, Collider>> ignored = new List<KeyValuePair<Collider, Collider>>();
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		public static void IgnoreCollision(Collider a, Collider b) { ignored.Add(new KeyValuePair<Collider, Collider>(a, b)); }

		static bool isIgnored(Collider a, Collider b)
		{
			foreach (KeyValuePair<Collider, Collider> p in ignored) {
				if ((p.Key == a && p.Value == b) || (p.Key == b && p.Value == a)) return true;
			}
			return false;
		}

		/// <summary>The nearest enabled solid box in the layer mask that the ray enters within the distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in liveColliders()) {
				// Triggers are always skipped here. Unity's Raycast hits them by default unless
				// queriesHitTriggers is turned off.
				if (c.isTrigger || c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				if (rayEnters(c.bounds, origin, d, out t) && t <= best) {
					best = t;
					found = true;
					hitInfo.hitDistance = t;
					hitInfo.hitPoint = origin + d * t;
					hitInfo.hitCollider = c;
				}
			}
			return found;
		}

		static bool rayEnters(Bounds b, Vector3 o, Vector3 d, out float tEnter)
		{
			float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z };
			float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
			tEnter = float.MinValue;
			float tExit = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dir[i]) < 1e-8f) {
					if (origin[i] < min[i] || origin[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
				tEnter = Math.Max(tEnter, Math.Min(t1, t2));
				tExit = Math.Min(tExit, Math.Max(t1, t2));
			}
			return tEnter >= 0f && tEnter <= tExit;
		}

		internal static List<Collider> liveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in Engine.objects) {
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					Collider col = c as Collider;
					if (col != null && col.live) list.Add(col);
				}
			}
			return list;
		}

		static bool overlap(Bounds a, Bounds b)
		{
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
		}

		/// <summary>One physics step: integration, joints, contacts, then trigger messages.</summary>
		internal static void step(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject g in Engine.objects) {
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb != null && g.activeInHierarchy) bodies.Add(rb);
			}
			foreach (Rigidbody rb in bodies) {
				if (!rb.isKinematic) integrate(rb, dt);
				rb.force = Vector3.zero;
				rb.acceleration = Vector3.zero;
			}
			foreach (Rigidbody rb in bodies) {
				CharacterJoint j = rb.GetComponent<CharacterJoint>();
				if (j != null && j.connectedBody != null && !rb.isKinematic) holdJoint(rb, j);
			}

			List<Collider> colliders = liveColliders();
			colliders.RemoveAll(c => c is WheelCollider);
			Bounds[] box = new Bounds[colliders.Count];
			Rigidbody[] owner = new Rigidbody[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) {
				owner[i] = colliders[i].attachedRigidbody;
			}
			for (int i = 0; i < colliders.Count; i++) {
				for (int k = i + 1; k < colliders.Count; k++) {
					Collider a = colliders[i], b = colliders[k];
					if (a.isTrigger || b.isTrigger || (owner[i] != null && owner[i] == owner[k])) continue;
					bool aMoves = owner[i] != null && !owner[i].isKinematic, bMoves = owner[k] != null && !owner[k].isKinematic;
					if (!aMoves && !bMoves) continue;
					Bounds ba = a.bounds, bb = b.bounds;
					if (!overlap(ba, bb) || isIgnored(a, b)) continue;
					separate(ba, bb, aMoves ? owner[i] : null, bMoves ? owner[k] : null);
				}
			}

			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++) box[i] = colliders[i].bounds;
			for (int i = 0; i < colliders.Count; i++) {
				for (int k = i + 1; k < colliders.Count; k++) {
					Collider a = colliders[i], b = colliders[k];
					if (!a.isTrigger && !b.isTrigger) continue;
					if ((owner[i] == null && owner[k] == null) || owner[i] == owner[k]) continue;
					if (overlap(box[i], box[k]) && !isIgnored(a, b)) now.Add(Tuple.Create(a, b));
				}
			}
			// Only trigger enter and exit are sent. Unity also sends OnTriggerStay each step, and
			// OnCollisionEnter, Stay and Exit for solid contacts; this stub raises none of these.
			foreach (Tuple<Collider, Collider> p in now) {
				if (!touching.Contains(p)) sendTrigger("OnTriggerEnter", p.Item1, p.Item2);
			}
			foreach (Tuple<Collider, Collider> p in touching) {
				if (!now.Contains(p) && p.Item1.live && p.Item2.live) sendTrigger("OnTriggerExit", p.Item1, p.Item2);
			}
			touching = now;
		}

		static void integrate(Rigidbody rb, float dt)
		{
			Vector3 v = rb.velocity;
			v += gravity * dt + (rb.force * (1f / rb.mass) + rb.acceleration) * dt;
			v = v * (1f / (1f + rb.drag * dt));
			Vector3 w = rb.angularVelocity;
			if ((rb.constraints & RigidbodyConstraints.FreezePosition) != 0) v = Vector3.zero;
			if ((rb.constraints & RigidbodyConstraints.FreezeRotation) != 0) w = Vector3.zero;
			rb.velocity = v;
			rb.angularVelocity = w;
			Transform t = rb.transform;
			t.position = t.position + v * dt;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, w) * t.rotation;
		}

		static void holdJoint(Rigidbody rb, CharacterJoint j)
		{
			Vector3 anchor = j.connectedBody.position;
			Vector3 d = rb.position - anchor;
			if (j.length < 0f) j.length = d.magnitude;
			Vector3 n = d.normalized;
			rb.transform.position = anchor + n * j.length;
			Vector3 relative = rb.velocity - j.connectedBody.velocity;
			rb.velocity = rb.velocity - n * Vector3.Dot(relative, n);
		}

		/// <summary>Pushes the moving bodies apart along the axis of least overlap and stops them
		/// moving into each other; contact takes a tenth of the sliding speed each step.</summary>
		static void separate(Bounds a, Bounds b, Rigidbody ra, Rigidbody rb)
		{
			// The colliders' PhysicMaterial is never read, so friction and bounce do not follow
			// the material as they do in Unity.
			float[] push = { b.max.x - a.min.x, b.max.y - a.min.y, b.max.z - a.min.z, a.max.x - b.min.x, a.max.y - b.min.y, a.max.z - b.min.z };
			int axis = 0;
			for (int i = 1; i < 6; i++) if (push[i] < push[axis]) axis = i;
			Vector3 n = axis % 3 == 0 ? Vector3.right : axis % 3 == 1 ? Vector3.up : Vector3.forward;
			if (axis >= 3) n = n * -1f;
			float depth = push[axis];
			float share = ra != null && rb != null ? rb.mass / (ra.mass + rb.mass) : 1f;
			if (ra != null) ra.transform.position = ra.transform.position + n * (depth * share);
			if (rb != null) rb.transform.position = rb.transform.position - n * (depth * (ra != null ? 1f - share : 1f));
			Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
			float closing = Vector3.Dot(va - vb, n);
			if (closing >= 0f) return;
			if (ra != null && rb != null) {
				float common = (ra.mass * Vector3.Dot(va, n) + rb.mass * Vector3.Dot(vb, n)) / (ra.mass + rb.mass);
				ra.velocity = slide(va - n * (Vector3.Dot(va, n) - common), n);
				rb.velocity = slide(vb - n * (Vector3.Dot(vb, n) - common), n);
			} else if (ra != null) {
				ra.velocity = slide(va - n * Vector3.Dot(va, n), n);
			} else {
				rb.velocity = slide(vb - n * Vector3.Dot(vb, n), n);
			}
		}

		static Vector3 slide(Vector3 v, Vector3 n)
		{
			Vector3 normal = n * Vector3.Dot(v, n);
			return normal + (v - normal) * 0.9f;
		}

		static void sendTrigger(string message, Collider a, Collider b)
		{
			Engine.send(a.gameObject, message, b);
			Engine.send(b.gameObject, message, a);
		}

		internal static void reset() { ignored.Clear(); touching.Clear(); }
	}
}
