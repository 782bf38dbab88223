// Stand-in for the Unity engine: the objects, components and player loop that the game's scripts use.
// The host (example/) builds the scenes, sets the screen and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool Alive => !destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy keeps the original's name, whereas Unity appends "(Clone)" to it.
            GameObject copy = original.Copy();
            copy.transform.position = position;
            Engine.Wake();
            return copy;
        }

        public static void Destroy(GameObject obj) => Engine.dying.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (Dead(a) && Dead(b));

        public static bool operator !=(Object a, Object b) => !(a == b);

        static bool Dead(Object o) => ReferenceEquals(o, null) || !o.Alive;

        public override bool Equals(object o) => base.Equals(o);

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeInHierarchy)
                return null;
            return GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.m_Type0.IsInstanceOfType))
                    AddComponent(required.m_Type0);
            // Awake is not called here, only at the next Engine.Wake on Instantiate or scene load,
            // whereas Unity calls Awake at once when adding to an active GameObject.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy()
        {
            var copy = new GameObject(name) { active = active };
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                Component clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy().transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Alive => gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position is stored per object and does not follow the parent, unlike Unity, where moving
        /// a parent moves its children with it.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        /// <summary>
        /// Passing null throws here, where Unity makes the object a root, and the old parent keeps
        /// this transform in its children list, which Unity would update.
        /// </summary>
        public void SetParent(Transform p)
        {
            parent = p;
            p.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    // The player loop: the host runs it a frame at a time, each frame 1/60 s of game time.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> dying = new List<GameObject>();
        static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static float time;

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
                Frame();
        }

        public static void Frame()
        {
            time += 1 / 60f;
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
                b.Call("Update");
            foreach (var r in routines.ToArray().Where(r => time >= r.at))
            {
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }
            DG.Tweening.Tweener.UpdateAll(1 / 60f);
            Input.Release();
            foreach (GameObject go in dying.ToArray())
                Kill(go);
            dying.Clear();
            if (SceneManager.pending != null)
                Load();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner != null && routine.MoveNext())
                routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void Wake()
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Call("Awake");
            }
        }

        static void Load()
        {
            string scene = SceneManager.pending;
            SceneManager.pending = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept).ToArray())
                Kill(go);
            SceneManager.scenes[scene]();
            Wake();
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
                Kill(child.gameObject);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public static Vector2 zero => new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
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
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float width, height;
    }

    public struct Color
    {
        public float a;
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
        public Color color = new Color { a = 1 };
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// This is the first camera on an active object, whereas Unity returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

        float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3(transform.position.x + (p.x - Screen.width / 2f) / PixelsPerUnit, transform.position.y + (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) =>
            new Vector3((p.x - transform.position.x) * PixelsPerUnit + Screen.width / 2f, (p.y - transform.position.y) * PixelsPerUnit + Screen.height / 2f, p.z);
    }

    public static class Screen
    {
        public static int width, height;
    }

    public static class Input
    {
        static bool down;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => down && button == 0;

        public static void Tap(Vector3 point)
        {
            mousePosition = point;
            down = true;
        }

        internal static void Release() => down = false;
    }

    public class Collider2D : Component
    {
    }

    public struct RaycastHit2D
    {
        public Transform transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        // A zero-length ray: the top collider whose sprite holds the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // Hits are tested against the sprite's rect at 100 pixels per unit times localScale,
            // and the highest sortingOrder wins. Unity instead tests each collider's own shape and
            // returns the closest hit along the ray.
            SpriteRenderer top = Object.FindObjectsOfType<Collider2D>().Select(c => c.GetComponent<SpriteRenderer>())
                .Where(r => Holds(r, origin)).OrderByDescending(r => r.sortingOrder).FirstOrDefault();
            return new RaycastHit2D { transform = top?.transform };
        }

        static bool Holds(SpriteRenderer r, Vector2 p)
        {
            Vector3 c = r.transform.position, s = r.transform.localScale;
            return Math.Abs(p.x - c.x) * 200 <= r.sprite.rect.width * s.x && Math.Abs(p.y - c.y) * 200 <= r.sprite.rect.height * s.y;
        }
    }

    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void Open(string path)
        {
            file = path;
            ints.Clear();
            if (File.Exists(path))
                foreach (string[] pair in File.ReadAllLines(path).Select(l => l.Split('=')))
                    ints[pair[0]] = int.Parse(pair[1]);
        }

        public static bool HasKey(string key) => ints.ContainsKey(key);

        public static int GetInt(string key) => ints.GetValueOrDefault(key);

        public static void SetInt(string key, int value) => ints[key] = value;

        public static void Save() => File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value));
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
        public int sortingOrder;
    }
}
