// Stand-in for the Unity engine (UnityEngine): the types and members that the game's scripts use,
// and the engine's part that runs them (message methods by name, frames, scene loads, Instantiate).
// Nothing is rendered or simulated: AudioSource, QualitySettings, Application and Debug print
// what they do as a line on standard output, standing in for the speaker and the device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => o is null || o.destroyed;

        /// <summary>
        /// Unity defers destruction until the end of the current frame, while this stub removes the
        /// object and its children at once, so it compares equal to null on the very next line; it
        /// also calls no OnDisable or OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.Remove();
            else if (obj is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
        }

        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        // Copies the hierarchy with its components. Plain serialized objects are copied too, so each
        // copy has state of its own; references into the copied hierarchy point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = original.Copy(map);
            foreach (Component c in map.Values.OfType<Component>().ToList()) CopyFields(c, map);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            GameObject.Wake(copy);
            return copy;
        }

        static void CopyFields(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(target);
                    if (value is Object o) f.SetValue(target, map.TryGetValue(o, out object copy) ? copy : o);
                    else if (value != null && !(value is Delegate) && value.GetType().IsClass && value.GetType().Assembly == typeof(Object).Assembly)
                    {
                        object copy = Clone(value);
                        CopyFields(copy, map);
                        f.SetValue(target, copy);
                    }
                }
        }

        internal static object Clone(object value) =>
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy && !Engine.loading) b.Enable();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Unity calls OnDisable on an object's scripts when it goes inactive; this stub calls
            // nothing on deactivation and only runs Wake for objects that were inactive before.
            if (!was) Wake(this);
        }

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        // Calls the method on each component that has it (animation events, collisions).
        public void SendMessage(string methodName, object value = null)
        {
            // Unity by default logs an error when no component has the method; this stub stays
            // silent.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
        }

        // Awake (once) and OnEnable on everything that has just become active in the hierarchy.
        internal static void Wake(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy || Engine.loading) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) b.Enable();
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        internal GameObject Copy(Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components.Skip(1))
            {
                var clone = (Component)Clone(c);
                if (clone is MonoBehaviour b) b.awoken = b.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in transform.children) child.gameObject.Copy(map).transform.parent = copy.transform;
            return copy;
        }

        internal void Remove()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.Remove();
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            all.Remove(this);
            transform.parent = null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.Later(time, () => Call(methodName), this);

        internal void Enable()
        {
            if (destroyed) return;
            if (!awoken) { awoken = true; Call("Awake"); }
            Call("OnEnable");
        }

        // Message methods are called by name, private ones too. As in Unity, an exception in a
        // script is logged and the game goes on.
        internal void Call(string methodName, object value = null)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || destroyed) return;
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }

    // The engine's own part, for the host program and the tests: the scenes and the frames.
    public static class Engine
    {
        // How each scene is made, by name; SceneManager.LoadScene makes it.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public const float FrameTime = 1f / 60;
        internal static bool loading;
        static double time;
        static readonly List<(double due, Action act, MonoBehaviour owner)> later = new List<(double, Action, MonoBehaviour)>();

        internal static void Later(float delay, Action act, MonoBehaviour owner = null) => later.Add((time + delay, act, owner));

        internal static void Load(string name)
        {
            Debug.Log("[scene] " + name);
            if (!Scenes.TryGetValue(name, out Action make)) { Debug.Log("Scene '" + name + "' couldn't be loaded"); return; }
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList()) go.Remove();
            int first = GameObject.all.Count;
            loading = true;
            try { make(); } finally { loading = false; }
            foreach (GameObject go in GameObject.all.Skip(first).Where(g => g.transform.parent == null).ToList()) GameObject.Wake(go);
        }

        // One frame: the time moves on, what hasn't started starts, due Invokes run, then LateUpdate.
        public static void Step()
        {
            // Unity also calls Update and FixedUpdate every frame; this stub's frame calls only
            // Start, due Invokes and LateUpdate.
            time += FrameTime;
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
                if (b.gameObject.activeInHierarchy) { b.started = true; b.Call("Start"); }
            foreach (var l in later.Where(l => l.due <= time + 1e-6).ToList())
            {
                later.Remove(l);
                if (l.owner is null || !l.owner.destroyed) l.act();
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started)) b.Call("LateUpdate");
        }

        public static void Run(float seconds)
        {
            for (double end = time + seconds - 1e-6; time < end;) Step();
        }

        static List<MonoBehaviour> Live() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();

        // A fresh engine for a test: no objects, saved values or pending calls.
        internal static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToList()) go.Remove();
            later.Clear();
            time = 0;
            PlayerPrefs.DeleteAll();
            RenderSettings.fog = true;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) ? (string)v : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Resources
    {
        // The file of that name, any extension, in the Resources folder beside the assembly.
        internal static string Find(string name) =>
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), name + ".*").FirstOrDefault();

        /// <summary>
        /// Unity returns an asset of the requested type; this stub ignores systemTypeInstance and
        /// gives a new AudioClip named after the path whenever any file matches.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => Find(path) == null ? null : new AudioClip { name = path };
    }

    public class AudioClip : Object { }

    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true, loop;
        public bool isPlaying { get; private set; }
        float volumeLevel = 1;
        bool muted;

        public float volume { get => volumeLevel; set { volumeLevel = value; Say("volume " + value); } }
        public bool mute { get => muted; set { muted = value; Say(value ? "muted" : "unmuted"); } }
        public void Play() { isPlaying = true; Say("plays " + Name(clip) + (loop ? " looped" : "") + (mute ? " (muted)" : "")); }
        public void Stop() { isPlaying = false; Say("stops " + Name(clip)); }
        public void PlayOneShot(AudioClip clip) => Say("plays " + Name(clip) + " once" + (mute ? " (muted)" : ""));
        void Say(string what) => Console.WriteLine("[audio " + gameObject.name + "] " + what);
        static string Name(AudioClip c) => c == null ? "no clip" : c.name;
    }

    public class Camera : MonoBehaviour
    {
        public float farClipPlane = 1000;
    }

    public static class RenderSettings
    {
        public static bool fog = true;
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index) => Console.WriteLine("[quality] level " + index);
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        // The platform the program runs as; the host sets it.
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class SerializeField : Attribute { }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity adds the required component along with the script; this stub ignores the type.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}
