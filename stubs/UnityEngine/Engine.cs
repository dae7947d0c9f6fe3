// Stand-in for the engine's player loop, scenes, time and coroutines. Engine is the host's part:
// it registers scene builders, makes prefabs and runs frames; nothing is rendered or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, time, unscaledTime, unscaledDeltaTime;
        public static float timeScale = 1, fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public static class Engine
    {
        internal sealed class Invocation { internal MonoBehaviour owner; internal string methodName; internal float due; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int building, pendingScene = -1;

        /// <summary>Exceptions thrown by scripts: logged and kept, and the frame goes on, as in the engine.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static event Action OnReset;

        public static void RegisterScene(int buildIndex, Action builder) { builders[buildIndex] = builder; }

        /// <summary>A root object outside the scene: it gets no messages and scene loads neither find nor destroy it.</summary>
        public static GameObject Prefab(string name, bool rectTransform = false) { return new GameObject(name, rectTransform ? typeof(RectTransform) : typeof(Transform), false); }

        /// <summary>Makes objects with their messages held back, then wakes the scene's objects.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            foreach (GameObject root in roots.ToArray()) Refresh(root);
        }

        public static void LoadScene(int buildIndex)
        {
            pendingScene = -1;
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.persistent) DestroyNow(root);
            }
            Action builder;
            if (builders.TryGetValue(buildIndex, out builder)) Build(builder);
            SceneManager.Raise();
        }
        internal static void RequestLoad(int buildIndex) { pendingScene = buildIndex; }

        public static void Frames(int count, float step = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(step);
        }

        /// <summary>One frame: FixedUpdate, Update, coroutines and invokes, LateUpdate, end-of-frame coroutines, destroys, a pending scene load.</summary>
        public static void Frame(float step = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = step;
            Time.unscaledTime += step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            // FixedUpdate runs exactly once per frame here, whatever fixedDeltaTime is and even
            // when timeScale is 0, and Time.deltaTime keeps the frame's step inside it. Unity runs
            // FixedUpdate zero or more times per frame in fixedDeltaTime steps, and returns
            // fixedDeltaTime from Time.deltaTime there.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            StepCoroutines(false);
            foreach (Invocation due in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(due);
                if (due.owner) Send(due.owner, due.methodName, null);
            }
            Broadcast("LateUpdate");
            StepCoroutines(true);
            foreach (var pending in pendingDestroys.Where(d => d.Value <= Time.time).ToArray())
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.Key);
            }
            if (pendingScene >= 0) LoadScene(pendingScene);
            Input.EndFrame();
        }

        /// <summary>Empties the scene, the time, the saved preferences in memory and the input, for a new test.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            Errors.Clear();
            pendingScene = -1;
            Time.deltaTime = Time.time = Time.unscaledTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Time.frameCount = 0;
            SceneManager.ClearHandlers();
            PlayerPrefs.Clear();
            Input.ResetState();
            if (OnReset != null) OnReset();
        }

        public static IEnumerable<GameObject> SceneObjects(bool includeInactive)
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                if (g.destroyed || !includeInactive && !g.activeSelf) continue;
                yield return g;
                for (int i = g.transform.children.Count - 1; i >= 0; i--) stack.Push(g.transform.children[i].gameObject);
            }
        }

        public static IEnumerable<T> SceneComponents<T>(bool includeInactive = false)
        {
            return SceneObjects(includeInactive).ToArray().SelectMany(g => g.components.OfType<T>().Where(c => !(c as Object).destroyed));
        }

        /// <summary>Brings each script of the object and its children up to date: Awake once, OnEnable and OnDisable as it goes live or not.</summary>
        internal static void Refresh(GameObject g)
        {
            if (building > 0 || g.destroyed) return;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                bool live = g.activeInHierarchy && g.InScene;
                if (live && !mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake", null);
                    live = g.activeInHierarchy && g.InScene && !mb.destroyed;
                }
                if (live && mb.enabled && !mb.onEnabled)
                {
                    mb.onEnabled = true;
                    Send(mb, "OnEnable", null);
                }
                else if ((!live || !mb.enabled) && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Send(mb, "OnDisable", null);
                }
                if (!g.activeInHierarchy) coroutines.RemoveAll(c => c.owner == mb);
            }
            foreach (Transform child in g.transform.children.ToArray()) Refresh(child.gameObject);
        }

        static void Broadcast(string message)
        {
            MonoBehaviour[] live = SceneComponents<MonoBehaviour>().ToArray();
            foreach (var mb in live)
            {
                if (!mb.started && mb.onEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    object result = Send(mb, "Start", null);
                    if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
                }
            }
            foreach (var mb in live)
            {
                if (mb.started && mb.onEnabled && !mb.destroyed) Send(mb, message, null);
            }
        }

        /// <summary>Calls a message by name, whatever its access, with the argument where it takes one.</summary>
        internal static object Send(MonoBehaviour target, string message, object arg)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == message && m.GetParameters().Length <= 1).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                }
                methods[key] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, methodName = methodName };
            // On an inactive object this quietly hands back a finished-looking Coroutine that
            // never runs, where Unity logs an error that the coroutine couldn't be started because
            // the game object is inactive.
            if (routine == null || !owner.gameObject.activeInHierarchy) return c;
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.steppedFrame == Time.frameCount || !coroutines.Contains(c)) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                object w = c.waitFor;
                bool ready = w is WaitForEndOfFrame ? endOfFrame
                    : endOfFrame ? false
                    : w is WaitForSeconds ? Time.time >= c.resumeAt
                    : w is WaitForSecondsRealtime ? Time.unscaledTime >= c.resumeAt
                    : w is Coroutine ? ((Coroutine)w).done
                    : true;
                if (ready) Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = Time.frameCount;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Debug.LogError(e);
                    more = false;
                    c.stack.Clear();
                    break;
                }
                if (!more) { c.stack.Pop(); continue; }
                object w = top.Current;
                if (w is IEnumerator) { c.stack.Push((IEnumerator)w); continue; }
                c.waitFor = w;
                if (w is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)w).seconds;
                if (w is WaitForSecondsRealtime) c.resumeAt = Time.unscaledTime + ((WaitForSecondsRealtime)w).seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            var g = o as GameObject;
            if (g != null)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToArray()) DestroyNow(c);
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
                roots.Remove(g);
                g.destroyed = true;
                return;
            }
            var mb = o as MonoBehaviour;
            if (mb != null)
            {
                if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable", null); }
                if (mb.awoken) Send(mb, "OnDestroy", null);
                coroutines.RemoveAll(c => c.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            var comp = o as Component;
            // Destroying a GameObject's own Transform returns here without marking it destroyed or
            // logging anything, where Unity logs an error that a Transform can't be destroyed.
            if (comp is Transform && !comp.gameObject.destroyed && comp.gameObject.transform == comp) return;
            if (comp != null) comp.gameObject.components.Remove(comp);
            o.destroyed = true;
        }

        // Instantiate: a whole hierarchy is copied into new components of the same types. The engine's own
        // types copy every field; the game's copy public and [SerializeField] fields, as the engine
        // serializes them. References into the copied hierarchy point at the copies.
        static readonly object Keep = new object();

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyObject(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, true);
            }
            copy.sceneRoot = true;
            roots.Add(copy);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType(), false) { layer = source.layer, tag = source.tag };
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            var rect = source.transform as RectTransform;
            if (rect != null) CopyFields(rect, copy.transform, map, false);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
                if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyObject(child.gameObject, map);
                childCopy.transform.parentT = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, bool throughBases)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = throughBases ? t.BaseType : null)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !engineType) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = CopyValue(f.GetValue(source), map, engineType);
                    if (value != Keep) f.SetValue(target, value);
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engineType)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type type = v.GetType();
            if (v is Array)
            {
                var source = (Array)v;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map, engineType), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map, engineType));
                return copy;
            }
            if (type.IsSerializable && !(v is IEnumerable))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(v, copy, map, true);
                return copy;
            }
            if (!engineType) return Keep;
            if (v is IDictionary)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in (IDictionary)v) copy[e.Key] = e.Value;
                return copy;
            }
            return v;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    /// <summary>
    /// Scene carries no data in this stub, unlike Unity's, which identifies a loaded scene and
    /// exposes its name, path and build index.
    /// </summary>
    public struct Scene { }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Loads at the end of the frame, as the engine does.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }

        internal static void Raise()
        {
            // Both events get default Scene values, so a handler can't tell which scene was loaded
            // or became active; Unity passes the real scenes.
            if (activeSceneChanged != null) activeSceneChanged(default, default);
            if (sceneLoaded != null) sceneLoaded(default, LoadSceneMode.Single);
        }
        internal static void ClearHandlers() { sceneLoaded = null; activeSceneChanged = null; }
    }
}
