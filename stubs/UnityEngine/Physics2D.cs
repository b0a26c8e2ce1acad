// Stand-in for the Unity engine's 2D physics (UnityEngine): rigid bodies moved at a fixed step under
// gravity, box colliders (solid or trigger) with resting on solid ground, hinge joints that hold their
// connected body, raycasts and circle overlaps filtered by layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity
        {
            get => v;
            set { v = value; if (value != Vector2.zero) sleeping = false; }
        }
        public float angularVelocity;
        public float gravityScale = 1;
        Vector2 v;
        bool sleeping;

        public void Sleep() => sleeping = true;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (force != Vector2.zero) sleeping = false;
            v = v + force * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }

        // Torque turns into degrees per second, as angularVelocity is measured (a unit inertia).
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (torque != 0) sleeping = false;
            angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }

        internal void Step(float dt, List<BoxCollider2D> solids)
        {
            // A body held by a hinge moves with the body it is connected to.
            if (sleeping || gameObject.GetComponent<HingeJoint2D>() is { } hinge && hinge.enabled && hinge.connectedBody != null) return;
            v = v + new Vector2(0, Physics2D.gravity * gravityScale * dt);
            angularVelocity /= 1 + dt * 0.05f; // the engine's default angular drag
            Transform t = transform;
            t.position = t.position + (Vector3)(v * dt);
            t.rotation = Quaternion.Euler(0, 0, t.rotation.eulerAngles.z + angularVelocity * dt);
            BoxCollider2D own = gameObject.GetComponent<BoxCollider2D>();
            if (own == null || own.isTrigger || !own.isActiveAndEnabled || v.y > 0) return;
            // Resting contact: a body that sinks into the top of another solid box is put back on it.
            foreach (BoxCollider2D other in solids)
            {
                if (other == own || other.attachedRigidbody == this) continue;
                Rect a = own.Bounds, b = other.Bounds;
                // Only a body sinking onto another box's top is lifted; side and ceiling contacts
                // pass straight through, unlike Unity's contact solver.
                if (a.xMax <= b.xMin || a.xMin >= b.xMax || a.yMin >= b.yMax || a.yMax <= b.yMax) continue;
                t.position = t.position + new Vector3(0, b.yMax - a.yMin, 0);
                v = new Vector2(v.x, 0);
            }
        }
    }

    internal struct Rect
    {
        public float xMin, yMin, xMax, yMax;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Triggers are only left out of resting contact; no OnTriggerEnter2D or collision messages
        /// are ever sent, as Unity would send them.
        /// </summary>
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody2D>() is { } body && body) return body;
                return null;
            }
        }

        internal Rect Bounds
        {
            get
            {
                // Rotation is ignored, so the box always stays axis-aligned; Unity's box collider
                // turns with its transform.
                Vector3 c = transform.position, s = transform.lossyScale;
                float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
                return new Rect { xMin = c.x - hx, xMax = c.x + hx, yMin = c.y - hy, yMax = c.y + hy };
            }
        }
    }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public struct RaycastHit2D
    {
        public BoxCollider2D collider;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        static readonly List<string> names = new List<string> { "Default" };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is added here as a new layer, while Unity's NameToLayer gives -1 for
            // it.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        internal const float gravity = -9.81f;

        static IEnumerable<BoxCollider2D> Colliders(int mask) =>
            Engine.objects.Where(g => g.alive && g.activeInHierarchy && (mask & 1 << g.layer) != 0)
                .SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled && !c.destroyed);

        internal static void Step(float dt)
        {
            List<BoxCollider2D> solids = Colliders(~0).Where(c => !c.isTrigger).ToList();
            foreach (Rigidbody2D body in Engine.objects.Where(g => g.alive && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
                body.Step(dt, solids);
        }

        // The nearest box the segment from origin along direction (up to distance) enters.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.MaxValue };
            foreach (BoxCollider2D c in Colliders(layerMask))
            {
                Rect r = c.Bounds;
                float near = 0, far = distance;
                if (!Slab(origin.x, direction.x, r.xMin, r.xMax, ref near, ref far) || !Slab(origin.y, direction.y, r.yMin, r.yMax, ref near, ref far)) continue;
                if (near < best.distance) best = new RaycastHit2D { collider = c, distance = near };
            }
            return best.collider == null ? default : best;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        public static BoxCollider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).FirstOrDefault(c =>
            {
                Rect r = c.Bounds;
                float dx = point.x - Math.Clamp(point.x, r.xMin, r.xMax), dy = point.y - Math.Clamp(point.y, r.yMin, r.yMax);
                return dx * dx + dy * dy <= radius * radius;
            });
    }
}
