// Stand-in for the Unity engine's 2D physics: circle colliders, overlap queries by layer, velocity-only bodies.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Overlap(layerMask, minDepth, maxDepth, (center, r) => (center - point).sqrMagnitude <= (radius + r) * (radius + r));
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            float sin = Mathf.Sin(-angle * Mathf.Deg2Rad);
            float cos = Mathf.Cos(-angle * Mathf.Deg2Rad);
            Vector2 half = size / 2f;
            return Overlap(layerMask, minDepth, maxDepth, (center, r) =>
            {
                Vector2 d = center - point;
                var local = new Vector2(d.x * cos - d.y * sin, d.x * sin + d.y * cos);
                var closest = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
                return (local - closest).sqrMagnitude <= r * r;
            });
        }

        struct Circle
        {
            public CircleCollider2D collider;
            public Vector3 position;
            public float radius;
        }

        static readonly List<Circle> s_Circles = new List<Circle>();
        internal static int s_SyncedFrame = -1;

        // As Unity's physics world, the colliders' places are synced once a frame, not at each query.
        static void Sync()
        {
            if (s_SyncedFrame == Time.frameCount)
            {
                return;
            }
            s_SyncedFrame = Time.frameCount;
            s_Circles.Clear();
            foreach (GameObject go in Host.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    // Only CircleCollider2D components are gathered here, so any other Collider2D
                    // never turns up in an overlap query, unlike Unity, which tests colliders of
                    // every shape.
                    if (c is CircleCollider2D circle)
                    {
                        Vector3 scale = circle.transform.lossyScale;
                        s_Circles.Add(new Circle { collider = circle, position = circle.transform.position, radius = circle.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) });
                    }
                }
            }
        }

        static Collider2D[] Overlap(int layerMask, float minDepth, float maxDepth, System.Func<Vector2, float, bool> touches)
        {
            Sync();
            var found = new List<Collider2D>();
            foreach (Circle circle in s_Circles)
            {
                GameObject go = circle.collider.gameObject;
                if ((layerMask & (1 << go.layer)) == 0 || circle.collider.m_Destroyed || !circle.collider.enabled || !go.activeSelf || circle.position.z < minDepth || circle.position.z > maxDepth)
                {
                    continue;
                }
                if (touches(circle.position, circle.radius))
                {
                    found.Add(circle.collider);
                }
            }
            return found.ToArray();
        }

        // One fixed step: every simulated, awake body on an active object moves by its velocity.
        internal static void Step(float dt)
        {
            s_SyncedFrame = -1;
            foreach (GameObject go in Host.Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null && body.simulated && !body.IsSleeping())
                {
                    // No gravity, drag or collision response is applied, unlike Unity, where a
                    // dynamic body also falls under Physics2D.gravity scaled by its gravityScale.
                    body.transform.position += (Vector3)(body.velocity * dt);
                }
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public sealed class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        bool m_Sleeping;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                if (value.sqrMagnitude > 0f)
                {
                    m_Sleeping = false;
                }
            }
        }

        public float mass { get; set; } = 1f;

        public bool simulated { get; set; } = true;

        // A force for one fixed step, as Unity's default ForceMode2D.Force.
        public void AddForce(Vector2 force)
        {
            m_Sleeping = false;
            // The velocity changes at once, whereas Unity applies an added force during the next
            // physics step, so velocity read right after this call differs from Unity.
            m_Velocity += force / mass * Time.fixedDeltaTime;
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = Vector2.zero;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
        }

        public bool IsSleeping()
        {
            return m_Sleeping;
        }
    }
}
