// Stand-in of the game engine for building and running the game here: time, input, audio, logging, JSON and the application.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        internal static float unscaledTime { get; set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// In this stub fixedDeltaTime is fixed at 0.02 and read-only, whereas Unity lets code set
        /// it.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        internal static int frameCount { get; set; }

        internal static void Set(double now, float delta)
        {
            time = (float)now;
            deltaTime = delta;
        }
    }

    public enum KeyCode { Escape, Mouse1 }

    /// <summary>Input that the host sets; a press counts as down for the one frame after it.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<object> down = new HashSet<object>(), pressed = new HashSet<object>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// In this stub an axis that was never set gives 0 and a button that was never set gives
        /// false, unlike Unity, which throws ArgumentException for a name missing from its input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void SetButton(string buttonName, bool hold)
        {
            if (hold && held.Add(buttonName)) pressed.Add(buttonName);
            if (!hold) held.Remove(buttonName);
        }

        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            down = pressed;
            pressed = new HashSet<object>();
        }

        internal static void Clear()
        {
            axes.Clear();
            held.Clear();
            down.Clear();
            pressed.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        internal static void LogError(object message) => Console.WriteLine("error: " + message);
        internal static void LogException(Exception exception) => Console.WriteLine("exception: " + exception);
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>A setting: the folder named by PERSISTENT_DATA_PATH, else one under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
                             Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pig-stack-game");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath has no setter; this stub lets code assign it.
            set => dataPath = value;
        }

        public static event Action quitting;
        public static event Action<string> urlOpened;

        public static void Quit() => quitting?.Invoke();
        /// <summary>
        /// Here OpenURL only raises urlOpened and opens nothing, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => urlOpened?.Invoke(url);
    }

    /// <summary>Public and [SerializeField] fields as JSON; unreadable text throws ArgumentException.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (info.Properties[i].AttributeProvider is PropertyInfo) info.Properties.RemoveAt(i);
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!f.IsDefined(typeof(SerializeField))) continue;
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException(e.Message, e); }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        /// <summary>
        /// This stub makes no sound; isPlaying only compares the unscaled time since Play with the
        /// clip length.
        /// </summary>
        public bool isPlaying => playing && (loop || clip is null || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = false;

        internal override void OnEngineEnable()
        {
            if (playOnAwake && !playing) Play();
        }
    }
}
