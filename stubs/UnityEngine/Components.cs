// Stand-in for the engine: physics, rendering, sound, camera, GUI and the small static services.
// Nothing is drawn or played; each part keeps what it is told so a host can read it back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box of size around center, scaled by the object.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Usable => !destroyed && enabled && gameObject.Live;

        internal void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.LossyScale, c = transform.position + Vector3.Scale(s, center);
            Vector3 half = Vector3.Scale(s, size) / 2;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = c - half;
            max = c + half;
        }

        internal bool Overlaps(Collider other)
        {
            Box(out Vector3 a0, out Vector3 a1);
            other.Box(out Vector3 b0, out Vector3 b1);
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
        }

        internal float DistanceTo(Vector3 p)
        {
            Box(out Vector3 min, out Vector3 max);
            float dx = Math.Max(Math.Max(min.x - p.x, 0), p.x - max.x);
            float dy = Math.Max(Math.Max(min.y - p.y, 0), p.y - max.y);
            float dz = Math.Max(Math.Max(min.z - p.z, 0), p.z - max.z);
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>Distance along the ray to the box, or -1 when the ray misses it.</summary>
        internal float RayDistance(Vector3 origin, Vector3 dir)
        {
            Box(out Vector3 min, out Vector3 max);
            float near = 0, far = float.MaxValue;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return -1; continue; }
                float t0 = (lo[i] - o[i]) / d[i], t1 = (hi[i] - o[i]) / d[i];
                if (t0 > t1) (t0, t1) = (t1, t0);
                near = Math.Max(near, t0);
                far = Math.Min(far, t1);
                if (near > far) return -1;
            }
            return near;
        }
    }

    public class BoxCollider : Collider { }

    /// <summary>Move shifts the object by the motion, with no collision response; a disabled controller does not move.</summary>
    public class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            if (enabled) transform.position += motion;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static List<Collider> Colliders() =>
            Host.LiveObjects().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => OverlapSphere(position, radius, layerMask).Length > 0;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders().Where(c => InMask(c, layerMask) && c.DistanceTo(position) <= radius).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && query == QueryTriggerInteraction.Ignore)) continue;
                float d = c.RayDistance(origin, dir);
                if (d >= 0 && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = origin + dir * d };
                }
            }
            return best < float.MaxValue;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { name = "Default-Material"; }
        public Material(Material source)
        {
            name = source.name;
            foreach (var c in source.colors) colors[c.Key] = c.Value;
        }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
        public void SetColor(string property, Color color) => colors[property] = color;
    }

    public class Renderer : Component
    {
        Material current, instance;
        public Material sharedMaterial { get => current; set => current = value; }
        /// <summary>Reading it makes this renderer's own copy, named "X (Instance)", the first time.</summary>
        public Material material
        {
            get
            {
                if (current == null) current = new Material();
                if (current != instance)
                {
                    instance = new Material(current);
                    instance.name = current.name + " (Instance)";
                    current = instance;
                }
                return current;
            }
            set => current = value;
        }
    }

    public class MeshRenderer : Renderer { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>Triggers set so far, and the last state played.</summary>
        public readonly List<string> triggers = new List<string>();
        public string state;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void Play(string stateName) => state = stateName;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float range = 10f;
        public float spotAngle = 30f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>A plain perspective camera looking along its forward axis.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            float k = Screen.height / 2f / ((float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z);
            return new Vector3(Screen.width / 2f + p.x * k, Screen.height / 2f + p.y * k, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * position.z / (Screen.height / 2f);
            Vector3 local = new Vector3((position.x - Screen.width / 2f) * k, (position.y - Screen.height / 2f) * k, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        public static void Quit()
        {
            Host.QuitRequested = true;
            Console.WriteLine("Application.Quit: quitting was asked");
        }
    }

    public static class Debug
    {
        static void Write(string line) { Console.WriteLine(line); Host.log.Add(line); }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
    }

    public class GUIStyle { }

    public static class GUI
    {
        public static void Label(Rect position, string text) => Host.labels.Add(text);
    }

    /// <summary>Editor drawing: does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
