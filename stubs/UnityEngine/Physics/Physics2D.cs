// Stand-in for UnityEngine.Physics2D (Unity engine): point/ray/circle queries against collider bounds, and the physics step
// that moves bodies and sends trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        sealed class Contact
        {
            internal Collider2D a, b;
            internal GameObject goA, goB;
            internal bool trigger, alive;
        }

        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) =>
                ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);

            public int GetHashCode((Collider2D, Collider2D) p) =>
                HashCode.Combine(RuntimeHelpers.GetHashCode(p.Item1), RuntimeHelpers.GetHashCode(p.Item2));
        }

        static readonly Dictionary<(Collider2D, Collider2D), Contact> contacts =
            new Dictionary<(Collider2D, Collider2D), Contact>(new PairComparer());
        static readonly List<Contact> contactOrder = new List<Contact>();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) => Cast(origin, 0f, direction, distance, layerMask);

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) => First(Cast(origin, radius, direction, distance, layerMask));

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            EngineLoop.ActiveComponents<Collider2D>().FirstOrDefault(c => InMask(c, layerMask) && c.OverlapPoint(point));

        static RaycastHit2D First(RaycastHit2D[] hits) => hits.Length > 0 ? hits[0] : default;

        static bool InMask(Collider2D collider, int layerMask) => (layerMask & (1 << collider.gameObject.layer)) != 0;

        /// <summary>
        /// Every collider is treated as its axis-aligned box, so a circle cast tests a box grown by
        /// the radius on each side and can hit corners sooner than a true circle would, whereas
        /// Unity casts against the exact collider shape.
        /// </summary>
        static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            foreach (var c in EngineLoop.ActiveComponents<Collider2D>())
            {
                if (!InMask(c, layerMask)) continue;
                c.Area(out var x0, out var y0, out var x1, out var y1);
                x0 -= radius;
                y0 -= radius;
                x1 += radius;
                y1 += radius;
                bool inside = origin.x >= x0 && origin.x <= x1 && origin.y >= y0 && origin.y <= y1;
                if (len < 1e-6f)
                {
                    if (radius > 0f ? inside : c.OverlapPoint(origin)) hits.Add(new RaycastHit2D(c, origin, new Vector2(0f, 0f), 0f));
                    continue;
                }
                float dx = direction.x / len, dy = direction.y / len;
                if (inside)
                {
                    hits.Add(new RaycastHit2D(c, origin, new Vector2(-dx, -dy), 0f));
                    continue;
                }
                if (!Slab(origin.x, dx, x0, x1, out var enterX, out var exitX) || !Slab(origin.y, dy, y0, y1, out var enterY, out var exitY))
                    continue;
                float enter = Math.Max(enterX, enterY), exit = Math.Min(exitX, exitY);
                if (enter > exit || enter < 0f || enter > distance) continue;
                var normal = enterX > enterY ? new Vector2(dx > 0f ? -1f : 1f, 0f) : new Vector2(0f, dy > 0f ? -1f : 1f);
                var point = new Vector2(origin.x + dx * enter - normal.x * radius, origin.y + dy * enter - normal.y * radius);
                hits.Add(new RaycastHit2D(c, point, normal, enter));
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float start, float dir, float min, float max, out float enter, out float exit)
        {
            if (Math.Abs(dir) < 1e-9f)
            {
                enter = float.NegativeInfinity;
                exit = float.PositiveInfinity;
                return start >= min && start <= max;
            }
            float t0 = (min - start) / dir, t1 = (max - start) / dir;
            enter = Math.Min(t0, t1);
            exit = Math.Max(t0, t1);
            return true;
        }

        /// <summary>
        /// Overlapping colliders are never pushed apart and no Stay messages are sent, whereas
        /// Unity separates non-trigger colliders and sends OnTriggerStay2D and OnCollisionStay2D
        /// while contact lasts.
        /// </summary>
        internal static void StepSimulation(float dt)
        {
            foreach (var body in EngineLoop.ActiveComponents<Rigidbody2D>().ToList()) body.Step(dt);

            var colliders = EngineLoop.ActiveComponents<Collider2D>().ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var areas = colliders.Select(c =>
            {
                c.Area(out var x0, out var y0, out var x1, out var y1);
                return (x0, y0, x1, y1);
            }).ToList();
            foreach (var contact in contactOrder) contact.alive = false;

            var entered = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                if (bodies[i] == null && bodies[j] == null || ReferenceEquals(bodies[i], bodies[j])) continue;
                var p = areas[i];
                var q = areas[j];
                if (!(p.x0 < q.x1 && q.x0 < p.x1 && p.y0 < q.y1 && q.y0 < p.y1)) continue;
                var key = (colliders[i], colliders[j]);
                if (contacts.TryGetValue(key, out var contact))
                {
                    contact.alive = true;
                    continue;
                }
                contact = new Contact
                {
                    a = colliders[i], b = colliders[j], goA = colliders[i].gameObject, goB = colliders[j].gameObject,
                    trigger = colliders[i].isTrigger || colliders[j].isTrigger, alive = true
                };
                contacts[key] = contact;
                contactOrder.Add(contact);
                entered.Add(contact);
            }

            var exited = contactOrder.Where(c => !c.alive).ToList();
            foreach (var contact in exited)
            {
                contacts.Remove((contact.a, contact.b));
                contactOrder.Remove(contact);
            }
            foreach (var contact in exited) Send(contact, "Exit");
            foreach (var contact in entered) Send(contact, "Enter");
        }

        static void Send(Contact contact, string phase)
        {
            if (contact.trigger)
            {
                if (contact.goA) contact.goA.SendMessageToScripts("OnTrigger" + phase + "2D", contact.b);
                if (contact.goB) contact.goB.SendMessageToScripts("OnTrigger" + phase + "2D", contact.a);
                return;
            }
            bool enter = phase == "Enter";
            if (contact.goA) contact.goA.SendMessageToScripts("OnCollision" + phase + "2D", Collision(contact.b, contact.a, enter));
            if (contact.goB) contact.goB.SendMessageToScripts("OnCollision" + phase + "2D", Collision(contact.a, contact.b, enter));
        }

        static Collision2D Collision(Collider2D other, Collider2D self, bool withContact)
        {
            if (!withContact) return new Collision2D(other, new ContactPoint2D[0]);
            self.Area(out var ax0, out var ay0, out var ax1, out var ay1);
            other.Area(out var bx0, out var by0, out var bx1, out var by1);
            float ox0 = Math.Max(ax0, bx0), ox1 = Math.Min(ax1, bx1), oy0 = Math.Max(ay0, by0), oy1 = Math.Min(ay1, by1);
            Vector2 normal = ox1 - ox0 < oy1 - oy0
                ? new Vector2(ax0 + ax1 >= bx0 + bx1 ? 1f : -1f, 0f)
                : new Vector2(0f, ay0 + ay1 >= by0 + by1 ? 1f : -1f);
            var point = new Vector2((ox0 + ox1) * 0.5f, (oy0 + oy1) * 0.5f);
            return new Collision2D(other, new[] { new ContactPoint2D(point, normal) });
        }

        internal static void ResetState()
        {
            contacts.Clear();
            contactOrder.Clear();
        }
    }
}
