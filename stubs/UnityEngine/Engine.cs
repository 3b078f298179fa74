// Stand-in of the game engine for building and running the game here: the player loop that the host drives.
using System.Collections;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Runs frames, messages, coroutines, invokes, destruction, cloning and scene loads.</summary>
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double at)> timedDestroys = new List<(Object, double)>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static int pendingScene = -1;
        static bool building;
        internal static double time;
        static double nextFixedTime;

        /// <summary>How many exceptions the game's code has thrown; each is logged and the frame goes on.</summary>
        public static int exceptions;

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal double at;
            internal readonly float rate;
            internal bool done;

            internal Invocation(MonoBehaviour owner, string method, double at, float rate)
            {
                this.owner = owner;
                this.method = method;
                this.at = at;
                this.rate = rate;
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            components.Add(c);
            if (c is MonoBehaviour b) behaviours.Add(b);
        }

        internal static GameObject RootOf(Object obj)
        {
            Transform t = obj is GameObject go ? go.transform : ((Component)obj).transform;
            while (t.parent is not null) t = t.parent;
            return t.gameObject;
        }

        /// <summary>Sends Awake and OnEnable where an object has become active, and notes what went inactive.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (c is MonoBehaviour b && active && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                bool enabled = active && (c is not Behaviour be || be.enabled) && !c.destroyed;
                if (enabled && !c.live)
                {
                    c.live = true;
                    if (c is MonoBehaviour mb) Call(mb, "OnEnable");
                    else c.OnEngineEnable();
                }
                else if (!enabled && c.live)
                {
                    // OnDisable is never sent in this stub, unlike Unity, which sends it to a
                    // script whose component is disabled or whose object goes inactive. Here only
                    // the live flag is cleared.
                    c.live = false;
                    if (!active && c is MonoBehaviour mb)
                        foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        static MethodInfo Find(Type type, string name, bool withValue)
        {
            if (methods.TryGetValue((type, name, withValue), out MethodInfo found)) return found;
            for (Type t = type; found is null && t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (withValue ? 1 : 0)) { found = m; break; }
            return methods[(type, name, withValue)] = found;
        }

        /// <summary>Calls a message on a script: with the value where the method takes one, else without it.</summary>
        internal static bool Call(MonoBehaviour target, string name, object value = null, bool passValue = false)
        {
            MethodInfo m = passValue ? Find(target.GetType(), name, true) : null;
            if (m is not null && value is not null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
            object[] args = m is null ? null : new[] { value };
            m ??= Find(target.GetType(), name, false);
            if (m is null) return false;
            Guard(() => m.Invoke(target, args));
            return true;
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                exceptions++;
                Debug.LogException(e is TargetInvocationException { InnerException: not null } t ? t.InnerException : e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine, lastFrame = Time.frameCount };
            if (Step(co)) coroutines.Add(co);
            return co;
        }

        static bool Step(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more) return false;
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a nested
            // coroutine included, waits a single frame, unlike Unity, which waits for a yielded
            // coroutine to finish.
            co.resumeAt = co.routine.Current is WaitForSeconds w ? time + w.seconds : time;
            return true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            if (t > 0) timedDestroys.Add((obj, time + t));
            else pendingDestroys.Add(obj);
        }

        static void DestroyNow(Object obj, bool notify = true)
        {
            if (obj.destroyed || obj is Transform) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject, notify);
                foreach (Component c in go.components.ToArray()) DestroyNow(c, notify);
                go.transform.parent?.children.Remove(go.transform);
                go.transform.destroyed = true;
                go.destroyed = true;
                return;
            }
            Component comp = (Component)obj;
            // This stub sends only OnDestroy, and only to scripts that got Awake, whereas Unity
            // sends OnDisable to an enabled script before OnDestroy.
            if (notify && comp is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            comp.destroyed = true;
            comp.live = false;
            comp.gameObject.components.Remove(comp);
        }

        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && c is not Transform) CopyFields(c, pair.Value, c.GetType(), map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Refresh(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            if (source.transform is RectTransform) go.transform.ReplaceWithRect();
            Transform t = go.transform, st = source.transform;
            t.localPos = st.localPos;
            t.localRot = st.localRot;
            t.localScl = st.localScl;
            t.parentTransform = parent;
            parent?.children.Add(t);
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children) CloneTree(child.gameObject, t, map);
            return go;
        }

        /// <summary>
        /// Private fields of types in the same assembly as Engine count as serialized here and are
        /// copied by Instantiate, unlike Unity, which copies only public fields and those marked
        /// SerializeField.
        /// </summary>
        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly == typeof(Engine).Assembly);

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t is not null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(target, CloneValue(f.GetValue(source), map));
        }

        /// <summary>References into the cloned hierarchy point at the clone; lists and serializable classes are copied.</summary>
        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string:
                    return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CloneValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace?.StartsWith("System") == true) return value;
            object result = Activator.CreateInstance(type, true);
            CopyFields(value, result, type, map);
            return result;
        }

        /// <summary>Loads a scene at once: every root object not kept by DontDestroyOnLoad goes, then the scene's builder runs.</summary>
        public static void LoadScene(int index)
        {
            if (!SceneManager.builders.TryGetValue(index, out Action build))
            {
                Debug.LogError($"Scene {index} is not in the build.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null && !go.persistent) DestroyNow(go);
            CleanUp();
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent is null) Refresh(go);
            nextFixedTime = time;
            SceneManager.activeScene = index;
            SceneManager.sceneLoaded?.Invoke(index);
        }

        static void CleanUp()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(i => i.done || i.owner.destroyed);
            timedDestroys.RemoveAll(d => d.obj.destroyed);
        }

        /// <summary>Forgets every object, as a fresh start of the program (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go, false);
            pendingDestroys.Clear();
            pendingScene = -1;
            CleanUp();
            time = 0;
            nextFixedTime = 0;
            Time.Set(0, 0);
            Time.timeScale = 1;
            Time.frameCount = 0;
            Time.unscaledTime = 0;
            Time.unscaledDeltaTime = 0;
            exceptions = 0;
            Input.Clear();
            Physics2D.contacts.Clear();
        }

        /// <summary>Runs the game for the given seconds of real time in frames of 1/60 s.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)MathF.Round(seconds * 60f); i < n; i++) Frame();
        }

        /// <summary>One frame: starts, fixed steps with physics, the host's input (clicks), Update, coroutines, invokes, animation, LateUpdate, then removals and scene loads.</summary>
        public static void Frame(float realDelta = 1f / 60f, Action input = null)
        {
            Time.frameCount++;
            Time.unscaledTime += realDelta;
            Time.unscaledDeltaTime = realDelta;
            Input.BeginFrame();
            double scaled = realDelta * Time.timeScale;
            time += scaled;
            RunStarts();
            // There is no cap on fixed steps per frame, unlike Unity's Time.maximumDeltaTime, so a
            // long frame runs every fixed step it owes.
            while (nextFixedTime <= time)
            {
                Time.Set(time, Time.fixedDeltaTime);
                Send("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                nextFixedTime += Time.fixedDeltaTime;
            }
            Time.Set(time, (float)scaled);
            RunStarts();
            if (input is not null) Guard(input);
            Send("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame == Time.frameCount || time < co.resumeAt) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                co.lastFrame = Time.frameCount;
                if (!Step(co)) co.done = true;
            }
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.done || time < inv.at) continue;
                if (inv.owner.destroyed) { inv.done = true; continue; }
                Call(inv.owner, inv.method);
                if (inv.rate > 0) inv.at = Math.Max(inv.at + inv.rate, time + 1e-9);
                else inv.done = true;
            }
            Animator.AdvanceAll((float)scaled);
            Send("LateUpdate");
            EndOfFrame();
        }

        /// <summary>Starts every new behaviour, and those that the Starts create, in one pass.</summary>
        static void RunStarts()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.live && !b.started && !b.destroyed)
                    {
                        b.started = more = true;
                        Call(b, "Start");
                    }
            }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed) Call(b, message);
        }

        static void EndOfFrame()
        {
            foreach ((Object obj, double at) in timedDestroys.ToArray())
                if (at <= time) pendingDestroys.Add(obj);
            timedDestroys.RemoveAll(d => d.at <= time);
            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
            CleanUp();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }
    }
}
