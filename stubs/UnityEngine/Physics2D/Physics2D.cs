// Stand-in for Unity's 2D physics (Unity engine, not rebuilt): the least that lets the ball play. Bodies move by
// their velocity each fixed step; a dynamic body's first contact with a solid collider reflects its velocity on the
// contact normal and sends OnCollisionEnter2D to both objects; triggers send OnTriggerEnter2D/Stay2D/Exit2D.
// Circles are circles; any other collider is its (rotated) box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;

        public bool simulated { get; set; } = true;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>
        /// Mass is taken as 1 in both modes here, and Force changes the velocity at once by force
        /// times fixedDeltaTime; Unity divides by the body's mass and applies a Force during the
        /// next simulation step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center => transform.TransformPoint(offset);

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (var other in Physics2D.Colliders())
            {
                if (count >= results.Length) break;
                if (other == this || !contactFilter.Accepts(other) || !Physics2D.Overlap(this, other, out _, out _)) continue;
                results[count++] = other;
            }
            return count;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }

        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;

        public ContactPoint2D[] contacts { get; internal set; }


    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }

        public Vector2 normal { get; internal set; }

        public float distance { get; internal set; }

        public float fraction { get; internal set; }

        public Collider2D collider { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        internal bool Accepts(Collider2D c) =>
            (useTriggers || !c.isTrigger) && (!useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0);
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        /// <summary>The layer collision matrix of the project settings.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add((layer1, layer2));
                ignoredLayers.Add((layer2, layer1));
            }
            else
            {
                ignoredLayers.Remove((layer1, layer2));
                ignoredLayers.Remove((layer2, layer1));
            }
        }

        internal static IEnumerable<Collider2D> Colliders() =>
            EngineLoop.AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.Live);

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            int count = 0;
            foreach (var c in Colliders())
            {
                if (count >= results.Length) break;
                if (!Accept(c, layerMask)) continue;
                if (Penetration(point, radius, c, out _) > 0f) results[count++] = c;
            }
            return count;
        }

        /// <summary>The first collider, triggers too, that holds the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Colliders().FirstOrDefault(c => Accept(c, layerMask) && Penetration(point, 0.0001f, c, out _) > 0f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new RaycastHit2D[1];
            return RaycastNonAlloc(origin, direction, hits, distance, layerMask) > 0 ? hits[0] : default;
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var found = new List<RaycastHit2D>();
            Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            foreach (var c in Colliders())
            {
                if (!Accept(c, layerMask)) continue;
                if (Ray(origin, dir, distance, c, out var hit)) found.Add(hit);
            }
            int count = 0;
            foreach (var hit in found.OrderBy(h => h.distance))
            {
                if (count >= results.Length) break;
                results[count++] = hit;
            }
            return count;
        }

        private static bool Accept(Collider2D c, int layerMask) =>
            (layerMask & (1 << c.gameObject.layer)) != 0;

        // A box in world space: centre, half extents and the rotation about z.
        private static void Box(Collider2D c, out Vector2 center, out Vector2 half, out Quaternion rotation)
        {
            Vector3 s = c.transform.lossyScale;
            Vector2 size = c is BoxCollider2D b ? b.size : Vector2.one;
            center = c.Center;
            half = new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
            rotation = Quaternion.Euler(0f, 0f, c.transform.eulerAngles.z);
        }

        // How deep a circle reaches into a collider (> 0: they overlap) and the normal pointing from the collider to the circle.
        private static float Penetration(Vector2 point, float radius, Collider2D c, out Vector2 normal)
        {
            if (c is CircleCollider2D circle)
            {
                Vector2 d = point - circle.Center;
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : Vector2.up;
                return radius + circle.WorldRadius - dist;
            }
            Box(c, out var center, out var half, out var rot);
            Vector2 local = Quaternion.Inverse(rot) * (Vector3)(point - center);
            Vector2 clamped = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
            Vector2 localNormal;
            float depth;
            if (clamped == local)
            {
                float dx = half.x - Mathf.Abs(local.x), dy = half.y - Mathf.Abs(local.y);
                localNormal = dx < dy ? new Vector2(Mathf.Sign(local.x), 0f) : new Vector2(0f, Mathf.Sign(local.y));
                depth = radius + Mathf.Min(dx, dy);
            }
            else
            {
                Vector2 d = local - clamped;
                localNormal = d.normalized;
                depth = radius - d.magnitude;
            }
            normal = rot * (Vector3)localNormal;
            return depth;
        }

        // Overlap of two colliders and the normal pointing from b to a.
        internal static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            if (a is CircleCollider2D ca)
            {
                depth = Penetration(ca.Center, ca.WorldRadius, b, out normal);
                return depth > 0f;
            }
            if (b is CircleCollider2D cb)
            {
                depth = Penetration(cb.Center, cb.WorldRadius, a, out normal);
                normal = -normal;
                return depth > 0f;
            }
            // Two non-circle colliders are compared here as axis-aligned boxes, with the rotations
            // from Box dropped, whereas Unity tests their rotated shapes.
            Box(a, out var ac, out var ah, out _);
            Box(b, out var bc, out var bh, out _);
            Vector2 d = ac - bc;
            float ox = ah.x + bh.x - Mathf.Abs(d.x), oy = ah.y + bh.y - Mathf.Abs(d.y);
            normal = ox < oy ? new Vector2(Mathf.Sign(d.x), 0f) : new Vector2(0f, Mathf.Sign(d.y));
            depth = Mathf.Min(ox, oy);
            return ox > 0f && oy > 0f;
        }

        private static bool Ray(Vector2 origin, Vector2 dir, float distance, Collider2D c, out RaycastHit2D hit)
        {
            hit = default;
            if (Penetration(origin, 0f, c, out _) > 0f)
            {
                hit = new RaycastHit2D { point = origin, normal = -dir, distance = 0f, fraction = 0f, collider = c };
                return true;
            }
            if (dir == Vector2.zero) return false;
            float t;
            Vector2 n;
            if (c is CircleCollider2D circle)
            {
                Vector2 m = origin - circle.Center;
                float r = circle.WorldRadius, bq = Vector2.Dot(m, dir), cq = Vector2.Dot(m, m) - r * r;
                float disc = bq * bq - cq;
                if (disc < 0f) return false;
                t = -bq - Mathf.Sqrt(disc);
                if (t < 0f) return false;
                n = (origin + dir * t - circle.Center).normalized;
            }
            else
            {
                Box(c, out var center, out var half, out var rot);
                Quaternion inv = Quaternion.Inverse(rot);
                Vector2 o = inv * (Vector3)(origin - center), d = inv * (Vector3)dir;
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                Vector2 ln = Vector2.zero;
                for (int axis = 0; axis < 2; axis++)
                {
                    float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, h = axis == 0 ? half.x : half.y;
                    if (Mathf.Abs(da) < 1e-8f)
                    {
                        if (Mathf.Abs(oa) > h) return false;
                        continue;
                    }
                    float t1 = (-h - oa) / da, t2 = (h - oa) / da;
                    float enter = Mathf.Min(t1, t2), exit = Mathf.Max(t1, t2);
                    if (enter > tMin)
                    {
                        tMin = enter;
                        ln = axis == 0 ? new Vector2(-Mathf.Sign(da), 0f) : new Vector2(0f, -Mathf.Sign(da));
                    }
                    tMax = Mathf.Min(tMax, exit);
                }
                if (tMin > tMax || tMin < 0f) return false;
                t = tMin;
                n = rot * (Vector3)ln;
            }
            if (t > distance) return false;
            hit = new RaycastHit2D
            {
                point = origin + dir * t, normal = n, distance = t,
                fraction = float.IsInfinity(distance) ? 0f : t / distance, collider = c
            };
            return true;
        }

        internal static void Reset()
        {
            touching.Clear();
            triggers.Clear();
            ignoredLayers.Clear();
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var bodies = EngineLoop.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>())
                .Where(b => b != null && b.simulated && b.bodyType != RigidbodyType2D.Static).ToArray();
            var colliders = Colliders().ToArray();
            foreach (var body in bodies)
            {
                if (body.destroyed) continue;
                // Bodies move only by their velocity here, with no gravity, drag, mass or angular
                // motion. In Unity, a dynamic body also falls under Physics2D.gravity scaled by
                // its gravityScale.
                Vector2 move = body.velocity * dt;
                float step = body.GetComponentsInChildren<CircleCollider2D>().Select(c => c.WorldRadius).DefaultIfEmpty(0.25f).Min() * 0.5f;
                int substeps = Mathf.Clamp(Mathf.CeilToInt(move.magnitude / Mathf.Max(step, 0.01f)), 1, 20);
                for (int i = 0; i < substeps && !body.destroyed && body.gameObject.activeInHierarchy; i++)
                {
                    body.position += body.velocity * (dt / substeps);
                    Resolve(body, colliders);
                }
            }
            Contacts();
        }

        // Reflects a dynamic body off the solid colliders it reaches and pushes it out of them; a kinematic body passes
        // through and only its contacts are reported, as with full kinematic contacts.
        private static void Resolve(Rigidbody2D body, Collider2D[] colliders)
        {
            foreach (var own in body.GetComponentsInChildren<Collider2D>())
            {
                if (!own.Live || own.isTrigger) continue;
                foreach (var other in colliders)
                {
                    if (!other.Live || other.isTrigger || other.attachedRigidbody == body || Ignored(own, other)) continue;
                    if (!Overlap(own, other, out var normal, out var depth)) continue;
                    if (body.bodyType != RigidbodyType2D.Dynamic)
                    {
                        if (touching.Add((own, other))) SendCollision(own, other, normal);
                        continue;
                    }
                    body.position += normal * depth;
                    Vector2 v = body.velocity;
                    float dot = Vector2.Dot(v, normal);
                    // The bounce here fully mirrors the velocity on the normal, whatever the
                    // colliders are. In Unity the response depends on the colliders' physics
                    // materials, and with the default bounciness of 0 a body does not rebound.
                    if (dot < 0f) body.velocity = v - 2f * dot * normal;
                    if (touching.Add((own, other))) SendCollision(own, other, normal);
                }
            }
        }

        private static bool Ignored(Collider2D a, Collider2D b) => ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer));

        /// <summary>
        /// Only OnCollisionEnter2D is sent here, once per pair until Contacts finds the two
        /// colliders apart. Unity also sends OnCollisionStay2D on each step of contact and
        /// OnCollisionExit2D when the contact ends.
        /// </summary>
        private static void SendCollision(Collider2D own, Collider2D other, Vector2 normal)
        {
            Vector2 point = own.Center - normal * (own is CircleCollider2D c ? c.WorldRadius : 0f);
            var toOwn = new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
            var toOther = new Collision2D { collider = own, contacts = new[] { new ContactPoint2D { point = point, normal = -normal } } };
            EngineLoop.SendToObject(own.gameObject, "OnCollisionEnter2D", toOwn);
            EngineLoop.SendToObject(other.gameObject, "OnCollisionEnter2D", toOther);
        }

        // Ends contacts that no longer touch, and sends the trigger messages of the step.
        private static void Contacts()
        {
            var all = Colliders().ToArray();
            foreach (var pair in touching.ToArray())
            {
                if (!pair.Item1.Live || !pair.Item2.Live || !Overlap(pair.Item1, pair.Item2, out _, out _)) touching.Remove(pair);
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool moving = (ra != null && ra.bodyType != RigidbodyType2D.Static) || (rb != null && rb.bodyType != RigidbodyType2D.Static);
                    if (!moving || ra == rb || Ignored(a, b) || !Overlap(a, b, out _, out _)) continue;
                    now.Add((a, b));
                }
            }
            foreach (var pair in now)
            {
                string message = triggers.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                EngineLoop.SendToObject(pair.Item1.gameObject, message, pair.Item2);
                EngineLoop.SendToObject(pair.Item2.gameObject, message, pair.Item1);
            }
            foreach (var pair in triggers)
            {
                if (now.Contains(pair)) continue;
                if (pair.Item1.Live) EngineLoop.SendToObject(pair.Item1.gameObject, "OnTriggerExit2D", pair.Item2);
                if (pair.Item2.Live) EngineLoop.SendToObject(pair.Item2.gameObject, "OnTriggerExit2D", pair.Item1);
            }
            triggers = now;
        }

        private static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
    }
}
