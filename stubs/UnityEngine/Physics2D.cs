// Stand-in for the game engine's 2D physics: gravity, rigid bodies (dynamic or kinematic), box,
// circle and capsule colliders (all as axis-aligned boxes), a fixed step that moves the bodies, lands
// a falling dynamic body on top of a solid collider (vertical speed exactly 0), and the
// OnCollisionEnter2D / OnTriggerEnter2D messages once per new contact. No rotation; friction
// only slows a body sliding on what it stands on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        const float Touch = 0.01f, Friction = 0.4f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> handlers = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>One fixed step (the engine calls it after the scripts' FixedUpdate).</summary>
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c.destroyed) continue;
                    if (c is Rigidbody2D rb) bodies.Add(rb);
                    else if (c is Collider2D col && col.enabled) { col.body = BodyOf(col.transform); colliders.Add(col); }
                }
            }

            foreach (Rigidbody2D rb in bodies)
            {
                rb.previous = rb.transform.position;
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * (rb.gravityScale * dt);
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity.x = 0;
                rb.transform.position += new Vector3(rb.velocity.x * dt, rb.velocity.y * dt, 0);
            }

            // Landings: against the ground (kinematic and static) first, then on other dynamic bodies.
            for (int pass = 0; pass < 2; pass++)
                foreach (Collider2D a in colliders)
                {
                    if (a.isTrigger || !Dynamic(a)) continue;
                    foreach (Collider2D b in colliders)
                    {
                        if (b.isTrigger || b.body == a.body || Dynamic(b) != (pass == 1)) continue;
                        Area ra = a.Box(), rb = b.Box();
                        if (!Touching(ra, rb) || a.body.velocity.y > 0) continue;
                        float prevBottom = ra.yMin + a.body.previous.y - a.body.transform.position.y;
                        if (prevBottom < rb.yMax - Touch) continue;
                        Vector3 p = a.body.transform.position;
                        a.body.transform.position = new Vector3(p.x, p.y + rb.yMax - ra.yMin, p.z);
                        a.body.velocity.y = 0;
                        // Friction (the engine's default 0.4) slows sliding along the support.
                        float along = a.body.velocity.x - (b.body != null ? b.body.velocity.x : 0);
                        float slow = Math.Min(Math.Abs(along), Friction * gravity.magnitude * a.body.gravityScale * dt);
                        a.body.velocity.x -= Math.Sign(along) * slow;
                    }
                }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.body == b.body && a.body != null) continue;
                    if (!Dynamic(a) && !Dynamic(b)) continue;
                    if (!Touching(a.Box(), b.Box())) continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b))) entered.Add((a, b));
                }
            contacts = now;

            foreach ((Collider2D a, Collider2D b) in entered)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a, b, trigger);
                Send(b, a, trigger);
            }
        }

        static Rigidbody2D BodyOf(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t.gameObject.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
            return null;
        }

        static bool Dynamic(Collider2D c) { return c.body != null && c.body.bodyType == RigidbodyType2D.Dynamic; }

        /// <summary>Overlapping across, and overlapping or just touching up and down.</summary>
        static bool Touching(Area a, Area b)
        {
            return Math.Min(a.xMax, b.xMax) - Math.Max(a.xMin, b.xMin) > 0
                && Math.Min(a.yMax, b.yMax) - Math.Max(a.yMin, b.yMin) > -Touch;
        }

        /// <summary>Tells own's object and its body's object about the contact with other.</summary>
        static void Send(Collider2D own, Collider2D other, bool trigger)
        {
            object arg = trigger ? other : (object)new Collision2D { collider = other, rigidbody = other.body };
            GameObject first = own.gameObject, second = own.body != null ? own.body.gameObject : null;
            foreach (GameObject go in new[] { first, second == first ? null : second })
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.awoken || !go.activeInHierarchy) continue;
                    MethodInfo m = Handler(mb.GetType(), trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", arg.GetType());
                    m?.Invoke(mb, new[] { arg });
                }
            }
        }

        static MethodInfo Handler(Type type, string name, Type argType)
        {
            if (handlers.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { argType }, null);
            return handlers[(type, name)] = found;
        }
    }

    /// <summary>
    /// No Static value here, unlike the engine's RigidbodyType2D, which has Dynamic, Kinematic and
    /// Static.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic }

    /// <summary>
    /// No FreezePositionY (2) here, unlike the engine's flags, so only horizontal movement can be
    /// frozen.
    /// </summary>
    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezeRotation = 4 }

    /// <summary>
    /// Only Impulse is defined, unlike the engine's ForceMode2D, which also has Force, the engine's
    /// default mode for AddForce.
    /// </summary>
    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        /// <summary>
        /// A public field in this stub, so velocity.x can be set in place; in the engine velocity
        /// is a property, and such an assignment does not compile.
        /// </summary>
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyConstraints2D constraints;
        [NonSerialized] internal Vector3 previous;

        /// <summary>An impulse: the velocity changes by force / mass at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // The mode argument is ignored, so every call acts as the engine's Impulse mode does.
            velocity += force / mass;
        }
    }

    /// <summary>An axis-aligned box in world units.</summary>
    internal struct Area
    {
        public float xMin, yMin, xMax, yMax;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        [NonSerialized] internal Rigidbody2D body;

        internal virtual Vector2 Size { get { return Vector2.zero; } }

        /// <summary>The collider's box in the world: offset and size times the lossy scale.</summary>
        internal Area Box()
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hw = Math.Abs(Size.x * s.x) / 2, hh = Math.Abs(Size.y * s.y) / 2;
            return new Area { xMin = cx - hw, xMax = cx + hw, yMin = cy - hh, yMax = cy + hh };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Size { get { return new Vector2(radius * 2, radius * 2); } }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    public class Collision2D
    {
        internal Collider2D collider;
        internal Rigidbody2D rigidbody;
        /// <summary>The other side: its body's object, or its collider's when it has no body.</summary>
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }
}
