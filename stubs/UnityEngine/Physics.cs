// Stand-in for the Unity engine: colliders, raycasts against BoxColliders, Rigidbody,
// CharacterController and the collision and trigger messages. No physics simulation runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        internal class Contact { public Collider trigger, other; }
        internal static List<Contact> contacts = new List<Contact>();

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static void Send(Collider trigger, Collider other, string message)
        {
            trigger.gameObject.SendMessage(message, other);
            other.gameObject.SendMessage(message, trigger);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            Vector3 dir = direction.normalized;
            // Only enabled BoxColliders are tested, and there is no layer mask. Unity's Raycast
            // tests every collider type.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled) continue;
                Quaternion inverse = Quaternion.Inverse(box.transform.rotation);
                Vector3 o = inverse * (origin - box.transform.position) - box.center, d = inverse * dir;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float half = box.size[axis] / 2, oa = o[axis], da = d[axis];
                    if (Math.Abs(da) < 1e-8f) { miss = oa < -half || oa > half; continue; }
                    float t1 = (-half - oa) / da, t2 = (half - oa) / da;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || near > far || near < 0 || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { point = origin + dir * near, distance = near, collider = box };
            }
            return hitInfo.collider != null;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class WheelCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        /// <summary>
        /// The velocity changes at once by force / mass * fixedDeltaTime. Unity applies the force
        /// during the next physics step instead.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    /// <summary>Move moves the transform; a move down onto the top of a BoxCollider stops there and grounds it.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            Vector3 from = transform.position, to = from + motion;
            isGrounded = false;
            // Only a downward move onto the top face of a solid BoxCollider is handled. Unlike in
            // Unity, sideways and upward moves pass through every collider.
            if (motion.y < 0)
                foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled && !b.isTrigger))
                {
                    Vector3 c = box.transform.position + box.center, half = box.size / 2;
                    float top = c.y + half.y;
                    if (Math.Abs(to.x - c.x) > half.x || Math.Abs(to.z - c.z) > half.z) continue;
                    if (from.y >= top - 0.01f && to.y < top)
                    {
                        to.y = top;
                        isGrounded = true;
                    }
                }
            transform.position = to;
            velocity = Time.deltaTime > 0 ? (to - from) / Time.deltaTime : Vector3.zero;
        }
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }
}
