// Stand-in of the game engine for building and running the game here: plain 2D physics with contacts, and bodies pushed out of colliders that have none.
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public float mass = 1f;
        [NonSerialized] Vector2 force;
        [NonSerialized] Vector2? moveTo;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        /// <summary>Relative to the body's 2D rotation, its turn about z.</summary>
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) =>
            AddForce(Quaternion.Euler(0, 0, transform.eulerAngles.z) * (Vector3)relativeForce, mode);

        public void MovePosition(Vector2 position) => moveTo = position;

        /// <summary>Gravity and forces over mass into velocity, velocity into position; a kinematic body moves only by velocity and MovePosition.</summary>
        internal void Step(float dt)
        {
            if (!isKinematic) velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            force = Vector2.zero;
            Vector3 p = transform.position;
            if (moveTo is Vector2 target) transform.position = new Vector3(target.x, target.y, p.z);
            else if (velocity.x != 0 || velocity.y != 0) transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            moveTo = null;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center => transform.TransformPoint(offset);

        internal abstract bool OverlapPoint(Vector2 point);

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D c && other is CircleCollider2D d)
                return Vector2.Distance(c.Center, d.Center) < c.WorldRadius + d.WorldRadius;
            if (this is BoxCollider2D a && other is BoxCollider2D b)
            {
                Vector2 ea = a.Extents, eb = b.Extents, delta = a.Center - b.Center;
                return Mathf.Abs(delta.x) < ea.x + eb.x && Mathf.Abs(delta.y) < ea.y + eb.y;
            }
            BoxCollider2D box = this as BoxCollider2D ?? (BoxCollider2D)other;
            CircleCollider2D circle = this as CircleCollider2D ?? (CircleCollider2D)other;
            return Vector2.Distance(Nearest(box, circle.Center), circle.Center) < circle.WorldRadius;
        }

        static Vector2 Nearest(BoxCollider2D box, Vector2 point)
        {
            Vector2 c = box.Center, e = box.Extents;
            return new Vector2(Mathf.Clamp(point.x, c.x - e.x, c.x + e.x), Mathf.Clamp(point.y, c.y - e.y, c.y + e.y));
        }

        /// <summary>The shortest move that takes this overlapping collider out of the other.</summary>
        internal Vector2 Separation(Collider2D other)
        {
            if (this is CircleCollider2D c && other is CircleCollider2D d)
                return Away(c.Center - d.Center, c.WorldRadius + d.WorldRadius);
            if (this is BoxCollider2D a && other is BoxCollider2D b) return OutOfBox(a.Center - b.Center, a.Extents + b.Extents);
            BoxCollider2D box = this as BoxCollider2D ?? (BoxCollider2D)other;
            CircleCollider2D circle = this as CircleCollider2D ?? (CircleCollider2D)other;
            Vector2 cc = circle.Center, nearest = Nearest(box, cc);
            float r = circle.WorldRadius;
            Vector2 push = nearest == cc ? OutOfBox(cc - box.Center, box.Extents + new Vector2(r, r)) : Away(cc - nearest, r);
            return ReferenceEquals(this, circle) ? push : -push;
        }

        static Vector2 Away(Vector2 delta, float reach) =>
            (delta.magnitude > 0 ? delta.normalized : Vector2.up) * (reach - delta.magnitude);

        static Vector2 OutOfBox(Vector2 delta, Vector2 reach)
        {
            float x = reach.x - Mathf.Abs(delta.x), y = reach.y - Mathf.Abs(delta.y);
            return x < y ? new Vector2(delta.x < 0 ? -x : x, 0) : new Vector2(0, delta.y < 0 ? -y : y);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The extents ignore the transform's rotation, so boxes always stay axis-aligned here,
        /// unlike Unity, where a box collider turns with its object.
        /// </summary>
        internal Vector2 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
            }
        }

        internal override bool OverlapPoint(Vector2 point)
        {
            Vector2 c = Center, e = Extents;
            return Mathf.Abs(point.x - c.x) <= e.x && Mathf.Abs(point.y - c.y) <= e.y;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override bool OverlapPoint(Vector2 point) => Vector2.Distance(point, Center) <= WorldRadius;
    }

    public sealed class Collision2D
    {
        readonly Collider2D collider;

        internal Collision2D(Collider2D collider) { this.collider = collider; }

        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static List<Collider2D> Live()
        {
            List<Collider2D> live = new List<Collider2D>();
            foreach (Component c in Engine.components)
                if (c is Collider2D col && col.live && !col.destroyed) live.Add(col);
            return live;
        }

        /// <summary>Moves the bodies, then sends enter and stay messages for the overlapping pairs that have a body.</summary>
        internal static void Step(float dt)
        {
            foreach (Component c in Engine.components.ToArray())
                if (c is Rigidbody2D body && !body.destroyed && body.gameObject.activeInHierarchy) body.Step(dt);
            List<Collider2D> cols = Live();
            Rigidbody2D[] bodies = cols.Select(c => c.GetComponentInParent<Rigidbody2D>()).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra is null && rb is null || ReferenceEquals(ra, rb) || !a.live || !b.live || !a.Overlaps(b)) continue;
                    bool was = contacts.Contains((a, b));
                    now.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        string message = was ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        Deliver(a, message, b);
                        Deliver(b, message, a);
                    }
                    else
                    {
                        if (rb is null && ra is not null && !ra.isKinematic) PushOut(ra, a, b);
                        if (ra is null && rb is not null && !rb.isKinematic) PushOut(rb, b, a);
                        if (was || (ra is null || ra.isKinematic) && (rb is null || rb.isKinematic)) continue;
                        Deliver(a, "OnCollisionEnter2D", new Collision2D(b));
                        Deliver(b, "OnCollisionEnter2D", new Collision2D(a));
                    }
                }
            // Pairs that stop overlapping are dropped without a message, and a held collision is
            // not repeated, so OnTriggerExit2D, OnCollisionStay2D and OnCollisionExit2D are never
            // sent here, unlike Unity.
            contacts = now;
        }

        /// <summary>The one collision response: a body's solid collider leaves a solid one that has no body, and stops moving into it.</summary>
        static void PushOut(Rigidbody2D body, Collider2D own, Collider2D solid)
        {
            Vector2 push = own.Separation(solid), normal = push.normalized;
            body.transform.position += (Vector3)push;
            float into = body.velocity.x * normal.x + body.velocity.y * normal.y;
            if (into < 0) body.velocity -= normal * into;
        }

        static void Deliver(Collider2D to, string message, object other)
        {
            if (!to.live || to.destroyed) return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Engine.Call(b, message, other, true);
        }

        /// <summary>Only the zero-distance test at a point is supported: the colliders there on the mask's layers.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(origin))
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
    }

    public static partial class Engine
    {
        /// <summary>A mouse click at a world point: OnMouseDown to the newest object there whose collider holds the point and that takes it.</summary>
        public static void Click(Vector2 worldPoint)
        {
            Collider2D hit = Physics2D.Live().LastOrDefault(c => c.OverlapPoint(worldPoint) &&
                c.gameObject.components.Any(b => b is MonoBehaviour m && Find(m.GetType(), "OnMouseDown", false) is not null));
            if (hit is null) return;
            foreach (Component c in hit.gameObject.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Call(b, "OnMouseDown");
        }
    }
}
