// A plain stand-in for the Unity engine, not the engine: only the types and members that the
// project's code calls, plus the least that a host needs to build a scene in code and run frames
// (Engine.Step). There is no rendering, physics or path finding: a host sends the physics
// messages itself, and the ground plane y = 0 is the whole NavMesh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Engine.time + t));

        /// <summary>
        /// Only the name, tag, position and rotation carry over, and the copy is always active.
        /// Unity clones every component and child, keeps the original's active state and adds
        /// (Clone) to the name.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Live<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Engine.objects.Add(this);
        }

        /// <summary>
        /// This only sets the flag: children keep their own state and no OnEnable or OnDisable is
        /// sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
            var component = Attach((Component)Activator.CreateInstance(type));
            (component as MonoBehaviour)?.Message("Awake");
            return component;
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the named message on every behaviour of this object, as the engine's physics would.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A behaviour with no method of that name is passed over silently, whereas Unity by
            // default logs an error when no receiver exists.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Message(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Inactive children are searched too; Unity leaves them out unless includeInactive is
        /// true.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => gameObject.components.OfType<T>()
            .Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();

        public bool CompareTag(string value) => tag == value;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent;
        Vector3 place;
        public Quaternion rotation = Quaternion.identity;

        /// <summary>Children move with their parent; a turn is not passed on to them.</summary>
        public Vector3 position
        {
            get => place;
            set
            {
                foreach (var child in children) child.position += value - place;
                place = value;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Message(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var arguments = method?.GetParameters().Length > 0 ? new[] { value } : null;
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public static void print(object message) => Console.WriteLine(message);
    }

    /// <summary>The host's side of the engine: runs frames and empties the scene.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static double time;

        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>
        /// Runs one frame: Start, the agents, due coroutines and Invokes, then due Destroys. Messages a
        /// host sends between two frames stand for the physics of the next one.
        /// </summary>
        public static void Step(float seconds)
        {
            // No Update, LateUpdate or FixedUpdate is sent, and Start also reaches disabled
            // behaviours. Unity calls Update every frame and holds Start back until a script is
            // enabled.
            Time.deltaTime = seconds;
            time += seconds;
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Message("Start");
            }
            foreach (var agent in Live<AI.NavMeshAgent>().Where(a => a.enabled)) agent.Move(seconds);
            foreach (var due in routines.Where(r => r.at <= time).ToList())
            {
                routines.Remove(due);
                Run(due.owner, due.routine);
            }
            foreach (var due in invokes.Where(i => i.at <= time).ToList())
            {
                invokes.Remove(due);
                due.owner.Message(due.method);
            }
            DestroyDue();
        }

        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            time = 0;
        }

        internal static List<T> Live<T>() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            // Any yielded value other than WaitForSeconds, a nested IEnumerator included, resumes
            // on the next frame; Unity runs a nested IEnumerator as a coroutine of its own.
            // Routines also keep running after SetActive(false), which stops them in Unity.
            if (routine.MoveNext()) routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static void DestroyDue()
        {
            foreach (var due in destroys.Where(d => d.at <= time).ToList())
            {
                destroys.Remove(due);
                Kill(due.obj);
            }
        }

        static void Kill(Object obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                objects.Remove(gameObject);
                foreach (var child in gameObject.transform.children.ToList()) Kill(child.gameObject);
                foreach (var component in gameObject.components.ToList()) Kill(component);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour)
                {
                    routines.RemoveAll(r => r.owner == behaviour);
                    invokes.RemoveAll(i => i.owner == behaviour);
                    behaviour.Message("OnDestroy");
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do point = new Vector3(Unit(), Unit(), Unit());
                while (point.magnitude > 1);
                return point;
            }
        }

        static float Unit() => (float)(generator.NextDouble() * 2 - 1);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Turns forward (0, 0, 1) to face along the given way, with the world's up kept up.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.magnitude == 0) return identity;
            double yaw = Math.Atan2(forward.x, forward.z) / 2, pitch = -Math.Asin(forward.y / forward.magnitude) / 2;
            return new Quaternion((float)(Math.Cos(yaw) * Math.Sin(pitch)), (float)(Math.Sin(yaw) * Math.Cos(pitch)),
                (float)(-Math.Sin(yaw) * Math.Sin(pitch)), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
            var q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            var twice = Vector3.Cross(axis, v) * 2;
            return v + twice * q.w + Vector3.Cross(axis, twice);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Any name is stored and read back, while Unity keeps only the parameters its controller
        /// defines and warns on others.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }

    public class CapsuleCollider : Collider { }

    public class Collision
    {
        public readonly Collider collider;
        public readonly Rigidbody rigidbody;
        public readonly GameObject gameObject;

        /// <summary>The collision as seen by the other body, made from the collider that hit it.</summary>
        public Collision(Collider other)
        {
            collider = other;
            rigidbody = other.GetComponent<Rigidbody>();
            gameObject = other.gameObject;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, while in Unity it turns false once a non-looping clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool hasPath { get; private set; }
        public Vector3 destination { get; private set; }

        /// <summary>Straight distance to the destination while there is one, 0 without.</summary>
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;
        public Vector3 desiredVelocity => remainingDistance > stoppingDistance ? (destination - transform.position).normalized * speed : Vector3.zero;

        /// <summary>
        /// This always succeeds, even with the agent disabled; Unity logs an error unless the agent
        /// is active and placed on a NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return hasPath = true;
        }

        public void ResetPath() => hasPath = false;

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }

        /// <summary>Moves toward the destination at speed and stops at stoppingDistance (exactly on it when that is 0).</summary>
        internal void Move(float seconds)
        {
            // The agent moves at full speed from the first frame with no acceleration, turning or
            // avoidance, unlike Unity's agent.
            float left = remainingDistance - stoppingDistance;
            if (left <= 0) return;
            var position = transform.position;
            transform.position = speed * seconds >= left && stoppingDistance == 0 ? destination
                : position + (destination - position).normalized * Math.Min(speed * seconds, left);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>The plane y = 0, all of it area 0: finds the point straight below or above within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return (areaMask & 1) != 0 && Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}
