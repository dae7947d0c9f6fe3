// Stand-in for the engine's 2D physics: no simulation; bodies keep what is set on them, queries test enabled BoxCollider2Ds as axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "Ground", 8 }, { "Death", 9 }, { "CentreBonus", 10 }, { "SlowMo", 11 } };
        /// <summary>
        /// Layer numbers come from this fixed table rather than from the project's layer settings
        /// as in Unity; a name not in it gives -1, as in Unity.
        /// </summary>
        public static int NameToLayer(string name) => layers.TryGetValue(name, out int l) ? l : -1;
    }

    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1, mass = 1;
        public bool freezeRotation;
        public RigidbodyType2D bodyType;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        // The body's position is its transform's.
        public Vector2 position { set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        // No torque: the force only changes the velocity (Force over one physics step).
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => new Vector2(0, 0);
        // Axis-aligned: offset and size scaled by the transform, rotation ignored.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, p = transform.position;
                return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z), new Vector3(Mathf.Abs(Size.x * s.x), Mathf.Abs(Size.y * s.y), 0));
            }
        }
        public bool IsTouchingLayers(int layerMask = -1)
        {
            if (!isActiveAndEnabled) return false;
            Bounds a = bounds;
            // Only overlapping bounds of enabled BoxCollider2Ds count here, and edges that just
            // meet count as touching; Unity answers instead from the contacts of its last
            // simulation step, which this stub never runs.
            foreach (BoxCollider2D c in Engine.SceneComponents<BoxCollider2D>())
            {
                if (c == this || !c.enabled || (layerMask & 1 << c.gameObject.layer) == 0) continue;
                Bounds b = c.bounds;
                if (a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y) return true;
            }
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public class Joint2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
        public Collider2D collider;
    }

    // Built by the host's part and sent with SendMessage("OnCollisionEnter2D", ...).
    public class Collision2D
    {
        public Collider2D collider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
        // The body that the collider belongs to.
        public Rigidbody2D rigidbody => collider ? collider.GetComponentInParent<Rigidbody2D>() : null;
        public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
        public int GetContacts(ContactPoint2D[] results)
        {
            int n = Math.Min(results.Length, contacts.Length);
            Array.Copy(contacts, results, n);
            return n;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The layer mask has no default here, unlike Unity's Raycast, which can be called without
        /// one.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => Cast(origin, new Vector2(0, 0), direction, distance, layerMask);

        // Angle ignored: the box is axis-aligned.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) => Cast(origin, size * 0.5f, direction, distance, layerMask);

        // A ray (slab method) against each box grown by the half size h; triggers are hit too.
        static RaycastHit2D Cast(Vector2 o, Vector2 h, Vector2 d, float dist, int mask)
        {
            d = d.normalized;
            RaycastHit2D best = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (BoxCollider2D c in Engine.SceneComponents<BoxCollider2D>())
            {
                if (!c.enabled || (mask & 1 << c.gameObject.layer) == 0) continue;
                Bounds b = c.bounds;
                float lo = 0, hi = dist;
                Vector2 n = -d; // started inside
                for (int i = 0; i < 2; i++)
                {
                    float p = i == 0 ? o.x : o.y, v = i == 0 ? d.x : d.y, e = i == 0 ? h.x : h.y;
                    float min = (i == 0 ? b.min.x : b.min.y) - e, max = (i == 0 ? b.max.x : b.max.y) + e;
                    if (v == 0)
                    {
                        if (p < min || p > max) hi = -1;
                        continue;
                    }
                    float t1 = (min - p) / v, t2 = (max - p) / v;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > lo) { lo = t1; n = i == 0 ? new Vector2(-Math.Sign(v), 0) : new Vector2(0, -Math.Sign(v)); }
                    if (t2 < hi) hi = t2;
                }
                if (lo > hi || lo >= best.distance) continue;
                best = new RaycastHit2D { collider = c, distance = lo, normal = n,
                    point = lo == 0 ? o : o + d * lo - new Vector2(n.x * h.x, n.y * h.y) };
            }
            return best.collider ? best : default;
        }
    }
}
