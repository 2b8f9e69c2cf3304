// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement and
// UnityEngine.Analytics): only the members that the game's scripts and the example host call,
// plain but working. The host in example/ plays the player's part: it builds the scenes, sets the
// screen, clicks buttons and sends Awake, OnEnable, Start, Update and OnGUI.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

/// <summary>The settings that the stand-ins read from the environment.</summary>
internal static class StandInSettings
{
    /// <summary>PLAYER_DATA: the folder where the stand-ins keep PlayerPrefs and the Play Games data.</summary>
    public static string DataDir => Environment.GetEnvironmentVariable("PLAYER_DATA") ?? "player-data";
}

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// A GameObject leaves the live list at once, getting OnDisable if active and then
        /// OnDestroy; Unity waits until the end of the frame, and Unity also removes a component
        /// passed here, which this stub leaves in place.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject && GameObject.live.Remove(gameObject))
            {
                if (gameObject.activeSelf)
                    gameObject.SendMessage("OnDisable");
                gameObject.SendMessage("OnDestroy");
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Scene loads destroy nothing here, so every object already survives them.
        }

        /// <summary>
        /// Inactive objects are included here, unlike Unity, whose FindObjectsOfType returns only
        /// active ones by default.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            return GameObject.live.Cast<object>().Concat(GameObject.live.SelectMany(g => g.components)).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            live.Add(this);
        }

        public static GameObject Find(string name)
        {
            // Inactive objects are found too; Unity's GameObject.Find finds only active ones.
            return live.Find(g => g.name == name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This only sets the flag; Unity also sends OnEnable or OnDisable when the state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>Calls the method on each component that has it; an exception is logged and the rest go on.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                // A missing method is skipped silently and inactive objects get the message,
                // whereas by default Unity logs an error when nothing receives it, and Unity sends
                // nothing to inactive objects.
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                try
                {
                    method?.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public record struct Vector2(float x, float y)
    {
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1})", x, y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
    }

    public record struct Rect(float x, float y, float width, float height);

    public static class GUI
    {
        /// <summary>The label of the button that the host clicks in this frame.</summary>
        public static string clicked;

        public static bool Button(Rect position, string text)
        {
            return text == clicked;
        }
    }

    /// <summary>
    /// These are writable fields here; in Unity they are read-only properties.
    /// </summary>
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 420f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
    }

    /// <summary>Keeps each key with its type in a file in PLAYER_DATA; a getter of another type gets its default, as in Unity.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(StandInSettings.DataDir, "playerprefs.json");

        static Dictionary<string, string[]> Read()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
        }

        static void Set(string key, string type, string value)
        {
            Dictionary<string, string[]> all = Read();
            all[key] = new[] { type, value };
            Directory.CreateDirectory(StandInSettings.DataDir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }

        static string Get(string key, string type, string defaultValue)
        {
            if (!Read().TryGetValue(key, out string[] entry) || entry[0] != type)
                return defaultValue;
            return entry[1];
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) => int.Parse(Get(key, "int", defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString(CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float defaultValue = 0f) => float.Parse(Get(key, "float", defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Set(key, "string", value);
        public static string GetString(string key, string defaultValue = "") => Get(key, "string", defaultValue);
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Assets");

        /// <summary>OFFLINE=1 makes the machine offline.</summary>
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum TextureFormat { ARGB32 }

    public enum TextureWrapMode { Clamp }

    public class Texture2D : Object
    {
        static readonly byte[] pngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        public int width;
        public int height;
        public TextureWrapMode wrapMode;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes a PNG's size from its header; false for other bytes.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also decodes JPG and loads the pixels; here only a PNG's size is
            // read.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(pngSignature))
                return false;
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is dropped; Unity keeps it.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Vector2 size;

        public void SetNativeSize()
        {
            // This throws when sprite is null, where Unity does nothing; Unity sizes the
            // RectTransform instead of a size field.
            size = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class InputField : Component
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public static class SceneManager
    {
        static Scene active = new Scene(string.Empty);

        public static void LoadScene(string sceneName)
        {
            // This only changes the active scene's name; Unity unloads the current scene's objects
            // and loads the new scene's.
            active = new Scene(sceneName);
            Debug.Log("Scene loaded: " + sceneName);
        }

        public static Scene GetActiveScene() => active;
    }
}

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Unity Analytics event " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
