// Stand-in for the Unity engine: only the members the game's scripts call, with a plain player
// loop (Host) in place of the engine's, which the start and the tests drive frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The player loop: builds the registered scene, runs frames and queues taps.
    /// </summary>
    public static class Host
    {
        class Routine
        {
            public IEnumerator body;
            public float wakeAt;
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static Action builder;
        internal static bool reload;

        /// <summary>Starts the player afresh on the scene that build makes, and keeps it for reloads.</summary>
        public static void Open(Action build)
        {
            Time.timeScale = 1;
            Time.time = 0;
            AudioListener.volume = 1;
            builder = build;
            Load();
        }

        static void Load()
        {
            behaviours.Clear();
            routines.Clear();
            reload = false;
            builder();
        }

        public static void Tap()
        {
            Input.tapped = true;
        }

        /// <summary>Runs one frame that lasts the given real seconds.</summary>
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time = Time.time + Time.deltaTime;
            Routine[] waiting = routines.ToArray();
            // Awake runs here, at the start of the first frame after the component was added, even
            // on an inactive object. Unity calls Awake inside AddComponent for an active object
            // and waits to call it until an inactive one is activated.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken).ToArray())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.activeSelf).ToArray())
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.gameObject.activeSelf).ToArray())
            {
                Call(behaviour, "Update");
            }
            foreach (Routine routine in waiting.Where(r => Time.time >= r.wakeAt))
            {
                Step(routine);
            }
            Input.tapped = false;
            if (reload)
            {
                Load();
            }
        }

        internal static void Start(IEnumerator body)
        {
            Routine routine = new Routine { body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
            }
            else if (routine.body.Current is WaitForSeconds wait)
            {
                routine.wakeAt = Time.time + wait.seconds;
            }
        }

        static void Call(MonoBehaviour behaviour, string name)
        {
            behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
        }
    }

    public class GameObject
    {
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        readonly List<Component> components = new List<Component>();

        /// <summary>
        /// The name is ignored and not stored, unlike Unity, where it becomes the object's name.
        /// </summary>
        public GameObject(string name)
        {
            transform = AddComponent<Transform>();
        }

        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Host.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Only the flag changes. Unity also runs OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Host.Start(routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
    }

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
    }

    public static class Mathf
    {
        public static float Sin(float f) => MathF.Sin(f);

        public static float Abs(float f) => MathF.Abs(f);

        public static float PingPong(float t, float length) => length - MathF.Abs(t % (length * 2) - length);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float timeScale = 1;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Saved values, kept in PlayerPrefs.txt in the working folder and read and written on each call.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, string> Read()
        {
            return File.Exists(FileName) ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Read().TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(FileName, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioClip
    {
        public string name;
    }

    /// <summary>There is no sound device: a played clip is logged by name while the volume is up.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (AudioListener.volume > 0)
            {
                Debug.Log("Sound: " + clip.name);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Input
    {
        internal static bool tapped;

        public static bool GetMouseButtonDown(int button) => button == 0 && tapped;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Drops every object at the end of the frame and builds the registered scene again.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The index is ignored, and the scene registered by Host.Open is rebuilt at the end of
            // the current Host.Frame. Unity loads the scene at that build index.
            Host.reload = true;
        }
    }
}
