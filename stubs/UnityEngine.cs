// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): a plain stand-in
// with only the members the game's scripts call and the few the console host needs. Nothing is rendered;
// FrameLoop plays the engine's part of loading scenes and running frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of everything in a scene.</summary>
    public class Object
    {
        /// <summary>The name</summary>
        public string name;

        /// <summary>Copies a game object with its components and child transforms into the scene at a pose</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy((GameObject)original, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Deep copy of a game object under a parent</summary>
        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    /// <summary>An object of the loaded scene.</summary>
    public class GameObject : Object
    {
        /// <summary>The tag</summary>
        public string tag = "Untagged";
        /// <summary>The components, the transform first</summary>
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Makes an object in the loaded scene</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            FrameLoop.objects.Add(this);
        }

        /// <summary>Its own active state</summary>
        public bool activeSelf { get; private set; } = true;
        /// <summary>Active itself and through all its parents</summary>
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>Itself</summary>
        public GameObject gameObject => this;
        /// <summary>Its transform</summary>
        public Transform transform { get; }

        /// <summary>Shows or hides the object</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>The first component of a type</summary>
        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>All components of a type</summary>
        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>Adds a component</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>The first object with a tag that is active in the hierarchy</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FrameLoop.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    /// <summary>A part of a game object.</summary>
    public class Component : Object
    {
        /// <summary>The object it belongs to</summary>
        public GameObject gameObject { get; internal set; }
        /// <summary>The object's transform</summary>
        public Transform transform => gameObject.transform;

        /// <summary>The first component of a type on the same object</summary>
        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>A script; FrameLoop calls its Awake, Start and Update.</summary>
    public class MonoBehaviour : Component
    {
        /// <summary>Whether Start has run</summary>
        internal bool started;

        /// <summary>Calls a method of this script after some seconds of scaled time</summary>
        public void Invoke(string methodName, float time)
        {
            FrameLoop.invokes.Add(new FrameLoop.Invocation { behaviour = this, methodName = methodName, time = time });
        }
    }

    /// <summary>Position, rotation and parent of an object.</summary>
    public class Transform : Component
    {
        /// <summary>The position</summary>
        public Vector3 position;
        /// <summary>The rotation</summary>
        public Quaternion rotation;
        /// <summary>The direct children</summary>
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>The parent</summary>
        Transform parentTransform;

        /// <summary>The rotation as Euler angles</summary>
        public Vector3 localEulerAngles => rotation.eulerAngles;

        /// <summary>The parent, null at the root</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        /// <summary>The number of direct children</summary>
        public int childCount => children.Count;

        /// <summary>A direct child by index</summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A direct child by name</summary>
        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }
    }

    /// <summary>A point or direction in space.</summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>(0, 1, 0)</summary>
        public static Vector3 up => new Vector3(0, 1, 0);
        /// <summary>(0, 0, 0)</summary>
        public static Vector3 zero => new Vector3(0, 0, 0);

        /// <summary>The straight-line distance between two points</summary>
        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    /// <summary>A rotation, held as Euler angles.</summary>
    public struct Quaternion
    {
        /// <summary>The angles around x, y and z</summary>
        public Vector3 eulerAngles;

        /// <summary>A rotation from Euler angles</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    /// <summary>Random numbers.</summary>
    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>A whole number from min up to but not including max</summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    /// <summary>Stored values, kept in a plain text file in the working folder so that they last between starts.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, string> values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        static void Save()
        {
            File.WriteAllLines(FileName, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    /// <summary>Game time.</summary>
    public static class Time
    {
        /// <summary>How fast game time runs; 0 stands still</summary>
        public static float timeScale = 1;
        /// <summary>Scaled seconds of the current frame</summary>
        public static float deltaTime;
    }

    /// <summary>A camera.</summary>
    public class Camera : Component
    {
        /// <summary>The camera whose object is tagged MainCamera</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    /// <summary>An animation state machine; only its parameters are kept.</summary>
    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<string> triggers = new List<string>();

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public override string ToString()
        {
            return "Animator " + string.Join(", ", bools.Select(b => b.Key + " " + b.Value).Concat(triggers.Select(t => "trigger " + t)));
        }
    }

    /// <summary>The listener of all sound.</summary>
    public static class AudioListener
    {
        /// <summary>The master volume</summary>
        public static float volume = 1;
    }

    /// <summary>The running program.</summary>
    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("Quit");
            FrameLoop.hasQuit = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }

        public static void LoadLevel(string name)
        {
            FrameLoop.Load(name);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        /// <summary>Whether a key went down this frame</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return FrameLoop.keys.Contains(key);
        }
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    /// <summary>A physics body; it moves by its velocity each frame.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        public override string ToString()
        {
            return "Rigidbody at " + transform.position + " turned " + transform.rotation.eulerAngles;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>Plays the engine's part: loads the scenes the host registers and runs frames.</summary>
    public static class FrameLoop
    {
        /// <summary>A method to call later</summary>
        internal class Invocation
        {
            public MonoBehaviour behaviour;
            public string methodName;
            public float time;
        }

        /// <summary>The objects of the loaded scene</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>The loaded scene's name</summary>
        public static string sceneName;
        /// <summary>Whether the game has quit</summary>
        public static bool hasQuit;
        /// <summary>Keys down for the next frame</summary>
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static (string name, Action build)[] scenes;
        static int pendingScene = -1;

        /// <summary>Registers the scenes in build order, each with what builds its objects</summary>
        public static void Register(params (string name, Action build)[] buildOrder)
        {
            scenes = buildOrder;
        }

        /// <summary>Loads a scene at the start of the next frame</summary>
        public static void Load(int index)
        {
            pendingScene = index;
        }

        public static void Load(string name)
        {
            Load(Array.FindIndex(scenes, s => s.name == name));
        }

        /// <summary>Runs one frame of some seconds of real time</summary>
        public static void Frame(float length)
        {
            if (pendingScene >= 0)
            {
                objects.Clear();
                invokes.Clear();
                sceneName = scenes[pendingScene].name;
                Action build = scenes[pendingScene].build;
                pendingScene = -1;
                build();
                Behaviours().ForEach(b => Call(b, "Awake"));
            }
            Time.deltaTime = length * Time.timeScale;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Behaviours().Where(b => b.started).ToList().ForEach(b => Call(b, "Update"));
            foreach (Rigidbody body in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()).ToList())
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            foreach (Invocation invocation in invokes.ToList())
            {
                invocation.time -= Time.deltaTime;
                if (invocation.time <= 0 && invokes.Remove(invocation))
                {
                    Call(invocation.behaviour, invocation.methodName);
                }
            }
            keys.Clear();
        }

        /// <summary>The scripts of objects active in the hierarchy</summary>
        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
        }

        /// <summary>Calls a script's method by name, private ones too</summary>
        static void Call(MonoBehaviour behaviour, string methodName)
        {
            behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;

        public override string ToString()
        {
            return "Text " + text;
        }
    }

    public class Slider : Component
    {
        public float value;

        public override string ToString()
        {
            return "Slider " + value;
        }
    }

    public class Toggle : Component
    {
        public bool isOn;

        public override string ToString()
        {
            return "Toggle " + isOn;
        }
    }

    public class Button : Component
    {
        public bool interactable = true;

        public override string ToString()
        {
            return "Button interactable " + interactable;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            FrameLoop.Load(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            FrameLoop.Load(sceneName);
        }
    }
}
