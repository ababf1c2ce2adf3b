// Stand-in for UnityEngine (Unity engine): the player loop that the host drives (Host, not Unity's
// API), with time, input, scenes, saved settings, screen, cursor, application and debug output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // What the host program does in Unity's place: scenes, prefab assets, frames and input devices.
    public static class Host
    {
        public static void RegisterScene(int buildIndex, Action build) { World.scenes[buildIndex] = build; }

        public static void LoadFirstScene() { World.LoadScene(World.scenes.Keys.Min()); }

        // Objects made by make are prefab assets: never awoken, updated or found.
        public static GameObject Prefab(Func<GameObject> make)
        {
            World.makingAsset = true;
            try { return make(); }
            finally { World.makingAsset = false; }
        }

        public static void Frame(float unscaledDeltaTime = 1f / 60f) { World.Frame(unscaledDeltaTime); }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.keysNow.Add(key); else Input.keysNow.Remove(key);
        }

        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }

        // The object under the mouse pointer; null for none.
        public static void PointerOver(GameObject target)
        {
            if (World.hovered == target) return;
            if (World.hovered) World.Send(World.hovered, "OnMouseExit");
            World.hovered = target;
            if (target) World.Send(target, "OnMouseEnter");
        }

        public static bool HasQuit { get { return World.quit; } }

        public static void Reset() { World.Reset(); }
    }

    internal static class World
    {
        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static List<GameObject> built;
        internal static bool makingAsset;
        internal static bool quit;
        internal static GameObject hovered;
        internal static int activeScene;
        static int pendingScene = -1;
        static float fixedAccumulator;

        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            objects.Add(go);
            built?.Add(go);
        }

        static IEnumerable<Component> Live() { return objects.Where(g => g).SelectMany(g => g.components.ToList()).Where(c => c); }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Live().OfType<MonoBehaviour>().Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy && !destroyQueue.Contains(b.gameObject)).ToList();
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls a message on a component whatever its access, looking through its base classes.
        internal static void Call(Component c, string message, params object[] args)
        {
            if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == message && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                }
                methods[(c.GetType(), message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b && b.enabled).ToList()) Call(b, message, args);
        }

        internal static void AwakeComponent(Component c)
        {
            // Only Awake is called here, whereas Unity calls OnEnable right after Awake on an
            // enabled behaviour, and this method sends no OnEnable.
            if (c.awoken || built != null || makingAsset || c.gameObject.isAsset) return;
            c.awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) AwakeComponent(c);
            foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void LoadScene(int index)
        {
            foreach (GameObject go in objects.Where(g => g && !g.keptOnLoad && g.transform.parent == null).ToList()) DestroyNow(go);
            coroutines.RemoveAll(c => !c.owner);
            activeScene = index;
            Time.timeSinceLevelLoad = 0;
            built = new List<GameObject>();
            scenes[index]();
            List<GameObject> created = built;
            built = null;
            foreach (GameObject go in created.Where(g => g && g.activeInHierarchy)) AwakeTree(go);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.Where(c => !(c is Transform)).ToList()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                go.transform.destroyed = true;
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                // Only OnDestroy is sent, whereas Unity sends OnDisable first to an enabled
                // behaviour on an active object.
                if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                invokes.RemoveAll(i => i.owner == c);
                foreach (Coroutine co in coroutines.Where(x => x.owner == c)) co.done = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.scaledDelta = dt * Time.timeScale;
            Time.time += Time.scaledDelta;
            Time.timeSinceLevelLoad += Time.scaledDelta;

            StartPending();
            fixedAccumulator += Time.scaledDelta;
            // No cap applies here: a long frame runs every fixed step it owes, whereas Unity
            // limits how much time it catches up by Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            // No LateUpdate pass follows Update in this frame, unlike Unity's player loop, which
            // calls LateUpdate on running behaviours after Update.
            foreach (MonoBehaviour b in Running())
            {
                if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            Physics.CheckTriggers();
            foreach (PendingInvoke i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Remove(i) || !i.owner) continue;
                Call(i.owner, i.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
                if (!co.done && co.Ready()) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            RenderPass.Run(Live());

            // Queued destroys happen after the render pass here, so objects destroyed this frame
            // still reach RenderPass.Run; Unity finishes them after the update loop but before
            // rendering.
            foreach (Object obj in destroyQueue.ToList()) DestroyNow(obj);
            destroyQueue.Clear();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
            Input.keysBefore = new HashSet<KeyCode>(Input.keysNow);
        }

        static void StartPending()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour b in Live().OfType<MonoBehaviour>().Where(b => b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy).ToList())
                {
                    if (b.started || !b || destroyQueue.Contains(b.gameObject)) continue;
                    b.started = true;
                    any = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void RequestScene(int index) { pendingScene = index; }

        internal static void Quit()
        {
            foreach (MonoBehaviour b in Live().OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Call(b, "OnApplicationQuit");
            quit = true;
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g && g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            pendingScene = -1;
            fixedAccumulator = 0;
            quit = false;
            hovered = null;
            activeScene = 0;
            Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.keysNow.Clear();
            Input.keysBefore.Clear();
            Input.axes.Clear();
            PlayerPrefs.values.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Physics.touching.Clear();
            RenderTexture.active = null;
            Screen.fullScreen = true;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        // Copies a hierarchy as Unity's Instantiate does, then wakes the copy.
        internal static T Clone<T>(T original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> pose) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasMakingAsset = makingAsset;
            makingAsset = false;
            GameObject copy = CopyTree(source, map);
            makingAsset = wasMakingAsset;
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (pose != null)
            {
                copy.transform.SetParent(parent, false);
                copy.transform.position = pose.Item1;
                copy.transform.rotation = pose.Item2;
            }
            else if (parent != null)
            {
                copy.transform.SetParent(parent, worldSpace);
            }
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            Type[] rect = source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            var copy = new GameObject(source.name, rect) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static bool Serialised(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Namespace?.StartsWith("UnityEngine") == true;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialised(f, engine || t.Namespace?.StartsWith("UnityEngine") == true)) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object clone = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsStatic && !f.IsNotSerialized) f.SetValue(clone, CopyValue(f.GetValue(value), map));
            }
            return clone;
        }
    }

    public static class Time
    {
        internal static float scaledDelta;
        internal static bool inFixedStep;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Neither delta is clamped, whereas Unity keeps deltaTime within Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// Spaces are dropped and case is ignored, so "left shift" finds LeftShift; a digit name
        /// such as "1" parses as the enum value 1, not Alpha1 as in Unity.
        /// </summary>
        static KeyCode Parse(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true); }

        public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keysNow.Contains(key) && keysBefore.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        /// <summary>
        /// Only "Jump" is bound, to Space; any other name gives false here, whereas Unity takes
        /// bindings from its Input Manager and reports an unknown button as an error.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Jump" && GetKeyDown(KeyCode.Space); }
        public static bool anyKeyDown { get { return keysNow.Any(k => !keysBefore.Contains(k)); } }
        /// <summary>
        /// No smoothing: the value the host set is returned as is, and an axis never set reads 0,
        /// whereas Unity eases GetAxis toward keyboard input and reports an unknown axis as an
        /// error.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        /// <summary>
        /// Nothing is written anywhere: the values live only in memory and World.Reset clears them,
        /// unlike Unity, which stores them on disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Screen
    {
        public static bool fullScreen = true;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>
        /// Unity ends the player; this only sends OnApplicationQuit to awoken behaviours and sets
        /// the flag Host.HasQuit reports, and frames go on if the host keeps calling Frame.
        /// </summary>
        public static void Quit() { World.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        /// <summary>
        /// Both draw calls do nothing here, whereas Unity shows the line in the editor for the
        /// duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings { get { return World.scenes.Count == 0 ? 0 : World.scenes.Keys.Max() + 1; } }
        public static Scene GetActiveScene() { return new Scene { buildIndex = World.activeScene }; }
        public static void LoadScene(int sceneBuildIndex) { World.RequestScene(sceneBuildIndex); }
    }
}
