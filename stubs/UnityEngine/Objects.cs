// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, attributes, yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => base.GetHashCode();
        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void DontDestroyOnLoad(Object target) => Engine.Keep(target);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, inWorld, kept;
        /// <summary>
        /// Gives every new object a RectTransform in this stub; in Unity, a GameObject created this
        /// way gets a plain Transform.
        /// </summary>
        internal GameObject(string name, bool loose) { this.name = name; Engine.AddComponentRaw(this, typeof(RectTransform)); if (!loose) Engine.AddRoot(this); }
        public GameObject(string name) : this(name, Engine.looseDepth > 0) { }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);
        public void SetActive(bool value) => Engine.SetActive(this, value);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t)
        {
            foreach (var c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            // When nothing matches, this stub adds a component of the asked type and returns it;
            // Unity's GetComponent returns null and adds nothing.
            if (t.IsAbstract || t.IsInterface || !typeof(Component).IsAssignableFrom(t) || destroyed) return null;
            var added = Engine.AddComponentRaw(this, t);
            Engine.Fill(added, 0);
            if (Engine.Live(this)) Engine.Activate(this);
            return added;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (!c.destroyed && c is T x) l.Add(x); return l.ToArray(); }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t) { var c = Engine.AddComponentRaw(this, t); Engine.AwakeIfLive(c); return c; }
        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true);
        public static GameObject Find(string name) => Engine.FindPath(name, true);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled { get => enabledField; set => Engine.SetEnabled(this, value); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Engine.FindMethod(GetType(), methodName, 0);
            if (m == null) { Console.WriteLine("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return r == null ? null : Engine.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, at = Engine.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, at = Engine.time + time, rate = repeatRate });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(e => e.owner == this && e.method == methodName);
        public bool IsInvoking(string methodName) => Engine.invokes.Exists(e => e.owner == this && e.method == methodName);
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lpos, lscale = Vector3.one;
        internal Quaternion lrot = Quaternion.identity;
        public Transform parent { get => parentT; set => SetParent(value); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position; Quaternion wr = rotation;
            Engine.Reparent(this, p);
            if (worldPositionStays) { position = wp; rotation = wr; }
        }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public Vector3 localPosition { get => lpos; set => lpos = value; }
        /// <summary>
        /// Only adds the parent's position in this stub, so parent rotation and scale are ignored;
        /// Unity applies the parent's full transform.
        /// </summary>
        public Vector3 position { get => parentT == null ? lpos : parentT.position + lpos; set => lpos = parentT == null ? value : value - parentT.position; }
        public Quaternion rotation { get => parentT == null ? lrot : parentT.rotation * lrot; set => lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }

        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => lrot = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public int childCount => children.Count;
        /// <summary>
        /// Creates new children until the index exists in this stub, whereas Unity throws when the
        /// index is out of range.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (children.Count <= index) Engine.NewChild(this, children.Count.ToString());
            return children[index];
        }
        public Transform Find(string name) => Engine.FindIn(this, name.Split('/'), 0, true);
        public Transform FindChild(string name) => Find(name);
        public int GetSiblingIndex() => parentT == null ? Engine.roots.IndexOf(go) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            var l = parentT == null ? null : parentT.children;
            // Does nothing for a root object in this stub; Unity reorders root objects among the
            // scene's roots.
            if (l == null) return;
            l.Remove(this); l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => new Vector2(lpos.x, lpos.y); set => lpos = new Vector3(value.x, value.y, lpos.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal double waitUntil;
        internal int lastFrame;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
