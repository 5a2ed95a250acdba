// Stand-in for the Unity engine: 2D physics on axis-aligned boxes. Shapes do not rotate beyond the
// box around their turned corners; no friction, bounce or torque is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public int value
        {
            get
            {
                return mask;
            }
            set
            {
                mask = value;
            }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { mask = intVal };
        }
    }

    public class Collider2D : Behaviour
    {
        internal Vector2 offsetValue;

        /// <summary>Host side: a trigger reports contacts and is never solid.</summary>
        public bool isTrigger;

        public Vector2 offset
        {
            get
            {
                return offsetValue;
            }
            set
            {
                offsetValue = value;
            }
        }

        internal virtual Vector2 LocalSize
        {
            get
            {
                return Vector2.zero;
            }
        }

        internal virtual Vector2 LocalCenter
        {
            get
            {
                return offsetValue;
            }
        }

        public Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 s = transform.LossyScale;
                Vector2 c = LocalCenter;
                Vector2 size = LocalSize;
                Vector3 center = transform.position + r * new Vector3(c.x * s.x, c.y * s.y, 0);
                Vector3 ax = r * new Vector3(size.x * s.x, 0, 0);
                Vector3 ay = r * new Vector3(0, size.y * s.y, 0);
                return new Bounds(new Vector3(center.x, center.y, 0), new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x), Math.Abs(ax.y) + Math.Abs(ay.y), 0));
            }
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            Bounds b = bounds;
            return new Vector2(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y));
        }

        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal bool Live
        {
            get
            {
                return IsActiveAndEnabled;
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        internal Vector2 sizeValue = new Vector2(1, 1);

        public Vector2 size
        {
            get
            {
                return sizeValue;
            }
            set
            {
                sizeValue = value;
            }
        }

        internal override Vector2 LocalSize
        {
            get
            {
                return sizeValue;
            }
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        /// <summary>Host side: the points of the edge; the collider is the box around them.</summary>
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override Vector2 LocalSize
        {
            get
            {
                Extent(out Vector2 min, out Vector2 max);
                return new Vector2(max.x - min.x, max.y - min.y);
            }
        }

        internal override Vector2 LocalCenter
        {
            get
            {
                Extent(out Vector2 min, out Vector2 max);
                return new Vector2(offsetValue.x + (min.x + max.x) / 2, offsetValue.y + (min.y + max.y) / 2);
            }
        }

        void Extent(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }
    }

    /// <summary>
    /// Only the other game object is carried here; Unity's Collision2D also gives the colliders,
    /// the contact points and the relative velocity.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public sealed class PhysicsMaterial2D : Object
    {
        public float friction { get; set; } = 0.4f;
        public float bounciness { get; set; }
    }

    public sealed class Rigidbody2D : Component
    {
        internal Vector2? moveTo;

        public RigidbodyType2D bodyType { get; set; }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float drag { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        /// <summary>An impulse: every body has a mass of 1.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = velocity + force;
        }

        public void MovePosition(Vector2 position)
        {
            moveTo = position;
        }
    }

    public class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        const float Touch = 0.001f;

        static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static readonly Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static void Reset()
        {
            ignoredPairs.Clear();
            ignoredLayers.Clear();
            contacts.Clear();
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore)
            {
                ignoredPairs.Add((collider1, collider2));
                ignoredPairs.Add((collider2, collider1));
            }
            else
            {
                ignoredPairs.Remove((collider1, collider2));
                ignoredPairs.Remove((collider2, collider1));
            }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        static bool Ignored(Collider2D a, Collider2D b)
        {
            return ignoredPairs.Contains((a, b)) || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer));
        }

        static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject g in Host.Objects())
            {
                if ((layerMask & (1 << g.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider2D c in g.GetComponents<Collider2D>())
                {
                    if (c.Live)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        // Queries: triggers included, nearest first. An overlap query hits what it touches; a cast hits what it
        // meets on its way, from distance 0 where it starts touching.

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = Cast(origin, Vector2.zero, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>
        /// The angle argument is ignored here and in BoxCastAll, so the box is never turned; Unity
        /// rotates the cast box by it.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance)
        {
            return BoxCast(origin, size, angle, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = Cast(origin, size, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance)
        {
            return Cast(origin, size, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, size, direction, distance, layerMask);
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 center = new Vector2((pointA.x + pointB.x) / 2, (pointA.y + pointB.y) / 2);
            Vector2 size = new Vector2(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y));
            return OverlapBox(center, size, 0, layerMask);
        }

        /// <summary>
        /// The angle is ignored here, unlike Unity, which turns the box before testing the overlap.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            RaycastHit2D[] hits = Cast(point, size, Vector2.zero, 0, layerMask);
            return hits.Length > 0 ? hits[0].collider : null;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return OverlapBox(point, Vector2.zero, 0, layerMask);
        }

        /// <summary>Sweeps a box (a point when size is zero) along a direction: each collider's box grown by half the
        /// swept box is cut by the ray of the centre.</summary>
        static RaycastHit2D[] Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 d = length > 0 ? new Vector2(direction.x / length, direction.y / length) : Vector2.zero;
            if (float.IsInfinity(distance))
            {
                // An infinite distance is cut to a million units here; Unity casts without that
                // limit.
                distance = 1e6f;
            }
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float minX = b.min.x - size.x / 2, maxX = b.max.x + size.x / 2;
                float minY = b.min.y - size.y / 2, maxY = b.max.y + size.y / 2;
                float enter = 0, exit = distance;
                bool sweep = distance > 0 && (d.x != 0 || d.y != 0);
                if (!Slab(origin.x, d.x, minX, maxX, sweep, ref enter, ref exit) || !Slab(origin.y, d.y, minY, maxY, sweep, ref enter, ref exit))
                {
                    continue;
                }
                // As with the project's "Queries Start In Colliders" off, a sweep passes over what it starts inside;
                // one that starts within the contact margin of a face it moves into is on that surface.
                bool surface = d.x > 0 && origin.x < minX + Touch || d.x < 0 && origin.x > maxX - Touch || d.y > 0 && origin.y < minY + Touch || d.y < 0 && origin.y > maxY - Touch;
                if (sweep && origin.x > minX && origin.x < maxX && origin.y > minY && origin.y < maxY && !surface)
                {
                    continue;
                }
                Vector2 at = new Vector2(origin.x + d.x * enter, origin.y + d.y * enter);
                hits.Add(new RaycastHit2D { collider = c, distance = enter, point = c.ClosestPoint(at) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>Cuts the ray by one axis of a box. A sweep that only touches a box, sliding along it or leaving
        /// it, does not hit it; an overlap query hits what it touches.</summary>
        static bool Slab(float origin, float d, float min, float max, bool sweep, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                return sweep ? origin > min && origin < max : origin >= min && origin <= max;
            }
            float t1 = (min - origin) / d, t2 = (max - origin) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return sweep ? enter < exit : enter <= exit;
        }

        // The fixed step: bodies move, dynamic ones are pushed out of what is solid, then contacts are sent.

        internal static void Simulate(float dt)
        {
            List<Collider2D> all = Colliders(~0);
            Dictionary<Collider2D, Bounds> swept = new Dictionary<Collider2D, Bounds>();
            foreach (GameObject g in Host.Objects())
            {
                Rigidbody2D body = g.GetComponent<Rigidbody2D>();
                if (body == null || !g.activeInHierarchy)
                {
                    continue;
                }
                if (body.moveTo.HasValue)
                {
                    Vector3 p = body.transform.position;
                    body.transform.position = new Vector3(body.moveTo.Value.x, body.moveTo.Value.y, p.z);
                    body.moveTo = null;
                }
                Vector2 v = body.velocity;
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    // Gravity is fixed at 9.81 downward here; Unity reads the settable
                    // Physics2D.gravity, which has that value by default.
                    v.y -= 9.81f * body.gravityScale * dt;
                    v = v * (1 / (1 + body.drag * dt));
                }
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                {
                    v.x = 0;
                }
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
                {
                    v.y = 0;
                }
                body.velocity = v;
                Collider2D[] own = body.GetComponents<Collider2D>();
                Bounds[] before = System.Array.ConvertAll(own, c => c.bounds);
                Move(body, all, new Vector2(v.x * dt, 0));
                Move(body, all, new Vector2(0, v.y * dt));
                for (int i = 0; i < own.Length; i++)
                {
                    Bounds after = own[i].bounds;
                    Vector3 min = new Vector3(Math.Min(before[i].min.x, after.min.x), Math.Min(before[i].min.y, after.min.y), 0);
                    Vector3 max = new Vector3(Math.Max(before[i].max.x, after.max.x), Math.Max(before[i].max.y, after.max.y), 0);
                    swept[own[i]] = new Bounds((min + max) * 0.5f, max - min);
                }
            }
            UpdateContacts(all, swept);
        }

        /// <summary>Moves a body along one axis; a dynamic one is then pushed back out of the solid colliders of
        /// other objects.</summary>
        static void Move(Rigidbody2D body, List<Collider2D> all, Vector2 step)
        {
            if (step.x == 0 && step.y == 0)
            {
                return;
            }
            Transform t = body.transform;
            t.position = t.position + (Vector3)step;
            if (body.bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            foreach (Collider2D own in body.GetComponents<Collider2D>())
            {
                if (!own.Live || own.isTrigger)
                {
                    continue;
                }
                foreach (Collider2D other in all)
                {
                    Rigidbody2D otherBody = other.Body;
                    if (other.isTrigger || !other.Live || otherBody == body || Ignored(own, other))
                    {
                        continue;
                    }
                    // Boxes cross when each reaches past the other's near side, which an edge of no thickness
                    // does too.
                    Bounds a = own.bounds, b = other.bounds;
                    const float e = Touch / 10;
                    if (a.min.x >= b.max.x - e || b.min.x >= a.max.x - e || a.min.y >= b.max.y - e || b.min.y >= a.max.y - e)
                    {
                        continue;
                    }
                    // Out along the shallower way, and the velocity into the obstacle stops.
                    float[] pushes = { b.min.x - a.max.x, b.max.x - a.min.x, b.min.y - a.max.y, b.max.y - a.min.y };
                    int way = 0;
                    for (int i = 1; i < 4; i++)
                    {
                        if (Math.Abs(pushes[i]) < Math.Abs(pushes[way]))
                        {
                            way = i;
                        }
                    }
                    Vector2 v = body.velocity;
                    if (way < 2)
                    {
                        t.position = t.position + new Vector3(pushes[way], 0, 0);
                        body.velocity = new Vector2(v.x * pushes[way] < 0 ? 0 : v.x, v.y);
                    }
                    else
                    {
                        t.position = t.position + new Vector3(0, pushes[way], 0);
                        body.velocity = new Vector2(v.x, v.y * pushes[way] < 0 ? 0 : v.y);
                    }
                }
            }
        }

        /// <summary>A moving collider meets what its whole step passed over, so fast bodies do not pass through.</summary>
        static bool Touching(Collider2D a, Collider2D b, Dictionary<Collider2D, Bounds> swept)
        {
            if (!a.Live || !b.Live || a.gameObject == b.gameObject || Ignored(a, b))
            {
                return false;
            }
            Rigidbody2D bodyA = a.Body, bodyB = b.Body;
            if (bodyA == null && bodyB == null || bodyA == bodyB)
            {
                return false;
            }
            if (!a.isTrigger && !b.isTrigger && (bodyA == null || bodyA.bodyType != RigidbodyType2D.Dynamic) && (bodyB == null || bodyB.bodyType != RigidbodyType2D.Dynamic))
            {
                return false;
            }
            Bounds x = swept.TryGetValue(a, out Bounds sa) ? sa : a.bounds, y = swept.TryGetValue(b, out Bounds sb) ? sb : b.bounds;
            return x.min.x <= y.max.x + Touch && y.min.x <= x.max.x + Touch && x.min.y <= y.max.y + Touch && y.min.y <= x.max.y + Touch;
        }

        static void UpdateContacts(List<Collider2D> all, Dictionary<Collider2D, Bounds> swept)
        {
            Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (Touching(all[i], all[j], swept))
                    {
                        now[(all[i], all[j])] = all[i].isTrigger || all[j].isTrigger;
                    }
                }
            }
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> contact in now)
            {
                Notify(contact.Key, contact.Value, contacts.ContainsKey(contact.Key) ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> contact in new List<KeyValuePair<(Collider2D, Collider2D), bool>>(contacts))
            {
                if (!now.ContainsKey(contact.Key))
                {
                    Notify(contact.Key, contact.Value, "Exit");
                }
            }
            contacts.Clear();
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> contact in now)
            {
                contacts[contact.Key] = contact.Value;
            }
        }

        /// <summary>A collider was disabled, deactivated or destroyed: the contacts it ends are sent their Exit.</summary>
        internal static void Removed()
        {
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> contact in new List<KeyValuePair<(Collider2D, Collider2D), bool>>(contacts))
            {
                if (!contact.Key.Item1.Live || !contact.Key.Item2.Live)
                {
                    contacts.Remove(contact.Key);
                    Notify(contact.Key, contact.Value, "Exit");
                }
            }
        }

        static void Notify((Collider2D, Collider2D) pair, bool trigger, string phase)
        {
            Collider2D a = pair.Item1, b = pair.Item2;
            if (trigger)
            {
                Host.SendTo(a.gameObject, "OnTrigger" + phase + "2D", b);
                Host.SendTo(b.gameObject, "OnTrigger" + phase + "2D", a);
            }
            else
            {
                Host.SendTo(a.gameObject, "OnCollision" + phase + "2D", new Collision2D(b.gameObject));
                Host.SendTo(b.gameObject, "OnCollision" + phase + "2D", new Collision2D(a.gameObject));
            }
        }
    }
}
