// Stand-in for the Unity engine's object model: objects and components, Unity's null, messages
// found by name, coroutines, frames on a virtual clock, scenes built in code, and the static
// services the game calls (Time, PlayerPrefs, Input, Application, Debug). It runs the game's
// scripts the way Unity calls them; it is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        public string name;

        // Unity's null: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed here, at once, with OnDisable but no OnDestroy. Unity
            // also destroys a component passed here, delays destruction to the end of the frame
            // and sends OnDestroy.
            if (obj is GameObject g) g.DestroyTree();
        }

        /// <summary>
        /// The copy keeps the original's name, whereas Unity's Instantiate appends (Clone).
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace = false)
        {
            var copy = Engine.Clone(original, parent);
            if (instantiateInWorldSpace)
            {
                copy.transform.position = original.transform.position;
                copy.transform.rotation = original.transform.rotation;
            }
            return Engine.WakeCopy(copy);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = Engine.Clone(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Engine.WakeCopy(copy);
        }

        /// <summary>The components of that type on active objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal Object Copy() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        // As in Unity, typeof(RectTransform) among the components gives the object a RectTransform.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in r.types.Where(t => !components.Any(t.IsInstanceOfType))) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (!Engine.loading && activeInHierarchy && c is MonoBehaviour b) Engine.Wake(b);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
        }

        public void SetActive(bool value)
        {
            if (destroyed) throw new InvalidOperationException("MissingReferenceException: " + name + " has been destroyed");
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy && !Engine.loading) Engine.Activate(this, value);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);

        internal void DestroyTree()
        {
            if (destroyed) return;
            if (activeInHierarchy) Engine.Activate(this, false);
            transform.parent?.children.Remove(transform);
            foreach (var g in Tree())
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
        }

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            gameObject.Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    /// <summary>
    /// Unlike Unity's Behaviour, this one has no enabled flag, so only the object's active state
    /// decides whether messages reach it.
    /// </summary>
    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) =>
            Engine.StartCoroutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);

        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.name == methodName)) c.done = true;
        }

        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done, realtime;
        internal double until;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        internal static double now, unscaledNow, fixedNow;
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        internal static int frameCount;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are stored, and only in memory until Engine.Reset clears them. Unity keeps
        /// values on disk between runs and also stores floats and strings.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // Fed by the host: the Horizontal axis, the keys released since the last frame, the pointer.
        public static float horizontal;
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        /// <summary>
        /// Any axis name other than Horizontal gives 0 here, whereas Unity throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public enum RuntimePlatform { WindowsEditor, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static bool isPlaying => true;
        public static bool quitRequested;
        /// <summary>
        /// Quit only raises the flag that stops RunFrames and the host's read loop, whereas Unity
        /// closes the application.
        /// </summary>
        public static void Quit() => quitRequested = true;
        /// <summary>
        /// Only logs the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class ExecuteInEditMode : Attribute { }

    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        /// <summary>
        /// Only the two-type form exists here, whereas Unity also accepts one or three types.
        /// </summary>
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }

    /// <summary>
    /// The host's side of the stand-in: scenes registered by name, frames run on the virtual clock
    /// (1/60 s each, physics in 0.02 s steps of scaled time), and a reset between runs.
    /// </summary>
    public static class Engine
    {
        const float FrameTime = 1 / 60f;
        const double FixedStep = 0.02;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        internal static string pendingScene;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Round(seconds / FrameTime));

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++) Frame();
        }

        public static void Reset()
        {
            Unload();
            pendingScene = null;
            Time.now = Time.unscaledNow = Time.fixedNow = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Input.horizontal = 0;
            Input.keysUp.Clear();
            Input.mousePosition = Vector3.zero;
            Application.quitRequested = false;
            UnityEngine.Advertisements.Advertisement.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
        }

        /// <summary>Sends a message with one argument to every active behaviour.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (var b in Live()) Send(b, message, arg.GetType(), arg);
        }

        static void Frame()
        {
            if (pendingScene != null) Load();
            Time.frameCount++;
            Time.unscaledNow += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            while (Time.fixedNow + FixedStep <= Time.now + 1e-9)
            {
                Time.fixedNow += FixedStep;
                Time.deltaTime = (float)FixedStep;
                foreach (var b in Live()) Send(b, "FixedUpdate");
                Physics.Step((float)FixedStep);
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            foreach (var b in Live()) Send(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.until < 0 ? Time.frameCount > c.frame : (c.realtime ? Time.unscaledNow : Time.now) >= c.until - 1e-9) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            Input.keysUp.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            behaviours.ToArray().Where(b => !b.destroyed && b.gameObject.activeInHierarchy);

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody r) bodies.Add(r);
        }

        // Scene loading, deferred to the next frame as in Unity: the old scene is unloaded, the
        // new one built with no messages, then every active object is woken in creation order.
        static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            Unload();
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var g in objects.ToArray().Where(g => g.activeInHierarchy))
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
        }

        static void Unload()
        {
            foreach (var g in objects.ToArray().Where(g => g.transform.parent is null)) g.DestroyTree();
            coroutines.Clear();
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            Physics.Clear();
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            Send(b, "OnEnable");
        }

        // Awake and OnEnable for what becomes active, OnDisable and an end to coroutines for what
        // stops being active; children that are inactive themselves are left alone.
        internal static void Activate(GameObject g, bool on)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (on) Wake(b);
                else if (b.awoken)
                {
                    Send(b, "OnDisable");
                    foreach (var c in coroutines.Where(c => c.owner == b)) c.done = true;
                }
            }
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject, on);
        }

        internal static MethodInfo Method(Type type, string name, Type argType = null)
        {
            if (!methods.TryGetValue((type, name, argType), out var m))
            {
                var signature = argType == null ? Type.EmptyTypes : new[] { argType };
                m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, signature, null);
                methods[(type, name, argType)] = m;
            }
            return m;
        }

        /// <summary>Calls the named message if the behaviour has it; an exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour b, string message, Type argType = null, object arg = null)
        {
            var m = Method(b.GetType(), message, argType);
            if (m == null) return;
            try { m.Invoke(b, argType == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            c.done = !more;
            c.frame = Time.frameCount;
            c.until = -1;
            if (c.routine.Current is WaitForSeconds w) (c.until, c.realtime) = (Time.now + w.seconds, false);
            if (c.routine.Current is WaitForSecondsRealtime r) (c.until, c.realtime) = (Time.unscaledNow + r.seconds, true);
        }

        // A copy of the object and its children, whose fields that point into the copied tree
        // point at the copies instead.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(original, parent, map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.activeSelf = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)c.Copy();
                if (clone is MonoBehaviour b) b.awoken = b.started = false;
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (var child in original.transform.children.ToArray()) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static GameObject WakeCopy(GameObject copy)
        {
            if (!loading && copy.activeInHierarchy) Activate(copy, true);
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
