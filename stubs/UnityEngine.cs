// Stand-in for the Unity engine: only the members that src/ calls, plus Engine, the few controls
// that example/ needs to do the Unity player's part (run frames, keep prefabs out of the scene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class HideInInspector : Attribute { }

    public class Object
    {
        public string name;

        // Copies an object with its children and components into the scene; references to
        // anything inside the original point at the copies.
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = clone(original, map);
            copy.name += "(Clone)";
            foreach (var b in map.Values.OfType<MonoBehaviour>())
            {
                b.awoken = b.started = false;
                for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(b) is Object o && map.TryGetValue(o, out var m)) f.SetValue(b, m);
            }
            foreach (var g in copy.tree().Where(g => g.activeInHierarchy).ToList())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) b.enable();
            return copy;
        }

        static GameObject clone(GameObject g, Dictionary<Object, Object> map)
        {
            var n = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
            n.transform.position = g.transform.position;
            n.transform.eulerAngles = g.transform.eulerAngles;
            n.transform.localScale = g.transform.localScale;
            map[g] = n;
            map[g.transform] = n.transform;
            foreach (var c in g.components.Skip(1))
            {
                // MemberwiseClone copies every field, private and unserialized ones included,
                // unlike Unity, whose copies carry only serialized fields.
                var k = (Component)c.MemberwiseClone();
                k.gameObject = n;
                n.components.Add(k);
                map[c] = k;
            }
            foreach (var child in g.transform.children) clone(child.gameObject, map).transform.SetParent(n.transform);
            return n;
        }

        // Takes an object and its children out of the scene; twice is harmless.
        public static void Destroy(GameObject g)
        {
            // Removal happens at once and sends neither OnDisable nor OnDestroy, unlike Unity,
            // which destroys at the end of the frame and calls both.
            foreach (var o in g.tree()) { o.live = false; Engine.objects.Remove(o); }
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag that
        /// is not defined.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public readonly Transform transform;
        public readonly List<Component> components = new();
        public bool live = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (live && activeInHierarchy) (c as MonoBehaviour)?.enable();
            return c;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var all = tree().ToList();
            var before = all.Select(g => g.activeInHierarchy).ToList();
            activeSelf = value;
            for (int i = 0; i < all.Count; i++)
                if (all[i].live && before[i] != all[i].activeInHierarchy)
                    foreach (var b in all[i].components.OfType<MonoBehaviour>().ToList())
                        if (value) b.enable(); else b.send("OnDisable");
        }

        internal IEnumerable<GameObject> tree() => transform.children.SelectMany(c => c.gameObject.tree()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// Positions are independent of the parent here, unlike Unity, where moving a parent moves
        /// its children, and eulerAngles are not brought into 0 to 360 as Unity does.
        /// </summary>
        public Vector3 position, eulerAngles, localScale = Vector3.one;
        public Transform parent;
        public readonly List<Transform> children = new();

        public Vector3 right => new Vector3(MathF.Cos(eulerAngles.z * MathF.PI / 180), MathF.Sin(eulerAngles.z * MathF.PI / 180), 0);

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        /// <summary>
        /// Moves in world axes, unlike Unity's Translate, which by default moves along the object's
        /// own rotated axes.
        /// </summary>
        public void Translate(Vector3 v) => position += v;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal void enable()
        {
            if (!awoken) { awoken = true; send("Awake"); }
            send("OnEnable");
        }

        public void Invoke(string method, float delay) => Engine.invokes.Add((this, method, Time.time + delay));
        public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.behaviour == this && i.method == method);
    }

    public enum RigidbodyType2D { Dynamic, Kinematic }

    // Mass 1; gravity -9.81 on Dynamic bodies; a force acts over one physics step.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public RigidbodyType2D bodyType;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;

        internal void step(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (force + new Vector2(0, -9.81f)) * dt;
                angularVelocity += torque * dt * 180 / MathF.PI;
            }
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.eulerAngles += new Vector3(0, 0, angularVelocity * dt);
        }
    }

    // A circle.
    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    public class Camera : Component
    {
        public Color backgroundColor;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    // A blank placeholder for art.
    public class Sprite : Object { }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s for every frame, unlike Unity, where deltaTime in Update varies with the
        /// real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => Engine.frames * deltaTime;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * random.Next(int.MaxValue) / (float)(int.MaxValue - 1);
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static bool down, up;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        // The host presses or releases the button for the next frame.
        public static void press() => down = true;
        public static void release() => up = true;
        internal static void clear() => down = up = false;
    }

    // Kept in a file in the working directory, so saved progress comes back on the next start.
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";

        static Dictionary<string, string> read() =>
            File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new();

        static void write(string key, string value)
        {
            var all = read();
            all[key] = value;
            File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int value = 0) => read().TryGetValue(key, out var v) ? int.Parse(v) : value;
        public static void SetInt(string key, int value) => write(key, value.ToString());
        public static string GetString(string key, string value = "") => read().TryGetValue(key, out var v) ? v : value;
        public static void SetString(string key, string value) => write(key, value);
        public static void DeleteAll() => File.Delete(file);
    }

    // The host's controls: the scene's objects and its frames.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        internal static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        public static int frames;

        // Empties the scene and starts time again.
        public static void reset()
        {
            objects.Clear();
            invokes.Clear();
            touching.Clear();
            frames = 0;
            Input.clear();
            DG.Tweening.DOTween.Clear();
        }

        // A prefab is an object kept out of the scene; Instantiate puts copies of it in.
        public static GameObject prefab(GameObject g)
        {
            Object.Destroy(g);
            return g;
        }

        // One frame of 0.02 s.
        public static void frame()
        {
            each("Start");
            each("FixedUpdate");
            physics();
            each("Update");
            DG.Tweening.DOTween.update(Time.deltaTime);
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
                if (invokes.Remove(i)) i.behaviour.send(i.method);
            each("LateUpdate");
            Input.clear();
            frames++;
        }

        static IEnumerable<T> all<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        static void each(string message)
        {
            foreach (var b in all<MonoBehaviour>())
                if (b.gameObject.live && b.gameObject.activeInHierarchy && b.started != (message == "Start"))
                {
                    b.started = true;
                    b.send(message);
                }
        }

        static void physics()
        {
            var colliders = all<Collider2D>();
            foreach (var body in all<Rigidbody2D>())
            {
                body.step(Time.deltaTime);
                var c = body.GetComponent<Collider2D>();
                if (c == null) continue;
                foreach (var o in colliders.Where(o => o != c))
                {
                    float dx = c.transform.position.x - o.transform.position.x, dy = c.transform.position.y - o.transform.position.y;
                    // A new overlap sends OnTriggerEnter2D only to the moving body's own
                    // behaviours, unlike Unity, which also sends it to the other collider's
                    // object.
                    if (!o.gameObject.activeInHierarchy || dx * dx + dy * dy >= (c.radius + o.radius) * (c.radius + o.radius))
                        touching.Remove((c, o));
                    else if (touching.Add((c, o)))
                        foreach (var b in body.gameObject.components.OfType<MonoBehaviour>().ToList()) b.send("OnTriggerEnter2D", o);
                }
            }
        }
    }
}
