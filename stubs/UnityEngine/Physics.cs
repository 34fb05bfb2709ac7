// Stand-in for the Unity engine (UnityEngine): raycasts, colliders, rigidbodies, collisions and wheel colliders.
// Not Unity's code; written from what the game's scripts call.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Casts the ray against the enabled box and sphere colliders of active objects whose layer is
        /// in the mask (triggers included, as Unity's default), and reports the nearest hit.
        /// A collider that holds the ray's origin is not hit, as in Unity.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float distance;
                if (collider.Raycast(ray, out distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo.point = ray.GetPoint(distance);
                    hitInfo.distance = distance;
                    hitInfo.collider = collider;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// How far along the ray (with a unit direction) it enters this collider; only shapes with a
        /// volume (box, sphere) can be hit, and not from inside.
        /// </summary>
        internal virtual bool Raycast(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    /// <summary>
    /// A box of the given size around center, in the object's own space (moved, turned and scaled with it).
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0f;
            // Into the box's own space: undo position and rotation, then scale. Distances along the
            // ray stay the same parameter t, since the change is affine.
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 scale = transform.lossyScale;
            Vector3 origin = Divide(inverse * (ray.origin - transform.position), scale) - center;
            Vector3 direction = Divide(inverse * ray.direction, scale);
            Vector3 half = size * 0.5f;

            // Slabs: the ray is inside the box between the last entry and the first exit over the three axes.
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < -half[axis] || origin[axis] > half[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half[axis] - origin[axis]) / direction[axis];
                float t2 = (half[axis] - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || enter < 0f)
            {
                return false;
            }
            distance = enter;
            return true;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        }
    }

    /// <summary>
    /// A ball around center (in the object's space); its radius grows with the object's largest scale.
    /// </summary>
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 scale = transform.lossyScale;
            float worldRadius = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 worldCenter = transform.TransformPoint(center);

            // |origin + t*direction - centre|² = r², with a unit direction.
            Vector3 offset = ray.origin - worldCenter;
            float b = Vector3.Dot(offset, ray.direction);
            float c = offset.sqrMagnitude - worldRadius * worldRadius;
            float discriminant = b * b - c;
            if (c <= 0f || discriminant < 0f)
            {
                return false;
            }
            float enter = -b - (float)Math.Sqrt(discriminant);
            if (enter < 0f)
            {
                return false;
            }
            distance = enter;
            return true;
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>
    /// A body moved by its velocity each fixed step. There is no ground or collision response here,
    /// so there is no gravity either (a car would fall forever); a force changes the velocity at once
    /// and turns nothing (no torque).
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
            }
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            velocity *= 1f / (1f + drag * dt);
            transform.position += velocity * dt;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    /// <summary>
    /// What OnCollisionEnter receives: the object touched and where.
    /// </summary>
    public class Collision
    {
        private readonly ContactPoint[] m_Contacts;

        internal Collision(GameObject gameObject, Vector3 point)
        {
            this.gameObject = gameObject;
            m_Contacts = new[] { new ContactPoint { point = point } };
        }

        public GameObject gameObject { get; private set; }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }

    [Serializable]
    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    /// <summary>
    /// Wheel settings only; the wheel drives nothing here (the car controller stand-in moves the body).
    /// </summary>
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float brakeTorque;
    }
}
