// Stand-in for UnityEngine (Unity engine): objects, game objects, components, transforms and
// behaviours with their messages, coroutines and Invoke. Plain state; the host loop is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }

        // Unity's "fake null": a destroyed object compares equal to null and is false as a bool.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { World.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { World.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here the root of the hierarchy is kept even when the target is a child object; Unity
            // keeps only root objects and just logs a warning when the target is a child.
            go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so asking for GameObject finds nothing here; Unity's
            // version returns the active game objects for that type.
            return World.objects.Where(g => g && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).Where(c => c).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return World.Clone(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return World.Clone(original, parent, instantiateInWorldSpace, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return World.Clone(original, null, false, Tuple.Create(position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return World.Clone(original, parent, false, Tuple.Create(position, rotation));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool keptOnLoad;
        bool active = true;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares the text; Unity
        /// reports an error for a tag that is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = World.makingAsset;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            World.Register(this);
            foreach (Type t in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
            {
                AddComponent(t);
            }
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            // Turning an object off only clears the flag, and no OnDisable is sent; Unity sends
            // OnDisable to the enabled behaviours of every object that becomes inactive.
            active = value;
            if (value && activeInHierarchy) World.AwakeTree(this);
        }

        public bool CompareTag(string other) { return tag == other; }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public Component AddComponent(Type type)
        {
            // RequireComponent is an empty attribute here, so the components it names are not
            // added; Unity adds them along with the requested component.
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) World.AwakeComponent(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return components.Where(c => c).OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy || isAsset) Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeSelf) return;
            found.AddRange(t.gameObject.components.Where(c => c).OfType<T>());
            foreach (Transform child in t.children) Collect(child, found);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in World.objects.Where(g => g && g.transform.parent == null && g.name == parts[0]))
                {
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return World.objects.FirstOrDefault(g => g && g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public bool CompareTag(string other) { return gameObject.CompareTag(other); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool started;
        /// <summary>
        /// This is a plain field, so changing it sends no OnEnable or OnDisable; Unity's enabled is
        /// a property that sends them.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Here a coroutine starts even on an inactive object; Unity refuses and logs an error
            // in that case.
            var co = new Coroutine(this, routine);
            World.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in World.coroutines.Where(c => c.owner == this && c.root == routine)) co.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in World.coroutines.Where(c => c.owner == this)) co.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            World.invokes.Add(new World.PendingInvoke { owner = this, method = methodName, at = Time.time + time });
        }

        public void CancelInvoke() { World.invokes.RemoveAll(i => i.owner == this); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine: a stack of enumerators, the top one being the innermost nested routine.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int frameYielded = -1;
        float resumeAt;
        Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (waitingFor != null) return waitingFor.done;
            if (frameYielded >= 0) return Time.frameCount > frameYielded;
            return Time.time >= resumeAt;
        }

        internal void Step()
        {
            frameYielded = -1;
            waitingFor = null;
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                if (done) return;
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { resumeAt = Time.time + w.seconds; return; }
                if (y is Coroutine c) { waitingFor = c; return; }
                frameYielded = Time.frameCount;
                return;
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 eulerHint = Vector3.zero;
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (!wasActive && gameObject.activeInHierarchy) World.AwakeTree(gameObject);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject && c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Quaternion localRotation
        {
            get { return localRot; }
            set
            {
                localRot = value;
                eulerHint = Closest(value.eulerAngles, eulerHint);
            }
        }

        public Vector3 localEulerAngles
        {
            get { return eulerHint; }
            set
            {
                localRot = Quaternion.Euler(value);
                eulerHint = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
            }
        }

        // Unity keeps the Euler angles last set; after other rotations it picks the equivalent
        // triple nearest to them.
        static Vector3 Closest(Vector3 e, Vector3 hint)
        {
            var other = new Vector3(Wrap(180f - e.x), Wrap(e.y + 180f), Wrap(e.z + 180f));
            return Distance(other, hint) < Distance(e, hint) ? other : e;
        }

        static float Distance(Vector3 a, Vector3 b)
        {
            return Mathf.Abs(Mathf.DeltaAngle(a.x, b.x)) + Mathf.Abs(Mathf.DeltaAngle(a.y, b.y)) + Mathf.Abs(Mathf.DeltaAngle(a.z, b.z));
        }

        static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0) a += 360f;
            return a >= 359.9999f ? 0f : a;
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return parentTransform == null ? localEulerAngles : rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPos + localRot * Vector3.Scale(localScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 unrotated = Quaternion.Inverse(localRot) * (local - localPos);
            return new Vector3(unrotated.x / localScale.x, unrotated.y / localScale.y, unrotated.z / localScale.z);
        }

        public bool IsChildOf(Transform ancestor)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == ancestor) return true;
            }
            return false;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRot * Quaternion.Euler(eulers);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rect is always sizeDelta centered on the origin, as if the pivot were in the middle
        /// and the anchors were together; Unity's rect also follows the pivot and anchors.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
