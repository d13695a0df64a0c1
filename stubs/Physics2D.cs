// Stand-in for Unity's 2D physics: box colliders, ray casts and rigid bodies moved by the fixed
// step (gravity, velocity, kinematic moves, spin; no contacts). Not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    /// <summary>A box of size around offset, turned and scaled with its transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // Where a ray of world direction dir (unit length) from origin first meets the box, if
        // within distance: a ray that starts inside meets it at its start.
        internal bool Cast(Vector2 origin, Vector2 dir, float distance, out RaycastHit2D hit)
        {
            hit = default(RaycastHit2D);
            Vector3 o = transform.InverseTransformPoint(origin) - (Vector3)offset;
            Vector3 d = transform.InverseTransformVector(dir);
            float enter = 0, exit = distance;
            Vector3 normal = -(Vector3)dir;
            for (int axis = 0; axis < 2; axis++)
            {
                float half = (axis == 0 ? size.x : size.y) / 2, p = axis == 0 ? o.x : o.y, v = axis == 0 ? d.x : d.y;
                if (Math.Abs(v) < 1e-7f)
                {
                    if (Math.Abs(p) > half) return false;
                    continue;
                }
                float t1 = (-half - p) / v, t2 = (half - p) / v;
                if (Math.Min(t1, t2) > enter)
                {
                    enter = Math.Min(t1, t2);
                    normal = transform.TransformVector(axis == 0 ? new Vector3(v > 0 ? -1 : 1, 0) : new Vector3(0, v > 0 ? -1 : 1)).normalized;
                }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit) return false;
            hit = new RaycastHit2D { point = origin + dir * enter, normal = normal, distance = enter, collider = this };
            return true;
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        Vector2? target;
        Vector2 moved;

        /// <summary>
        /// Setting this moves the transform at once, whereas in Unity the transform only follows a
        /// new Rigidbody2D position after the next physics step.
        /// </summary>
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void MovePosition(Vector2 position) { target = position; }

        public Vector2 GetPointVelocity(Vector2 point)
        {
            float w = angularVelocity * Mathf.Deg2Rad;
            Vector2 r = point - position;
            return velocity + moved + new Vector2(-w * r.y, w * r.x);
        }

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += Physics2D.gravity * gravityScale * dt;
            moved = target.HasValue ? (target.Value - position) * (1f / dt) : Vector2.zero;
            position = target ?? position + velocity * dt;
            target = null;
            transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>The nearest hit; a zero direction tests the point itself.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Cast(origin, direction, distance).FirstOrDefault();
        }

        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            return Cast(origin, direction, distance).ToArray();
        }

        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 dir = direction == Vector2.zero ? Vector2.zero : (Vector2)((Vector3)direction).normalized;
            if (dir == Vector2.zero) distance = 0;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (BoxCollider2D box in Engine.Live<BoxCollider2D>())
                if (box.enabled && box.Cast(origin, dir, distance, out RaycastHit2D hit)) hits.Add(hit);
            return hits.OrderBy(h => h.distance);
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>()) body.Step(dt);
        }
    }
}
