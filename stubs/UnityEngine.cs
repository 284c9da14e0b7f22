// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the
// members the game's scripts and the host call. Engine.Step is the frame the host
// runs. No rendering, physics, animation curves or sound: the host sends the events those would cause.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public enum KeyCode { None, Escape }
    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion { }

    public class Object
    {
        public string name;

        public static Object Instantiate(Object original)
        {
            return Engine.Copy((GameObject)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Engine.Copy((GameObject)(Object)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        /// <summary>Takes the object and its children out of the scene.</summary>
        public static void Destroy(Object obj)
        {
            var go = (GameObject)obj;
            // Removes the object at once, and only the object and its direct children; Unity
            // destroys at the end of the frame, takes the whole hierarchy, and also destroys a
            // component passed in, which this cast rejects with InvalidCastException.
            Engine.Scene.RemoveAll(g => g == go || g.transform.parent == go.transform);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>A new object stands in the scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Scene.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component
        {
            // Unlike Unity, which calls Awake during AddComponent, no Awake or OnEnable runs here;
            // a script's first call is its Start in the next Step.
            var component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Engine.Scene.Find(g => g.activeSelf && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
        }

        /// <summary>Calls the method of that name on each script of this object, with the value if it takes one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Unlike Unity, the message reaches inactive objects too, and a method that no script
            // has is skipped without the error Unity reports.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                var method = behaviour.GetType().GetMethod(methodName, Engine.Members);
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) { Engine.Run(this, routine); }
    }

    public class Collider2D : Component { }
    public class AudioClip : Object { }

    public class Animation : Component
    {
        string playing;
        /// <summary>
        /// A played name counts as playing until Stop or another Play; Unity's clips end by
        /// themselves and raise their events, which the host sends by hand.
        /// </summary>
        public void Play(string animation) { playing = animation; }
        public void Stop() { playing = null; }
        public bool IsPlaying(string animation) { return playing == animation; }
    }

    public class AudioSource : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { isPlaying = true; }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Input
    {
        internal static KeyCode down;
        public static bool GetKeyDown(KeyCode key) { return key == down; }
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName = "";

        /// <summary>Empties the scene; the host builds the scene of that name.</summary>
        public static void LoadLevel(string name)
        {
            // Unity loads the level's objects itself; here the scene is only emptied, and the host
            // builds it.
            Engine.Scene.Clear();
            loadedLevelName = name;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>The engine's loop, which the host drives one frame at a time.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> Scene = new List<GameObject>();
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double resume)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static double now;

        /// <summary>One frame: Start where it is due, Update on active objects, then the coroutines whose wait is over.</summary>
        public static void Step(float deltaTime, KeyCode key = KeyCode.None)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            Input.down = key;
            var behaviours = Scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine)
                    behaviour.StartCoroutine(routine);
            }
            foreach (var behaviour in behaviours)
                Call(behaviour, "Update");
            foreach (var due in routines.Where(r => r.resume <= now).ToList())
            {
                routines.Remove(due);
                // Unity also stops an object's coroutines when the object is deactivated; here
                // only leaving the scene stops them.
                if (Scene.Contains(due.owner.gameObject))
                    Run(due.owner, due.routine);
            }
            Input.down = KeyCode.None;
        }

        static object Call(MonoBehaviour behaviour, string method)
        {
            if (!Scene.Contains(behaviour.gameObject))
                return null;
            return behaviour.GetType().GetMethod(method, Members, null, Type.EmptyTypes, null)?.Invoke(behaviour, null);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, now + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        /// <summary>A copy in the scene, with its components and their fields; fields that pointed at the original point at the copy.
        /// The first component of every object is its Transform, which the new object already has.</summary>
        internal static GameObject Copy(GameObject original)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            for (int i = 0; i < copy.components.Count; i++)
                for (var type = copy.components[i].GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(Members | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(original.components[i]);
                        if (value == original)
                            value = copy;
                        else if (value is Component c && c.gameObject == original)
                            value = copy.components[original.components.IndexOf(c)];
                        field.SetValue(copy.components[i], value);
                    }
            return copy;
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

namespace UnityEngine.SceneManagement { }
