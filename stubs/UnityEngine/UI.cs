// Stand-in of the game engine for building and running the game here: UI data holders, events, the event system and scene loading.
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>Calls its persistent calls: what the inspector holds, copied with the object.</summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        sealed class PersistentCall
        {
            public Object target;
            public string methodName;
            public string argument;
        }

        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>A call of a public method of the target, with a string argument where the method takes one.</summary>
        public void AddPersistentListener(Object target, string methodName, string argument = null) =>
            calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        public void Invoke()
        {
            foreach (PersistentCall call in calls.ToArray())
            {
                if (!call.target) continue;
                MethodInfo m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(x => x.Name == call.methodName && x.GetParameters().Length == (call.argument is null ? x.GetParameters().Length : 1));
                object[] args = m.GetParameters().Select(p => call.argument ?? p.DefaultValue).ToArray();
                Engine.Guard(() => m.Invoke(call.target, args));
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public sealed class Text : Graphic
    {
        public string text = "";
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public sealed class Button : Behaviour
    {
        [Serializable]
        public sealed class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public sealed class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>Keyboard focus is not modelled here.</summary>
        public void SetSelectedGameObject(GameObject selected) { }

        internal override void OnEngineEnable() => current = this;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's builder for each build index.</summary>
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        public static Action<int> sceneLoaded;

        public static int activeScene { get; internal set; } = -1;

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}
