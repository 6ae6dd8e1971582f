// Stand-in for Unity's 2D physics: Rigidbody2D, axis-aligned box and circle colliders, Joint2D,
// Collision2D and Physics2D.OverlapCircle. Each fixed step integrates gravity, forces and drag, lets
// joints carry their bodies, then finds the contacts, sends the trigger and collision messages and
// pushes dynamic bodies out of solid colliders. No rotation, friction or bounce.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float mass = 1, drag, gravityScale = 1;
        public Vector2 velocity;
        public bool freezeRotation, simulated = true;
        float angle;
        [NonSerialized] internal Vector2 force, stepVelocity;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        public float rotation
        {
            get { return angle; }
            set { angle = value; transform.rotation = Quaternion.Euler(0, 0, value); }
        }
        public void AddForce(Vector2 force) => this.force += force;
        /// <summary>
        /// MovePosition sets the position at once in this stub; Unity moves the body there during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;
        internal bool Live => !destroyed && simulated && go.activeInHierarchy;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                {
                    var b = t.GetComponent<Rigidbody2D>();
                    if (!(b is null)) return b;
                }
                return null;
            }
        }
        internal Vector2 Center => (Vector2)transform.position + Vector2.Scale(offset, transform.lossyScale);
        internal abstract Vector2 Extents { get; }
        /// <summary>
        /// The overlap test treats the collider as an axis-aligned box that ignores rotation;
        /// Unity's box colliders turn with their transform.
        /// </summary>
        internal virtual bool Meets(Vector2 point, float radius)
        {
            Vector2 c = Center, e = Extents;
            float dx = Math.Max(Math.Abs(point.x - c.x) - e.x, 0), dy = Math.Max(Math.Abs(point.y - c.y) - e.y, 0);
            return dx * dx + dy * dy < radius * radius || dx + dy == 0;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float Radius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal override Vector2 Extents => new Vector2(Radius, Radius);
        internal override bool Meets(Vector2 point, float r) => (point - Center).sqrMagnitude < (r + Radius) * (r + Radius);
    }

    /// <summary>Carries a dynamic connected body at the offset it had when it was connected.</summary>
    public class Joint2D : Behaviour
    {
        Rigidbody2D connected;
        Vector2 offset;

        public Rigidbody2D connectedBody
        {
            get { return connected; }
            set
            {
                connected = value;
                Rigidbody2D own = GetComponent<Rigidbody2D>();
                if (value != null && own != null) offset = value.position - own.position;
            }
        }

        /// <summary>
        /// Unity solves joints as constraints inside the physics step. This stub instead places the
        /// connected dynamic body at its stored offset from this body and copies this body's
        /// velocity, regardless of mass.
        /// </summary>
        internal void Carry()
        {
            Rigidbody2D own = GetComponent<Rigidbody2D>();
            if (connected == null || own == null || connected.bodyType != RigidbodyType2D.Dynamic || !connected.Live) return;
            connected.position = own.position + offset;
            connected.velocity = own.velocity;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is fixed in this stub; Unity takes it from the project's physics settings and
        /// lets scripts change Physics2D.gravity.
        /// </summary>
        internal static readonly Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly Dictionary<long, (Contact, Contact)> touching = new Dictionary<long, (Contact, Contact)>();

        internal struct Contact
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public float minX, maxX;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            for (int i = Engine.colliders.Count - 1; i >= 0; i--)
            {
                Collider2D c = Engine.colliders[i];
                if (Usable(c, out _) && (layerMask & 1 << c.gameObject.layer) != 0 && c.Meets(point, radius)) return c;
            }
            return null;
        }

        static bool Usable(Collider2D c, out Rigidbody2D body)
        {
            body = null;
            if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) return false;
            body = c.Body;
            return body is null || body.simulated;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D b in Engine.bodies.ToArray())
            {
                if (!b.Live) continue;
                if (b.bodyType == RigidbodyType2D.Dynamic)
                    b.velocity = (b.velocity + (gravity * b.gravityScale + b.force / b.mass) * dt) * (1 / (1 + b.drag * dt));
                b.force = Vector2.zero;
                if (b.bodyType != RigidbodyType2D.Static && b.velocity != Vector2.zero) b.position += b.velocity * dt;
            }
            foreach (Joint2D j in Engine.joints.ToArray()) if (!j.destroyed && j.enabled && j.gameObject.activeInHierarchy) j.Carry();
            Contacts();
        }

        static bool Moves(Rigidbody2D b) => !(b is null) && b.bodyType != RigidbodyType2D.Static;
        static bool Dynamic(Rigidbody2D b) => !(b is null) && b.bodyType == RigidbodyType2D.Dynamic;

        static void Contacts()
        {
            var list = new List<Contact>();
            foreach (Collider2D c in Engine.colliders)
                if (Usable(c, out Rigidbody2D b))
                {
                    float x = c.Center.x, e = c.Extents.x;
                    list.Add(new Contact { collider = c, body = b, minX = x - e, maxX = x + e });
                }
            foreach (Rigidbody2D b in Engine.bodies) b.stepVelocity = b.velocity;
            list.Sort((p, q) => p.minX.CompareTo(q.minX));
            var now = new Dictionary<long, (Contact, Contact)>();
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count && list[j].minX < list[i].maxX; j++)
                {
                    Contact p = list[i], q = list[j];
                    if (!Moves(p.body) && !Moves(q.body) || !(p.body is null) && ReferenceEquals(p.body, q.body) || !Usable(p.collider, out _) || !Usable(q.collider, out _)
                        || !Overlap(p.collider, q.collider)) continue;
                    if (p.collider.id > q.collider.id) (p, q) = (q, p);
                    long key = (long)p.collider.id << 32 | (uint)q.collider.id;
                    bool fresh = !touching.ContainsKey(key);
                    now[key] = (p, q);
                    if (p.collider.isTrigger || q.collider.isTrigger)
                    {
                        if (fresh) Tell(p, q, "OnTriggerEnter2D");
                        Tell(p, q, "OnTriggerStay2D");
                        continue;
                    }
                    // Only OnCollisionEnter2D is sent for solid contacts in this stub; Unity also
                    // sends OnCollisionStay2D while the colliders touch and OnCollisionExit2D when
                    // they part.
                    if (fresh) Hit(p, q);
                    if (Dynamic(p.body) && !Dynamic(q.body)) PushOut(p, q.collider);
                    else if (Dynamic(q.body) && !Dynamic(p.body)) PushOut(q, p.collider);
                }
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key) && (pair.Value.Item1.collider.isTrigger || pair.Value.Item2.collider.isTrigger))
                    Tell(pair.Value.Item1, pair.Value.Item2, "OnTriggerExit2D");
            touching.Clear();
            foreach (var pair in now) touching[pair.Key] = pair.Value;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (b is CircleCollider2D cb) return a.Meets(cb.Center, cb.Radius);
            if (a is CircleCollider2D ca) return b.Meets(ca.Center, ca.Radius);
            Vector2 d = a.Center - b.Center, e = a.Extents + b.Extents;
            return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y;
        }

        static void Hit(Contact p, Contact q)
        {
            Vector2 relative = (p.body is null ? Vector2.zero : p.body.stepVelocity) - (q.body is null ? Vector2.zero : q.body.stepVelocity);
            Send(p, "OnCollisionEnter2D", new Collision2D { gameObject = Owner(q), relativeVelocity = relative });
            Send(q, "OnCollisionEnter2D", new Collision2D { gameObject = Owner(p), relativeVelocity = -relative });
        }

        static GameObject Owner(Contact c) => c.body is null ? c.collider.gameObject : c.body.gameObject;

        static void PushOut(Contact c, Collider2D wall)
        {
            Vector2 d = c.collider.Center - wall.Center, e = c.collider.Extents + wall.Extents;
            float dx = e.x - Math.Abs(d.x), dy = e.y - Math.Abs(d.y);
            if (dx <= 0 || dy <= 0) return;
            if (dx < dy)
            {
                c.body.position += new Vector2(d.x < 0 ? -dx : dx, 0);
                c.body.velocity.x = 0;
            }
            else
            {
                c.body.position += new Vector2(0, d.y < 0 ? -dy : dy);
                c.body.velocity.y = 0;
            }
        }

        static void Tell(Contact p, Contact q, string message)
        {
            Send(p, message, q.collider);
            Send(q, message, p.collider);
        }

        /// <summary>To the collider's object and, where different, to its body's object.</summary>
        static void Send(Contact c, string message, object arg)
        {
            Deliver(c.collider.gameObject, message, arg);
            if (!(c.body is null) && !ReferenceEquals(c.body.gameObject, c.collider.gameObject)) Deliver(c.body.gameObject, message, arg);
        }

        static void Deliver(GameObject g, string message, object arg)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (MonoBehaviour s in g.GetComponents<MonoBehaviour>()) Engine.Send(s, message, arg);
        }
    }
}
