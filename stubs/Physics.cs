// Stand-in for Unity's physics (UnityEngine.Rigidbody, Collider, BoxCollider, Collision,
// RaycastHit, Physics, LayerMask): a plain one, with no gravity and no collision response, so bodies
// pass through each other. Speeds decay each step in place of friction, and a body moving over the
// ground rolls along its way as it would on a floor; a body under a small speed that no force pushed
// in the step sleeps. Colliders are axis-aligned boxes from the transform's position and scale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, not from the project's layer settings as in
        /// Unity, so GetMask ignores any name not listed.
        /// </summary>
        static readonly string[] s_LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Dice" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(n => Array.IndexOf(s_LayerNames, n)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        const float k_Damping = 1f;
        const float k_SleepSpeed = 0.1f;

        public float mass = 1;

        /// <summary>
        /// With no gravity here, FreezePositionY is what keeps a body on the floor.
        /// </summary>
        public RigidbodyConstraints constraints;

        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        /// <summary>
        /// A new body starts asleep and stays so until a velocity or force is given, whereas Unity
        /// starts a body awake.
        /// </summary>
        bool m_Sleeping = true;
        bool m_Pushed;

        public Vector3 velocity
        {
            get => m_Velocity;
            set
            {
                m_Velocity = value;
                m_Sleeping &= value == Vector3.zero;
            }
        }

        public Vector3 angularVelocity
        {
            get => m_AngularVelocity;
            set
            {
                m_AngularVelocity = value;
                m_Sleeping &= value == Vector3.zero;
            }
        }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public bool IsSleeping() => m_Sleeping;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // The force changes the velocity at once, so the velocity reads changed before the
            // next step, unlike Unity, which applies added forces during the physics step.
            velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime);
            m_Pushed |= force != Vector3.zero;
        }

        /// <summary>
        /// Also spins the body by the force's moment about its centre.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            if (!freezeRotation)
            {
                Vector3 size = Size;
                // A single scalar inertia stands in for Unity's per-axis inertia tensor. For a 1
                // by 1 by 1 box of mass 1, the squared size is 3, giving 3/18 = 1/6 about every
                // axis.
                float inertia = mass * size.sqrMagnitude / 18;
                angularVelocity += Vector3.Cross(position - transform.position, force) / inertia * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime);
            }
        }

        Vector3 Size
        {
            get
            {
                BoxCollider box = GetComponent<BoxCollider>();
                return box != null ? box.WorldMax - box.WorldMin : transform.lossyScale;
            }
        }

        internal void Step(float deltaTime)
        {
            if (m_Sleeping)
            {
                return;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                m_Velocity.y = 0;
            }
            transform.position += m_Velocity * deltaTime;
            if (!freezeRotation)
            {
                Vector3 rolling = Vector3.Cross(Vector3.up, new Vector3(m_Velocity.x, 0, m_Velocity.z)) / (Size.y / 2);
                Vector3 spin = m_AngularVelocity + rolling;
                transform.rotation = Quaternion.AngleAxis(spin.magnitude * deltaTime * Mathf.Rad2Deg, spin) * transform.rotation;
            }
            float keep = Math.Max(0, 1 - k_Damping * deltaTime);
            m_Velocity *= keep;
            m_AngularVelocity *= keep;
            if (m_Velocity.magnitude < k_SleepSpeed && m_AngularVelocity.magnitude < k_SleepSpeed && !m_Pushed)
            {
                m_Velocity = m_AngularVelocity = Vector3.zero;
                m_Sleeping = true;
            }
            m_Pushed = false;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Vector3 WorldMin => transform.position;
        internal virtual Vector3 WorldMax => transform.position;

        public Vector3 ClosestPoint(Vector3 position) => Vector3.Min(Vector3.Max(position, WorldMin), WorldMax);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 HalfExtents
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }

        internal override Vector3 WorldMin => transform.TransformPoint(center) - HalfExtents;
        internal override Vector3 WorldMax => transform.TransformPoint(center) + HalfExtents;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        readonly ContactPoint m_Contact;

        internal Collision(Collider other, Vector3 point)
        {
            collider = other;
            m_Contact = new ContactPoint { point = point };
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;

        /// <summary>
        /// Any index returns the one contact, the centre of the overlap box, whereas Unity's
        /// GetContact requires an index below the contact count.
        /// </summary>
        public ContactPoint GetContact(int index) => m_Contact;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Triggers are always left out of queries, whereas Unity's queries hit triggers by
        /// default.
        /// </summary>
        static List<Collider> Colliders(int layerMask) => Engine.Live<Collider>().Where(c => !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0).ToList();

        /// <summary>
        /// Colliders that the ray starts inside are not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, Vector3.zero, maxDistance, layerMask, out hitInfo);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Cast(start, end - start, Vector3.zero, (end - start).magnitude, layerMask, out hitInfo);

        /// <summary>
        /// Sweeps the box by casting its centre against every box grown by its half extents; the
        /// orientation is not used.
        /// </summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask) =>
            Cast(center, direction, halfExtents, maxDistance, layerMask, out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        static bool Cast(Vector3 origin, Vector3 direction, Vector3 grow, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider collider in Colliders(layerMask))
            {
                Vector3 min = collider.WorldMin - grow;
                Vector3 max = collider.WorldMax + grow;
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                Vector3 normal = Vector3.zero;
                bool missed = false;
                for (int axis = 0; axis < 3 && !missed; axis++)
                {
                    if (Math.Abs(dir[axis]) < 1e-7f)
                    {
                        missed = origin[axis] < min[axis] || origin[axis] > max[axis];
                        continue;
                    }
                    float t1 = (min[axis] - origin[axis]) / dir[axis];
                    float t2 = (max[axis] - origin[axis]) / dir[axis];
                    if (Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        normal = Vector3.zero;
                        normal[axis] = -Math.Sign(dir[axis]);
                    }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!missed && enter >= 0 && enter <= exit && enter <= best)
                {
                    best = enter;
                    hitInfo = new RaycastHit { point = origin + dir * enter, normal = normal, distance = enter, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Moves the bodies, then tells the pairs of colliders that began or ceased to overlap.
        /// Pairs under one body, or with no body at all, are skipped.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                body.Step(deltaTime);
            }
            List<Collider> colliders = Engine.Live<Collider>();
            s_Touching.RemoveWhere(pair => !pair.Item1.m_Live || !pair.Item2.m_Live);
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody;
                    Rigidbody bodyB = b.attachedRigidbody;
                    if (bodyA == bodyB || !a.m_Live || !b.m_Live)
                    {
                        continue;
                    }
                    Vector3 min = Vector3.Max(a.WorldMin, b.WorldMin);
                    Vector3 max = Vector3.Min(a.WorldMax, b.WorldMax);
                    bool overlapping = min.x < max.x && min.y < max.y && min.z < max.z;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (overlapping && s_Touching.Add((a, b)))
                    {
                        Vector3 contact = (min + max) / 2;
                        Notify(a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision(b, contact));
                        Notify(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision(a, contact));
                    }
                    else if (!overlapping && s_Touching.Remove((a, b)) && trigger)
                    {
                        Notify(a, "OnTriggerExit", b);
                        Notify(b, "OnTriggerExit", a);
                    }
                }
            }
        }

        static void Notify(Collider collider, string message, object argument)
        {
            // Only scripts on the collider's own object are told, where Unity also sends collision
            // messages to the scripts on the object of the attached Rigidbody.
            foreach (MonoBehaviour behaviour in collider.GetComponents<MonoBehaviour>())
            {
                if (behaviour.m_Live)
                {
                    behaviour.Send(message, argument);
                }
            }
        }
    }
}
