// Stand-in for the engine's physics (Physics, RaycastHit, LayerMask, Rigidbody, Collider and its
// box/sphere/capsule kinds, PhysicMaterial, Collision), plain: colliders are world-space axis-aligned
// boxes (rotation ignored), a step moves the bodies by their forces and velocity with no collision
// response, and overlap starts and ends send the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// This stub has only two of Unity's three values. Collide is absent, so a query reaches
    /// triggers only through UseGlobal with queriesHitTriggers on.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Ignore }

    /// <summary>
    /// This stub lacks Unity's VelocityChange mode. Impulse is the only mode here that changes
    /// velocity at once, and it divides by mass.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;
        private static Dictionary<string, int> names;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        /// <summary>The engine's built-in layers plus the project's own from ProjectSettings/Layers.json
        /// next to the program ({"8": "Floor", ...}); -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (names == null)
            {
                var found = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
                var file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.json");
                if (File.Exists(file))
                    foreach (var entry in JsonConvert.DeserializeObject<Dictionary<int, string>>(File.ReadAllText(file)))
                        found[entry.Value] = entry.Key;
                names = found;
            }
            return names.TryGetValue(layerName, out var layer) ? layer : -1;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collision
    {
        internal Rigidbody body;
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        /// <summary>The other body's object, or the other collider's when it has no body.</summary>
        public GameObject gameObject => body ? body.gameObject : collider.gameObject;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// This stub stores the value but its step never uses it, unlike Unity, where a
        /// non-kinematic body turns by its angular velocity each physics step.
        /// </summary>
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        internal Vector3 acceleration, velocityChange;
        internal Quaternion? nextRotation;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            var perMass = mode == ForceMode.Force || mode == ForceMode.Impulse ? force / mass : force;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) acceleration += perMass;
            else velocityChange += perMass;
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(rotation * force, mode);
        /// <summary>Turns the body to the rotation at the next physics step.</summary>
        public void MoveRotation(Quaternion rot) => nextRotation = rot;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>Centre and half size in the collider's own space, before the object's scale.</summary>
        internal abstract (Vector3 center, Vector3 half) shape();

        internal (Vector3 min, Vector3 max) box()
        {
            var (center, half) = shape();
            var scale = transform.lossyScale;
            var middle = transform.position + Vector3.Scale(center, scale);
            var extent = Vector3.Scale(half, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)));
            return (middle - extent, middle + extent);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3, Vector3) shape() => (center, size * 0.5f);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override (Vector3, Vector3) shape() => (center, Vector3.one * radius);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The axis of the height: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;

        internal override (Vector3, Vector3) shape()
        {
            var half = new[] { radius, radius, radius };
            half[direction] = Math.Max(height * 0.5f, radius);
            return (center, new Vector3(half[0], half[1], half[2]));
        }
    }

    public static class Physics
    {
        private static readonly Vector3 defaultGravity = new Vector3(0, -9.81f, 0);
        // Pairs of colliders (lower instance id first) that overlapped after the last step.
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = defaultGravity;
        public static bool queriesHitTriggers { get; set; } = true;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.PhysicsStepping += step;
            Engine.Resetting += () =>
            {
                contacts = new HashSet<(Collider, Collider)>();
                gravity = defaultGravity;
                queriesHitTriggers = true;
            };
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
            => cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>The distance is how far the sphere travels until it touches a box; the point is
        /// where it touches the box.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
            => cast(origin, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        private static IEnumerable<Collider> colliders() =>
            Engine.live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

        private static bool inWorld(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        // A ray against every box grown by the radius; boxes the cast starts inside are not hit.
        private static bool cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hit = default;
            var dir = direction.normalized;
            bool found = false;
            if (dir == Vector3.zero) return false;
            foreach (var c in colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                if (c.isTrigger && (query == QueryTriggerInteraction.Ignore || query == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers)) continue;
                var (min, max) = c.box();
                var grow = Vector3.one * radius;
                if (!enter(origin, dir, min - grow, max + grow, out var distance, out var normal)) continue;
                if (distance > maxDistance || found && distance >= hit.distance) continue;
                var at = origin + dir * distance;
                var point = new Vector3(Math.Clamp(at.x, min.x, max.x), Math.Clamp(at.y, min.y, max.y), Math.Clamp(at.z, min.z, max.z));
                hit = new RaycastHit { point = point, normal = normal, distance = distance, collider = c };
                found = true;
            }
            return found;
        }

        // Slab test: where the ray enters the box and the normal of the face it enters through.
        private static bool enter(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            var face = new float[3];
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) far = float.NegativeInfinity;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    face = new float[3];
                    face[i] = d[i] > 0 ? -1 : 1;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            normal = new Vector3(face[0], face[1], face[2]);
            return near >= 0 && near <= far && normal != Vector3.zero;
        }

        private static bool overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        private static void step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var body in Engine.live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()))
            {
                if (!body.isKinematic)
                {
                    body.velocity += body.acceleration * dt + body.velocityChange + (body.useGravity ? gravity * dt : Vector3.zero);
                    body.position += body.velocity * dt;
                }
                body.acceleration = body.velocityChange = Vector3.zero;
                if (body.nextRotation is Quaternion turn) body.rotation = turn;
                body.nextRotation = null;
            }

            var all = colliders().Select(c => (collider: c, box: c.box(), body: c.attachedRigidbody)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    var (a, b) = (all[i], all[j]);
                    // Two static colliders, or two of one body, never meet.
                    if (!a.body && !b.body || a.body == b.body || !overlap(a.box, b.box)) continue;
                    // Contacts need a body that moves; a trigger needs any body.
                    if (!a.collider.isTrigger && !b.collider.isTrigger && !(a.body && !a.body.isKinematic) && !(b.body && !b.body.isKinematic)) continue;
                    now.Add(a.collider.GetInstanceID() < b.collider.GetInstanceID() ? (a.collider, b.collider) : (b.collider, a.collider));
                }
            var ended = contacts.Where(p => !now.Contains(p) && inWorld(p.Item1) && inWorld(p.Item2)).ToList();
            var started = now.Where(p => !contacts.Contains(p)).ToList();
            contacts = now;
            // Only trigger pairs get an exit message here. A solid pair that parts sends nothing,
            // unlike Unity, which sends OnCollisionExit. No pair gets the Stay messages that Unity
            // sends each step while an overlap lasts.
            foreach (var (a, b) in ended)
                if (a.isTrigger || b.isTrigger)
                {
                    send(a, "OnTriggerExit", b);
                    send(b, "OnTriggerExit", a);
                }
            foreach (var (a, b) in started)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    send(a, "OnTriggerEnter", b);
                    send(b, "OnTriggerEnter", a);
                    continue;
                }
                Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                var velocityA = bodyA ? bodyA.velocity : Vector3.zero;
                var velocityB = bodyB ? bodyB.velocity : Vector3.zero;
                send(a, "OnCollisionEnter", new Collision { collider = b, body = bodyB, relativeVelocity = velocityB - velocityA });
                send(b, "OnCollisionEnter", new Collision { collider = a, body = bodyA, relativeVelocity = velocityA - velocityB });
            }
        }

        // To the scripts of the collider's object and of its body's object when that is another one.
        // Disabled scripts get them too, as in the engine (a script may enable itself on contact).
        private static void send(Collider self, string message, object other)
        {
            var body = self.attachedRigidbody;
            var targets = body && body.gameObject != self.gameObject ? new[] { self.gameObject, body.gameObject } : new[] { self.gameObject };
            foreach (var target in targets)
                foreach (var script in target.GetComponents<MonoBehaviour>())
                    if (target.activeInHierarchy && !script.destroyed) Engine.Call(script, message, other);
        }
    }
}
