// Stand-in for Unity's physics (UnityEngine), not Unity itself: bodies move by their velocity on
// their free axes and stay above the ground at y = 0; colliders are boxes that raise trigger
// messages and answer raycasts; the camera casts along +z from the point touched.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity;
        public RigidbodyConstraints constraints;

        internal void Move()
        {
            var position = transform.position;
            var move = velocity * PlayerLoop.step;
            if ((constraints & RigidbodyConstraints.FreezePositionX) == 0) position.x += move.x;
            if ((constraints & RigidbodyConstraints.FreezePositionY) == 0) position.y = Math.Max(0, position.y + move.y);
            if ((constraints & RigidbodyConstraints.FreezePositionZ) == 0) position.z += move.z;
            transform.position = position;
        }
    }

    /// <summary>A box of the given size around its object.</summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(a[axis] - b[axis]) >= (size[axis] + other.size[axis]) / 2) return false;
            }
            return true;
        }

        /// <summary>The distance along the ray at which it enters the box, or null.</summary>
        internal float? Cross(Ray ray, float maxDistance)
        {
            float near = 0, far = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis], direction = ray.direction[axis];
                float low = transform.position[axis] - size[axis] / 2, high = low + size[axis];
                if (direction == 0)
                {
                    if (origin < low || origin > high) return null;
                    continue;
                }
                float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return null;
            }
            return near;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    /// <summary>The screen is the world's x-y plane, seen from the camera along +z.</summary>
    public class Camera : Component
    {
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (var collider in PlayerLoop.Active<Collider>())
            {
                var distance = collider.Cross(ray, maxDistance);
                if (distance < nearest)
                {
                    nearest = distance.Value;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter on the first step of each overlap that
        /// involves a trigger and OnTriggerStay on every step of it, to both objects' scripts.
        /// </summary>
        internal static void Step()
        {
            PlayerLoop.Active<Rigidbody>().ForEach(body => body.Move());
            var colliders = PlayerLoop.Active<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        Tell(a, "OnTriggerEnter", b);
                        Tell(b, "OnTriggerEnter", a);
                    }
                    Tell(a, "OnTriggerStay", b);
                    Tell(b, "OnTriggerStay", a);
                }
            }
            touching = now;
        }

        private static void Tell(Collider to, string message, Collider other)
        {
            foreach (var script in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (to.gameObject.activeInHierarchy) PlayerLoop.Send(script, message, other);
            }
        }
    }
}
