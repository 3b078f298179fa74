// Stand-in of the game engine for building and running the game here: camera, sprites and animation as data holders.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// A fixed 1280 by 720 screen, where Unity uses the size of the camera's actual render
        /// target.
        /// </summary>
        const int pixelWidth = 1280, pixelHeight = 720;

        internal float aspect => pixelWidth / (float)pixelHeight;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            (Camera)Engine.components.LastOrDefault(c => c is Camera cam && cam.live && !cam.destroyed && cam.tag == "MainCamera");

        /// <summary>
        /// Always an orthographic projection, unlike Unity's camera, which can also project in
        /// perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth * 2f - 1f) * orthographicSize * aspect,
                c.y + (p.y / pixelHeight * 2f - 1f) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * pixelWidth,
                ((p.y - c.y) / orthographicSize + 1f) / 2f * pixelHeight, p.z - c.z);
        }
    }

    /// <summary>A blank placeholder image of a size in world units.</summary>
    public sealed class Sprite : Object
    {
        public Vector2 size = new Vector2(1, 1);

        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>False once the bounds leave the main camera's view; true with no camera.</summary>
        public bool isVisible
        {
            get
            {
                if (!live) return false;
                Camera cam = Camera.main;
                if (cam is null) return true;
                Bounds b = bounds;
                Vector3 c = cam.transform.position;
                return Mathf.Abs(b.center.x - c.x) <= b.extents.x + cam.orthographicSize * cam.aspect &&
                       Mathf.Abs(b.center.y - c.y) <= b.extents.y + cam.orthographicSize;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = sprite is null ? Vector2.zero : sprite.size;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter;
    }

    public sealed class AnimationClip : Object
    {
        public float length;
        readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();

        internal AnimationEvent[] events => clipEvents.ToArray();

        internal readonly List<(float time, bool enabled)> colliderSwitches = new List<(float, bool)>();

        public void AddEvent(AnimationEvent evt)
        {
            clipEvents.Add(evt);
            clipEvents.Sort((a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>An animated property: the collider of the animator's object switched on or off at a time of the clip.</summary>
        public void SwitchCollider(float time, bool enabled)
        {
            colliderSwitches.Add((time, enabled));
            colliderSwitches.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    /// <summary>A store of parameters; clips given for a trigger, a bool's value or the default state send their events and switch the collider in game time.</summary>
    public sealed class Animator : Behaviour
    {
        [Serializable]
        sealed class ClipBinding
        {
            public string parameter;
            public bool value;
            public AnimationClip clip;
        }

        public float speed = 1f;
        [SerializeField] List<ClipBinding> bindings = new List<ClipBinding>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] AnimationClip playing;
        [NonSerialized] float clipTime;
        [NonSerialized] int nextEvent;
        [NonSerialized] int nextSwitch;

        /// <summary>The clip of the default state, played whenever the animator becomes active.</summary>
        public void SetDefaultClip(AnimationClip clip) => Bind(null, true, clip);

        public void SetTriggerClip(string trigger, AnimationClip clip) => Bind("trigger:" + trigger, true, clip);

        public void SetBoolClip(string boolName, bool value, AnimationClip clip) => Bind("bool:" + boolName, value, clip);

        void Bind(string parameter, bool value, AnimationClip clip) =>
            bindings.Add(new ClipBinding { parameter = parameter, value = value, clip = clip });

        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            bools[name] = value;
            if (old != value) PlayFor("bool:" + name, value);
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetTrigger(string name) => PlayFor("trigger:" + name, true);

        /// <summary>
        /// The layer index is ignored, where Unity reports the state on the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { length = playing is null ? 0f : playing.length };

        internal override void OnEngineEnable() => PlayFor(null, true);

        void PlayFor(string parameter, bool value)
        {
            ClipBinding binding = bindings.Find(b => b.parameter == parameter && b.value == value);
            if (binding is null) return;
            playing = binding.clip;
            clipTime = 0;
            nextEvent = nextSwitch = 0;
        }

        internal static void AdvanceAll(float delta)
        {
            foreach (Component c in Engine.components.ToArray())
                if (c is Animator a && a.live && !a.destroyed && a.playing is not null) a.Advance(delta);
        }

        void Advance(float delta)
        {
            AnimationClip clip = playing;
            AnimationEvent[] events = clip.events;
            clipTime += delta * speed;
            while (playing == clip && live && nextEvent < events.Length && events[nextEvent].time <= clipTime)
            {
                AnimationEvent e = events[nextEvent++];
                if (string.IsNullOrEmpty(e.stringParameter)) gameObject.SendMessage(e.functionName);
                else gameObject.SendMessage(e.functionName, e.stringParameter);
            }
            for (; playing == clip && live && nextSwitch < clip.colliderSwitches.Count && clip.colliderSwitches[nextSwitch].time <= clipTime; nextSwitch++)
                GetComponent<Collider2D>().enabled = clip.colliderSwitches[nextSwitch].enabled;
        }
    }

    /// <summary>The legacy animation component: nothing is animated here.</summary>
    public sealed class Animation : Behaviour
    {
        /// <summary>
        /// Does nothing, unlike Unity, which plays the default clip.
        /// </summary>
        public void Play() { }
    }
}
