// Stand-in for the Unity engine, written for this project and not Unity's code: the player loop,
// time, input, saved settings, resources and scene loading. Engine is the host's side (not a
// Unity API): it holds the one scene of the process and runs it a frame at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();

        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static string sceneToLoad;

        /// <summary>Every object of the scene, active or not, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> sceneObjects => objects;

        /// <summary>Runs one frame of dt seconds: Awake, Start and Update, the physics step, then
        /// the due destroys and scene loads.</summary>
        public static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy && b.enabled))
            {
                Call(behaviour, "Update");
            }
            Physics(Time.deltaTime);
            foreach (var due in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.target);
            }
            while (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                Clear();
                SceneManagement.SceneManager.scenes[name]();
            }
            Input.EndFrame();
        }

        /// <summary>Empties the scene at once, without OnDestroy calls.</summary>
        static void Clear()
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            destroys.Clear();
            contacts.Clear();
        }

        /// <summary>Clear, with time and input back as at start-up.</summary>
        public static void Reset()
        {
            Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
            Input.Reset();
        }

        internal static void Destroy(GameObject target, float t) => destroys.Add((target, Time.time + t));

        static void DestroyNow(GameObject target)
        {
            if (target.destroyed)
            {
                return;
            }
            foreach (Transform child in target.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                Call(behaviour, "OnDestroy");
            }
            target.destroyed = true;
            target.transform.SetParent(null);
            objects.Remove(target);
        }

        /// <summary>Takes a registered asset and its children out of the scene.</summary>
        internal static void Remove(GameObject asset)
        {
            objects.Remove(asset);
            asset.transform.children.ForEach(c => Remove(c.gameObject));
        }

        static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : args, null);
        }

        static void Send(GameObject target, string method, object arg)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                Call(behaviour, method, arg);
            }
        }

        internal static List<Collider2D> Colliders() => objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>Whether two colliders' boxes overlap; touching counts.</summary>
        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            const float eps = 1e-4f;
            Bounds p = a.bounds, q = b.bounds;
            return p.min.x <= q.max.x + eps && q.min.x <= p.max.x + eps && p.min.y <= q.max.y + eps && q.min.y <= p.max.y + eps;
        }

        /// <summary>Non-kinematic bodies fall and move by their velocity, and a body falling onto a
        /// solid collider without a body is set on top of it; then new overlaps send their enter messages.</summary>
        static void Physics(float dt)
        {
            List<Collider2D> colliders = Colliders();
            bool[] bodied = colliders.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            foreach (Rigidbody2D body in objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null && !b.isKinematic).ToList())
            {
                body.velocity.y += -9.81f * body.gravityScale * dt;
                Collider2D own = body.GetComponent<Collider2D>();
                float bottom = own != null ? own.bounds.min.y : 0f;
                body.position += body.velocity * dt;
                for (int i = 0; own != null && body.velocity.y < 0 && i < colliders.Count; i++)
                {
                    Collider2D ground = colliders[i];
                    if (!bodied[i] && !ground.isTrigger && ground.bounds.max.y <= bottom + 1e-4f && Overlap(own, ground))
                    {
                        body.position += new Vector2(0, ground.bounds.max.y - own.bounds.min.y);
                        body.velocity.y = 0;
                    }
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!(bodied[i] || bodied[j]) || a.gameObject == b.gameObject || !Overlap(a, b) || !now.Add((a, b)) || contacts.Contains((a, b)))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                        Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                    }
                }
            }
            contacts = now;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float timeScale = 1f;

        /// <summary>Game time: the sum of the scaled frame times.</summary>
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static bool isDebugBuild;

        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>Kept in a file, PlayerPrefs.txt in the working folder unless path points elsewhere.</summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum KeyCode { F = 102 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host sets the input between frames; a down or up event holds for one frame,
    /// and a held touch stays Stationary or Moved until it ends.</summary>
    public static class Input
    {
        static bool mouseDown, mouseUp;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        public static Touch[] touches { get; private set; } = new Touch[0];

        public static int touchCount => touches.Length;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static void MouseDown(float x, float y)
        {
            mousePosition = new Vector3(x, y);
            mouseDown = true;
        }

        public static void MouseMove(float x, float y) => mousePosition = new Vector3(x, y);

        public static void MouseUp() => mouseUp = true;

        public static void KeyDown(KeyCode key) => keysDown.Add(key);

        public static void KeyUp(KeyCode key) => keysUp.Add(key);

        /// <summary>As on a touch device, the first touch also moves mousePosition.</summary>
        public static void TouchDown(float x, float y) => SetTouch(x, y, TouchPhase.Began);

        public static void TouchMove(float x, float y) => SetTouch(x, y, touchCount > 0 && touches[0].phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved);

        public static void TouchUp()
        {
            if (touchCount > 0)
            {
                touches[0].phase = TouchPhase.Ended;
            }
        }

        static void SetTouch(float x, float y, TouchPhase phase)
        {
            touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
            mousePosition = new Vector3(x, y);
        }

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            keysDown.Clear();
            keysUp.Clear();
            if (touchCount > 0)
            {
                touches = touches[0].phase == TouchPhase.Ended ? new Touch[0] : new[] { new Touch { position = touches[0].position, phase = TouchPhase.Stationary } };
            }
        }

        internal static void Reset()
        {
            EndFrame();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out Object asset) ? asset as T : null;

        /// <summary>Host side: the asset leaves the scene and gets no calls.</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject gameObject)
            {
                Engine.Remove(gameObject);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Host side: the builder that LoadScene runs for this name.</summary>
        public static void Register(string name, Action build) => scenes[name] = build;

        /// <summary>At the end of the frame every object of the scene is destroyed and the scene is built again.</summary>
        public static void LoadScene(string name) => Engine.sceneToLoad = name;
    }
}
