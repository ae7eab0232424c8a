// Stand-in for the Unity engine's physics: plain, not a physics engine. Bodies (of mass 1) take
// gravity and forces each 0.02 s step; a moving body's sphere is pushed out of the colliders it meets and
// loses the part of its velocity going into them; collision and trigger messages are sent when
// contacts begin and end. Only the pairs this game has: sphere with sphere, sphere with box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        internal Vector3 force;

        public void AddForce(Vector3 force) => this.force += force;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal bool live => !destroyed && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Collision { }

    public static class Physics
    {
        const float ContactOffset = 0.01f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggering = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.colliders.Where(c => c.live && Meets(c, position, radius + ContactOffset, out _, out _, out _)).ToArray();

        internal static void Clear()
        {
            touching.Clear();
            triggering.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (var body in Engine.bodies.Where(b => !b.destroyed && b.gameObject.activeInHierarchy))
            {
                if (!body.isKinematic)
                {
                    body.velocity += (body.force + new Vector3(0, -9.81f, 0)) * dt;
                    body.transform.position += body.velocity * dt;
                }
                body.force = Vector3.zero;
            }
            var live = Engine.colliders.Where(c => c.live).ToArray();
            var touchingNow = new HashSet<(Collider, Collider)>();
            var triggeringNow = new HashSet<(Collider, Collider)>();
            // Every pair this game has holds a sphere, so each pair is found from its sphere.
            foreach (var sphere in live.OfType<SphereCollider>())
            {
                var body = sphere.GetComponent<Rigidbody>();
                foreach (var other in live)
                {
                    if (other.gameObject == sphere.gameObject) continue;
                    if (sphere.isTrigger || other.isTrigger)
                    {
                        if (Meets(other, sphere.transform.position, Radius(sphere), out _, out _, out _) && (body != null || other.GetComponent<Rigidbody>() != null))
                            triggeringNow.Add(Pair(sphere, other));
                    }
                    else if (body != null && !body.isKinematic && Meets(other, sphere.transform.position, Radius(sphere), out var normal, out var depth, out var surface))
                    {
                        body.transform.position += normal * depth;
                        float into = Vector3.Dot(body.velocity, surface);
                        if (into < 0) body.velocity -= surface * into;
                        touchingNow.Add((sphere, other));
                    }
                }
            }
            foreach (var (a, b) in touchingNow.Where(p => !touching.Contains(p)))
            {
                Tell(a, "OnCollisionEnter", new Collision());
                Tell(b, "OnCollisionEnter", new Collision());
            }
            Trigger(triggering.Where(p => !triggeringNow.Contains(p)).ToArray(), "OnTriggerExit");
            Trigger(triggeringNow.Where(p => !triggering.Contains(p)).ToArray(), "OnTriggerEnter");
            touching = touchingNow;
            triggering = triggeringNow;
        }

        static (Collider, Collider) Pair(Collider a, Collider b) => a.id < b.id ? (a, b) : (b, a);

        static void Trigger((Collider, Collider)[] pairs, string message)
        {
            foreach (var (a, b) in pairs)
            {
                Tell(a, message, b);
                Tell(b, message, a);
            }
        }

        static void Tell(Collider to, string message, object arg)
        {
            if (!to.gameObject.activeInHierarchy) return;
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                Engine.Send(b, message, arg is Collision ? typeof(Collision) : typeof(Collider), arg);
        }

        static float Radius(SphereCollider s)
        {
            Vector3 scale = s.transform.lossyScale;
            return s.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
        }

        /// <summary>
        /// Whether a sphere meets the collider; if so, the normal that pushes the sphere out of it,
        /// how deep the sphere is in, and the surface whose way in the sphere's velocity is lost:
        /// a sphere above a box's top face rides over its edges as over the face, as over the
        /// seams of a smooth road, instead of being thrown up by them.
        /// </summary>
        static bool Meets(Collider c, Vector3 center, float radius, out Vector3 normal, out float depth, out Vector3 surface)
        {
            normal = surface = Vector3.up;
            depth = 0;
            Vector3 offset = center - c.transform.position;
            if (c is SphereCollider s)
            {
                float reach = radius + Radius(s), distance = offset.magnitude;
                if (distance >= reach) return false;
                if (distance > 1e-6f) normal = surface = offset / distance;
                depth = reach - distance;
                return true;
            }
            var box = (BoxCollider)c;
            Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
            if (offset.sqrMagnitude > (radius + half.magnitude) * (radius + half.magnitude)) return false;
            Quaternion rotation = box.transform.rotation;
            Vector3 p = Quaternion.Inverse(rotation) * offset;
            Vector3 closest = new Vector3(Math.Clamp(p.x, -half.x, half.x), Math.Clamp(p.y, -half.y, half.y), Math.Clamp(p.z, -half.z, half.z));
            Vector3 outside = p - closest;
            float gap = outside.magnitude;
            if (gap >= radius) return false;
            if (gap > 0)
            {
                normal = rotation * (outside / gap);
                surface = p.y > half.y ? rotation * Vector3.up : normal;
                depth = radius - gap;
                return true;
            }
            // The centre is inside the box: out through the nearest face.
            float dx = half.x - Math.Abs(p.x), dy = half.y - Math.Abs(p.y), dz = half.z - Math.Abs(p.z);
            Vector3 face = dx < dy && dx < dz ? new Vector3(Side(p.x), 0, 0) : dy < dz ? new Vector3(0, Side(p.y), 0) : new Vector3(0, 0, Side(p.z));
            normal = surface = rotation * face;
            depth = radius + Math.Min(dx, Math.Min(dy, dz));
            return true;
        }

        static float Side(float v) => v < 0 ? -1 : 1;
    }
}
