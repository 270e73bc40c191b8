// Stand-in for the Unity engine (not Unity): colliders, wheel colliders and rigidbodies keep what the code
// and the host set; nothing is simulated. Raycast hits spheres and boxes of the colliders' transforms.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>Distance along a unit ray to a box of this transform's scale, or -1.</summary>
		internal virtual float Hit(Vector3 origin, Vector3 direction)
		{
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 o = inverse * (origin - transform.position), d = inverse * direction, half = transform.lossyScale / 2;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (Math.Abs(os[i]) > hs[i]) return -1;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near >= 0 ? near : -1;
		}
	}

	public class BoxCollider : Collider { }
	public class MeshCollider : Collider { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float Hit(Vector3 origin, Vector3 direction)
		{
			Vector3 s = transform.lossyScale, toCentre = transform.position - origin;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			float along = Vector3.Dot(toCentre, direction), square = r * r - (Vector3.Dot(toCentre, toCentre) - along * along);
			float near = along - (float)Math.Sqrt(Math.Max(square, 0));
			return square >= 0 && near >= 0 ? near : -1;
		}
	}

	public struct JointSpring
	{
		public float spring, damper;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct WheelHit
	{
		public Vector3 point;
	}

	/// <summary>Keeps what the code sets; rpm and isGrounded (on the ground until told otherwise) are set by the host.</summary>
	public class WheelCollider : Collider
	{
		public float radius = 0.5f, suspensionDistance, mass = 1, motorTorque, brakeTorque, steerAngle, rpm;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		public bool isGrounded = true;

		/// <summary>True while grounded; the contact point is one radius below the wheel's centre.</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit { point = transform.position - Vector3.up * radius };
			return isGrounded;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, centerOfMass;
		public float angularDrag = 0.05f, mass = 1;

		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider of an active object on a layer in the mask, within maxDistance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			direction = direction.normalized;
			foreach (GameObject o in EngineHost.objects)
			{
				if (!o.activeInHierarchy || (layerMask & (1 << o.layer)) == 0) continue;
				foreach (Component c in o.components)
				{
					if (!(c is Collider col) || !col.enabled) continue;
					float t = col.Hit(origin, direction);
					if (t >= 0 && t <= maxDistance && t < hitInfo.distance)
						hitInfo = new RaycastHit { distance = t, point = origin + direction * t, collider = col };
				}
			}
			return hitInfo.collider != null;
		}
	}
}
