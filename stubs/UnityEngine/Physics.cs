// Stand-in for the Unity engine's Physics (UnityEngine): a ray hits the box colliders of active objects.
// Trigger messages are sent: box colliders that overlap tell the scripts on their objects
// (OnTriggerEnter, OnTriggerStay, OnTriggerExit with the other collider).
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Answers raycasts and sends trigger messages using box colliders alone. SendTriggers runs
    /// once a frame and compares this frame's overlapping pairs with last frame's set to choose
    /// Enter, Stay or Exit.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly string[] TriggerMessages = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };
        // Pairs (collider whose object has a trigger script, collider it overlaps) as of the last frame.
        private static HashSet<(BoxCollider, BoxCollider)> _touching = new HashSet<(BoxCollider, BoxCollider)>();

        // The nearest enabled box collider of an active object on the mask's layers that the ray enters.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            foreach (Component c in EngineLoop.components)
            {
                if (c is BoxCollider b && !b.destroyed && b.enabled && b.go.activeInHierarchy && (layerMask & (1 << b.go.layer)) != 0
                    && Enters(ray, b.bounds, out float distance) && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = b, distance = distance, point = ray.GetPoint(distance) };
                }
            }
            return hitInfo.collider != null;
        }

        // Slab test: where the ray enters the box (0 when it starts inside).
        private static bool Enters(Ray ray, Bounds box, out float distance)
        {
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { box.min.x, box.min.y, box.min.z };
            float[] hi = { box.max.x, box.max.y, box.max.z };
            // A ray that starts inside a box hits it here at distance 0, unlike Unity, where a
            // raycast does not detect colliders its origin lies inside.
            float near = 0f;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / direction[i];
                float t2 = (hi[i] - origin[i]) / direction[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }

        // Run by the frame loop before Update, where the engine steps its physics.
        internal static void SendTriggers()
        {
            var boxes = new List<BoxCollider>();
            foreach (Component c in EngineLoop.components)
            {
                if (c is BoxCollider b && !b.destroyed && b.enabled && b.go.activeInHierarchy)
                {
                    boxes.Add(b);
                }
            }
            var touching = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider receiver in boxes)
            {
                // Here overlap alone sends the messages, whatever isTrigger is and with no
                // Rigidbody, unlike Unity, which needs a trigger collider and a Rigidbody.
                if (!HasTriggerScript(receiver.go))
                {
                    continue;
                }
                Bounds own = receiver.bounds;
                foreach (BoxCollider other in boxes)
                {
                    if (other != receiver && own.Intersects(other.bounds))
                    {
                        touching.Add((receiver, other));
                    }
                }
            }
            foreach (var pair in touching)
            {
                Send(pair.Item1, _touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair.Item2);
            }
            foreach (var pair in _touching)
            {
                if (!touching.Contains(pair) && Object.IsAlive(pair.Item1) && pair.Item1.go.activeInHierarchy)
                {
                    Send(pair.Item1, "OnTriggerExit", pair.Item2);
                }
            }
            _touching = touching;
        }

        private static bool HasTriggerScript(GameObject go)
        {
            foreach (Component c in go.components)
            {
                foreach (string message in TriggerMessages)
                {
                    if (c is MonoBehaviour && LifeCycle.FindMethod(c.GetType(), message, typeof(Collider)) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void Send(BoxCollider receiver, string message, Collider other)
        {
            foreach (Component c in receiver.go.components.ToArray())
            {
                MethodInfo m = c is MonoBehaviour && !c.destroyed ? LifeCycle.FindMethod(c.GetType(), message, typeof(Collider)) : null;
                if (m != null)
                {
                    LifeCycle.Invoke(c, m, new object[] { other });
                }
            }
        }
    }
}
