// Stand-in for the Unity engine (UnityEngine): a plain scene of objects, components and
// MonoBehaviours, frames of game time, coroutines and PlayerPrefs, with only the members that the
// game calls. It is not Unity: there is no renderer and no scene file. Scene objects make their
// children on first lookup; the frames run when stubs/Player.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies a GameObject's tree (names, active flags, transforms, component types) under parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Only component types are copied, so each copy starts with default field values (a
            // Text with no text), while Unity's Instantiate copies the field values too.
            return Clone(original, parent);
        }

        private static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name);
            copy.transform.SetParent(parent);
            copy.activeSelf = source.activeSelf;
            Transform from = source.transform;
            copy.transform.localPosition = from.localPosition;
            copy.transform.localScale = from.localScale;
            copy.transform.localEulerAngles = from.localEulerAngles;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)from).sizeDelta;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) copy.AddComponent(c.GetType());
            }
            for (int i = 0; i < from.childCount; i++)
            {
                Clone(from.GetChild(i).gameObject, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Removes an object (or a component's object) from the scene.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // The object leaves the scene at once here; Unity destroys it only at the end of the
            // current frame.
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.destroyed = true;
            go.transform.SetParent(null);
            GameObject.roots.Remove(go);
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool scene;
        internal bool destroyed;

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; }
        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            // Every object gets a RectTransform here, while Unity gives a plain new GameObject a
            // Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            roots.Add(this);
        }

        /// <summary>
        /// Finds a scene root by name; the stand-in's scene makes it on first lookup.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Only roots are searched, inactive ones included, and a missing name makes a new
            // root; Unity searches active objects at any depth and returns null when none matches.
            GameObject go = roots.Find(r => r.name == name);
            if (go == null)
            {
                go = new GameObject(name);
                go.scene = true;
            }
            return go;
        }

        public void SetActive(bool value)
        {
            // Awake is not called here but waits for the next frame's pass over the behaviours,
            // while Unity calls Awake during SetActive(true) on an object that was never active.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour behaviour = c as MonoBehaviour;
            if (behaviour != null)
            {
                MonoBehaviour.all.Add(behaviour);
                if (activeInHierarchy) behaviour.Wake();
            }
            return c;
        }

        /// <summary>
        /// The component of that type; one is added where there is none.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = components.Find(type.IsInstanceOfType);
            // Unity's GetComponent returns null where the object has no such component.
            return c ?? AddComponent(type);
        }

        public bool TryGetComponent<T>(out T component) where T : Component
        {
            component = (T)components.Find(c => c is T);
            return component != null;
        }

        /// <summary>
        /// The existing components of that type on this object and its active children.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list) where T : Component
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components)
            {
                if (c is T) list.Add((T)c);
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Collect(go.transform.GetChild(i).gameObject, list);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component
    {
        private List<Transform> children = new List<Transform>();
        private Vector3 euler;
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// Read back in 0..360, as Unity does: -40 reads 320.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return new Vector3(Repeat(euler.x), Repeat(euler.y), Repeat(euler.z)); }
            set { euler = value; }
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored, so this is the sum of local positions; Unity
            // applies both.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        private static float Repeat(float angle)
        {
            float a = angle % 360f;
            return a < 0 ? a + 360f : a;
        }

        /// <summary>
        /// A direct child by name; under a scene object a missing child is made.
        /// </summary>
        public Transform Find(string name)
        {
            // A name with a slash is compared whole, not followed as a path as Unity's Find does.
            Transform child = children.Find(c => c.gameObject.name == name);
            if (child == null && gameObject.scene)
            {
                GameObject go = new GameObject(name);
                go.scene = true;
                go.transform.SetParent(this);
                child = go.transform;
            }
            return child;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// The local position is kept, so the world position shifts; Unity's SetParent keeps the
        /// world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            else GameObject.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            else if (!gameObject.destroyed) GameObject.roots.Add(gameObject);
        }

        public int GetSiblingIndex()
        {
            return parent == null ? GameObject.roots.IndexOf(gameObject) : parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            parent.children.Remove(this);
            parent.children.Insert(Math.Min(index, parent.children.Count), this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal float wakeTime;
        internal int frame;
        internal bool done;
    }

    /// <summary>
    /// Awake when added to an active object, Start before the first Update, Update every frame
    /// while active and enabled; coroutines resume after the Updates of a frame.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal static List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        private bool awoken;
        private bool started;

        private void Call(string method)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                if (m != null) ((Action)Delegate.CreateDelegate(typeof(Action), this, m))();
            }
            catch (Exception e)
            {
                Player.Report(e);
            }
        }

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        internal void Frame()
        {
            if (gameObject.destroyed || !enabled || !gameObject.activeInHierarchy) return;
            Wake();
            if (!started)
            {
                started = true;
                Call("Start");
            }
            Call("Update");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, null));
            c.name = methodName;
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == this && c.name == methodName) c.done = true;
            }
        }

        internal static void Resume(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Player.Report(e);
                return;
            }
            // Any yielded value other than WaitForSeconds waits one frame; Unity waits for a
            // yielded Coroutine or IEnumerator to finish.
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.wakeTime = Time.time + (wait == null ? 0 : wait.seconds);
            c.frame = Time.frameCount;
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                // Coroutines keep running on an inactive object here; Unity stops them when the
                // object is deactivated.
                if (!c.done && !c.owner.gameObject.destroyed && c.frame < Time.frameCount && Time.time >= c.wakeTime - 0.0001f)
                {
                    Resume(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class Time
    {
        /// <summary>
        /// Each frame is a fixed 1/60 s, so Player.Wait(1) runs 60 frames; Unity's frame time
        /// varies.
        /// </summary>
        public const float deltaTime = 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        /// <summary>
        /// No art ships: every load gives a blank placeholder named after the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            return new T { name = path };
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("vibrate");
        }
    }

    public static class Input
    {
        internal static bool down, up;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in the working folder, one "key type value" line a key, written on
    /// each Set.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(file)) return values;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split('\t');
                    if (parts[1] == "i") values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                    else if (parts[1] == "f") values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    else values[parts[0]] = parts[2];
                }
                return values;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(file, lines);
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            values = new Dictionary<string, object>();
            File.Delete(file);
        }
    }
}
