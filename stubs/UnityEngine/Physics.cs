// Stand-in for UnityEngine (Unity engine): plain physics on axis-aligned boxes. Colliders, the
// character controller, rigidbodies with gravity, drag, bounce and friction, queries and triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal struct Box
    {
        public Vector3 min, max;

        public Box(Vector3 center, Vector3 size)
        {
            min = center - size / 2f;
            max = center + size / 2f;
        }

        // The axis-aligned box around a local box carried by a transform.
        public static Box Around(Transform t, Vector3 center, Vector3 size) { return Around(t.TransformPoint, center, size); }

        // The axis-aligned box around a local box whose corners toWorld places.
        public static Box Around(Func<Vector3, Vector3> toWorld, Vector3 center, Vector3 size)
        {
            var box = new Box { min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(center.x + size.x * ((i & 1) - 0.5f), center.y + size.y * (((i >> 1) & 1) - 0.5f), center.z + size.z * (((i >> 2) & 1) - 0.5f));
                Vector3 p = toWorld(corner);
                box.min = Vector3.Min(box.min, p);
                box.max = Vector3.Max(box.max, p);
            }
            return box;
        }

        public Vector3 center { get { return (min + max) / 2f; } }
        public bool Contains(Vector3 p) { return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z; }
        public bool Overlaps(Box o) { return min.x < o.max.x && max.x > o.min.x && min.y < o.max.y && max.y > o.min.y && min.z < o.max.z && max.z > o.min.z; }
        public Vector3 Closest(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }

        // Distance along the ray to the box and the normal of the face entered; false when missed.
        public bool Ray(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            float near = float.MinValue, far = float.MaxValue;
            normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Get(origin, axis), d = Get(dir, axis), lo = Get(min, axis), hi = Get(max, axis);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) { distance = 0; return false; }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
                if (t1 > near)
                {
                    near = t1;
                    normal = Vector3.zero;
                    Set(ref normal, axis, -Mathf.Sign(d));
                }
                far = Mathf.Min(far, t2);
            }
            distance = near;
            return near <= far && near >= 0;
        }

        public static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
        public static void Set(ref Vector3 v, int axis, float value) { if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value; }
    }

    public enum PhysicMaterialCombine { Average, Multiply, Minimum, Maximum }

    public class PhysicMaterial : Object
    {
        public float staticFriction = 0.6f;
        public float dynamicFriction = 0.6f;
        public float bounciness;
        public PhysicMaterialCombine frictionCombine;
        public PhysicMaterialCombine bounceCombine;

        internal static float Combine(float a, PhysicMaterialCombine ma, float b, PhysicMaterialCombine mb)
        {
            // The higher enum value wins here, so Minimum takes priority over Multiply; Unity
            // ranks them Average, Minimum, Multiply, Maximum, so Multiply wins over Minimum there.
            switch ((PhysicMaterialCombine)Math.Max((int)ma, (int)mb))
            {
                case PhysicMaterialCombine.Multiply: return a * b;
                case PhysicMaterialCombine.Minimum: return Mathf.Min(a, b);
                case PhysicMaterialCombine.Maximum: return Mathf.Max(a, b);
                default: return (a + b) / 2f;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        PhysicMaterial instance;
        public PhysicMaterial sharedMaterial;

        // Like Unity, reading gives this collider its own material to change.
        public PhysicMaterial material
        {
            get
            {
                if (instance == null) instance = sharedMaterial == null ? new PhysicMaterial() : Copy(sharedMaterial);
                return instance;
            }
            set { instance = value; }
        }

        static PhysicMaterial Copy(PhysicMaterial m)
        {
            return new PhysicMaterial { staticFriction = m.staticFriction, dynamicFriction = m.dynamicFriction, bounciness = m.bounciness, frictionCombine = m.frictionCombine, bounceCombine = m.bounceCombine };
        }

        internal PhysicMaterial Surface { get { return instance ?? sharedMaterial ?? Physics.defaultMaterial; } }
        internal virtual Box bounds { get { return Box.Around(transform, Vector3.zero, Vector3.one); } }
        internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                    if (r) return r;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// A rotated box is treated as the axis-aligned box around it, for contacts and queries
        /// alike, so it reaches farther than in Unity, which uses the exact oriented box.
        /// </summary>
        internal override Box bounds { get { return Box.Around(transform, center, size); } }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    // The capsule is taken as the box around it. Like Unity's, it keeps skinWidth from what it
    // touches, and pushes out of what its own motion runs into and of static colliders only.
    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public float skinWidth = 0.08f;
        public Vector3 center = Vector3.zero;
        public CollisionFlags collisionFlags { get; private set; }

        Vector3 size { get { return new Vector3(2 * radius, height, 2 * radius); } }
        internal override Box bounds { get { return Box.Around(transform, center, size); } }
        Box skinned { get { return Box.Around(transform, center, size + Vector3.one * 2 * skinWidth); } }

        /// <summary>
        /// Unity's controller also climbs ledges up to stepOffset and limits walkable slopes by
        /// slopeLimit; this one has neither setting.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            collisionFlags = CollisionFlags.None;
            Box before = skinned;
            transform.position += motion;
            var hits = new List<ControllerColliderHit>();
            foreach (Collider other in Physics.Solids().Where(c => !c.transform.IsChildOf(transform)))
            {
                Box me = skinned, it = other.bounds;
                if (!me.Overlaps(it) || (other.attachedRigidbody && before.Overlaps(it))) continue;
                Vector3 push = Physics.ShortestPush(me, it);
                transform.position += push;
                collisionFlags |= push.y > 0 ? CollisionFlags.Below : push.y < 0 ? CollisionFlags.Above : CollisionFlags.Sides;
                hits.Add(new ControllerColliderHit
                {
                    collider = other, normal = push.normalized, point = it.Closest(me.center), moveDirection = motion.normalized
                });
            }
            foreach (ControllerColliderHit hit in hits) World.Send(gameObject, "OnControllerColliderHit", hit);
            return collisionFlags;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        /// <summary>
        /// angularDrag is never read, and bodies here never turn; Unity's rigidbodies also have an
        /// angular velocity that torque and off-center contacts change.
        /// </summary>
        public float angularDrag = 0.05f;
        [NonSerialized] Vector3? target;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                // The velocity changes at once, so reading it right after the call already shows
                // the force; Unity applies added forces during the next physics step.
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void MovePosition(Vector3 position) { target = position; }

        internal void Step(float dt)
        {
            if (target.HasValue)
            {
                transform.position = target.Value;
                target = null;
                return;
            }
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            List<Collider> own = gameObject.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToList();
            if (own.Count == 0) { transform.position += velocity * dt; return; }
            bool grounded = false;
            float friction = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 step = Vector3.zero;
                Box.Set(ref step, axis, Box.Get(velocity, axis) * dt);
                transform.position += step;
                // Only this body is pushed back, and another rigidbody it hits stays where it is
                // whatever the masses; Unity moves both bodies according to their masses.
                foreach (Collider other in Physics.Solids().Where(c => !c.transform.IsChildOf(transform)))
                {
                    foreach (Collider mine in own)
                    {
                        Box a = mine.bounds, b = other.bounds;
                        if (!a.Overlaps(b)) continue;
                        float moving = Box.Get(step, axis);
                        float depth = moving > 0 ? Box.Get(a.max, axis) - Box.Get(b.min, axis) : Box.Get(b.max, axis) - Box.Get(a.min, axis);
                        Vector3 back = Vector3.zero;
                        Box.Set(ref back, axis, moving > 0 ? -depth : depth);
                        // An overlap deeper than this step's move was there before it: leave by the shortest way.
                        if (depth > Mathf.Abs(moving) + 1e-4f) back = Physics.ShortestPush(a, b);
                        transform.position += back;
                        PhysicMaterial m = mine.Surface, o = other.Surface;
                        float bounce = PhysicMaterial.Combine(m.bounciness, m.bounceCombine, o.bounciness, o.bounceCombine);
                        // Only the part of the velocity that points into the collider is reflected.
                        if (Box.Get(velocity, axis) * moving > 0) Box.Set(ref velocity, axis, -Box.Get(velocity, axis) * bounce);
                        if (axis == 1 && moving < 0)
                        {
                            grounded = true;
                            // Only dynamicFriction is used, even for a body at rest, and
                            // staticFriction is never read; Unity holds a resting body with static
                            // friction.
                            friction = PhysicMaterial.Combine(m.dynamicFriction, m.frictionCombine, o.dynamicFriction, o.frictionCombine);
                        }
                    }
                }
            }
            if (grounded)
            {
                var lateral = new Vector3(velocity.x, 0, velocity.z);
                float slow = friction * Physics.gravity.magnitude * dt;
                Vector3 kept = lateral.magnitude <= slow ? Vector3.zero : lateral - lateral.normalized * slow;
                velocity = new Vector3(kept.x, velocity.y, kept.z);
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly PhysicMaterial defaultMaterial = new PhysicMaterial();
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> All() { return World.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList(); }
        internal static IEnumerable<Collider> Solids() { return All().Where(c => !c.isTrigger); }
        static IEnumerable<Collider> OnLayers(int mask) { return All().Where(c => (mask & (1 << c.gameObject.layer)) != 0); }

        // The smallest move that takes box a out of box b.
        internal static Vector3 ShortestPush(Box a, Box b)
        {
            Vector3 best = Vector3.zero;
            float bestDepth = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float up = Box.Get(b.max, axis) - Box.Get(a.min, axis), down = Box.Get(a.max, axis) - Box.Get(b.min, axis);
                float depth = Mathf.Min(up, down);
                if (depth >= bestDepth) continue;
                bestDepth = depth;
                best = Vector3.zero;
                Box.Set(ref best, axis, up < down ? up : -down);
            }
            return best;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            Vector3 dir = direction.normalized;
            foreach (Collider c in OnLayers(layerMask))
            {
                Box box = c.bounds;
                if (box.Contains(origin) || !box.Ray(origin, dir, out float distance, out Vector3 normal)) continue;
                if (distance > maxDistance || (found && distance >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c };
                found = true;
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OnLayers(layerMask).Any(c => (c.bounds.Closest(position) - position).sqrMagnitude < radius * radius);
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DefaultRaycastLayers)
        {
            Box box = Box.Around(p => center + orientation * p, Vector3.zero, halfExtents * 2f);
            return OnLayers(layerMask).Any(c => c.bounds.Overlaps(box));
        }

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
        {
            for (int i = 0; i <= 8; i++)
            {
                // The capsule is sampled as nine spheres along the segment, so a thin collider
                // between two samples can be missed when the segment is long compared with the
                // radius; Unity tests the whole capsule.
                if (CheckSphere(Vector3.Lerp(start, end, i / 8f), radius, layerMask)) return true;
            }
            return false;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in World.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                body.Step(dt);
            }
            // No OnCollisionEnter, OnCollisionStay or OnCollisionExit is sent for solid contacts,
            // only the trigger messages; Unity sends the collision messages too.
            CheckTriggers();
        }

        // Pairs of a trigger and a collider that moves by itself get OnTriggerEnter and
        // OnTriggerExit on both sides when they start or stop overlapping.
        internal static void CheckTriggers()
        {
            List<Collider> all = All().ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
            {
                foreach (Collider other in all.Where(c => c != trigger && (c.attachedRigidbody || c is CharacterController || trigger.attachedRigidbody)))
                {
                    if (other.isTrigger && now.Contains((other, trigger))) continue;
                    if (trigger.bounds.Overlaps(other.bounds)) now.Add((trigger, other));
                }
            }
            // OnTriggerStay is never sent; Unity sends it on every physics step while a pair
            // overlaps.
            foreach ((Collider, Collider) pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter");
            foreach ((Collider, Collider) pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Notify(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify((Collider trigger, Collider other) pair, string message)
        {
            World.Send(pair.trigger.gameObject, message, pair.other);
            if (pair.other) World.Send(pair.other.gameObject, message, pair.trigger);
            Rigidbody body = pair.other ? pair.other.attachedRigidbody : null;
            if (body && body.gameObject != pair.other.gameObject) World.Send(body.gameObject, message, pair.trigger);
        }
    }
}
