// Stand-in for the Unity engine: the runtime (scenes, lifecycle, frames, coroutines, cloning, blank scene rule) and the host's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string DataPath { get; set; }
        public static void Reset() => Engine.Reset();
        public static void LoadScene(string name) => Engine.LoadSceneNow(name);
        public static void RunSeconds(float seconds) { int n = (int)Math.Round(seconds * 20); for (int i = 0; i < n; i++) Engine.RunFrame(); }
        public static void PressKey(KeyCode key) => Engine.keysPending.Add(key);
        public static GameObject MakePrefab(string name, Action<GameObject> build = null)
        {
            Engine.looseDepth++;
            GameObject go;
            try { go = new GameObject(name); build?.Invoke(go); }
            finally { Engine.looseDepth--; }
            Engine.FillTree(go);
            return go;
        }
        public static GameObject Find(string path) => Engine.FindPath(path, false);
        public static bool QuitRequested => Engine.quit;
    }

    internal static class Engine
    {
        internal class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public float rate; }

        /// <summary>
        /// Each frame advances time by this fixed 0.05 seconds, so simulated time runs at 20 frames
        /// a second, while Unity's Time.time follows the real clock with frames of varying length.
        /// </summary>
        internal const float FrameTime = 0.05f;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static List<Action> nextFrame = new List<Action>(); // what the network reports, run at the next frame's start
        internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysPending = new HashSet<KeyCode>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static bool building, inFrame, quit;
        internal static int looseDepth, frame;
        internal static double time;
        internal static string sceneName = "", pendingScene;
        internal static int sceneIndex = -1;

        internal static void Reset()
        {
            foreach (var r in roots) MarkDestroyed(r);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); nextFrame.Clear();
            keysNow.Clear(); keysPending.Clear(); resources.Clear();
            building = inFrame = quit = false; looseDepth = 0; frame = 0; time = 0;
            sceneName = ""; pendingScene = null; sceneIndex = -1;
            PlayerPrefs.cache = null;
            SceneManager.ClearEvents();
        }

        // ---- errors and reflection ----
        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            var lines = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).ToArray();
            string first = lines.FirstOrDefault(l => !l.StartsWith("at System.")) ?? lines[0];
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (string.IsNullOrEmpty(first) ? "" : "\n  " + first));
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return methodCache[key] = m;
        }

        internal static object Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (Exception e) { Report(e); return null; }
        }

        // ---- objects and hierarchy ----
        internal static void AddRoot(GameObject go) { roots.Add(go); go.inWorld = true; }

        internal static GameObject Root(GameObject go) => go.transform.root.go;
        internal static bool InWorld(GameObject go) => Root(go).inWorld;
        internal static bool Live(GameObject go) => !building && !go.destroyed && InWorld(go) && go.activeInHierarchy;

        internal static Component AddComponentRaw(GameObject go, Type t)
        {
            var comp = (Component)Activator.CreateInstance(t, true);
            comp.go = go;
            go.components.Add(comp);
            if (comp is MonoBehaviour mb) behaviours.Add(mb);
            return comp;
        }

        internal static void AwakeIfLive(Component c)
        {
            if (c is MonoBehaviour mb && Live(c.go)) WakeOne(mb);
        }

        static void WakeOne(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledField && !mb.onEnabled && !mb.destroyed && Live(mb.go)) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.active || go.destroyed) return;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) WakeOne(mb);
            foreach (var ch in go.transform.children.ToArray()) Activate(ch.go);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; StopCoroutines(k => k.owner == mb); }
            foreach (var ch in go.transform.children.ToArray()) Deactivate(ch.go);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool before = Live(go);
            go.active = value;
            bool after = Live(go);
            if (!before && after) Activate(go);
            else if (before && !after) Deactivate(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledField == value) return;
            b.enabledField = value;
            if (b is MonoBehaviour mb && b.go != null && Live(b.go) && mb.awoken)
            {
                if (value && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
                else if (!value && mb.onEnabled) mb.onEnabled = false;
            }
        }

        internal static void Reparent(Transform t, Transform p)
        {
            if (t.parentT == p) return;
            bool before = Live(t.go), wasWorld = InWorld(t.go);
            if (t.parentT != null) t.parentT.children.Remove(t);
            else if (t.go.inWorld) { roots.Remove(t.go); t.go.inWorld = false; }
            t.parentT = p;
            if (p != null) p.children.Add(t);
            else if (wasWorld) AddRoot(t.go);
            bool after = Live(t.go);
            if (!before && after) Activate(t.go);
            else if (before && !after) Deactivate(t.go);
        }

        internal static Transform NewChild(Transform parent, string name)
        {
            var go = new GameObject(name, true);
            go.transform.parentT = parent;
            parent.children.Add(go.transform);
            return go.transform;
        }

        internal static string Path(GameObject go)
        {
            string p = go.name;
            for (var t = go.transform.parentT; t != null; t = t.parentT) p = t.go.name + "/" + p;
            return p;
        }

        internal static void Show(Component c, string text)
        {
            if (c.go != null && !c.go.destroyed && InWorld(c.go)) Console.WriteLine(Path(c.go) + ": " + text);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var l = new List<GameObject>();
            void Walk(GameObject g) { l.Add(g); foreach (var ch in g.transform.children) Walk(ch.go); }
            foreach (var r in roots.ToArray()) if (!r.destroyed) Walk(r);
            return l;
        }

        internal static Transform FindIn(Transform t, string[] parts, int i, bool create)
        {
            for (; i < parts.Length; i++)
            {
                if (parts[i] == "") continue;
                Transform next = null;
                foreach (var ch in t.children) if (!ch.destroyed && ch.go.name == parts[i]) { next = ch; break; }
                if (next == null) { if (!create) return null; next = NewChild(t, parts[i]); }
                t = next;
            }
            return t;
        }

        internal static GameObject FindPath(string path, bool create)
        {
            bool rootOnly = path.StartsWith("/");
            var parts = path.TrimStart('/').Split('/');
            foreach (var r in roots.ToArray())
                if (!r.destroyed && r.name == parts[0]) { var t = FindIn(r.transform, parts, 1, false); if (t != null) return t.go; }
            if (!rootOnly)
                foreach (var g in AllObjects())
                    if (g.name == parts[0]) { var t = FindIn(g.transform, parts, 1, false); if (t != null) return t.go; }
            if (!create) return null;
            var root = roots.FirstOrDefault(r => !r.destroyed && r.name == parts[0]);
            if (root == null) AddRoot(root = new GameObject(parts[0], true));
            return FindIn(root.transform, parts, 1, true).go;
        }

        internal static void Keep(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (go != null) Root(go).kept = true;
        }

        // ---- destroy ----
        internal static void Destroy(Object o, float delay)
        {
            if (Object.IsNull(o)) return;
            // Outside a frame, a Destroy with no delay takes effect at once, while Unity always
            // defers destruction until the current frame's update loop ends.
            if (delay > 0 || inFrame) destroyQueue.Add(new KeyValuePair<Object, double>(o, time + delay));
            else DestroyNow(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go)
            {
                if (Live(go)) Deactivate(go);
                CallOnDestroy(go);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                else if (go.inWorld) { roots.Remove(go); go.inWorld = false; }
                MarkDestroyed(go);
            }
            else if (o is Transform t) DestroyNow(t.go);
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    // A destroyed behaviour gets OnDestroy but never OnDisable, while Unity first
                    // calls OnDisable on one that was enabled.
                    mb.onEnabled = false;
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.go?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            foreach (var ch in go.transform.children.ToArray()) CallOnDestroy(ch.go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var ch in go.transform.children) MarkDestroyed(ch.go);
        }

        // ---- messages ----
        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            bool found = false;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m = (hasArg ? FindMethod(mb.GetType(), name, 1) : null) ?? FindMethod(mb.GetType(), name, 0) ?? FindMethod(mb.GetType(), name, 1);
                if (m == null) continue;
                found = true;
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                try { m.Invoke(mb, args); } catch (Exception e) { Report(e); }
            }
            if (!found) Console.WriteLine("SendMessage " + name + " has no receiver!");
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.go == null || !Live(owner.go))
            {
                Console.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = frame;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { co.done = true; coroutines.Remove(co); return; }
            object cur = co.routine.Current;
            if (cur is WaitForSeconds w) co.waitUntil = time + w.seconds;
            if (cur is IEnumerator ie) cur = StartCoroutine(co.owner, ie, null);
            co.wait = cur;
        }

        static bool Ready(Coroutine co)
        {
            if (co.lastFrame == frame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return time >= co.waitUntil - 1e-6;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                default: return true;
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> match) => coroutines.RemoveAll(match);

        // ---- frames ----
        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabledField && mb.awoken && mb.go != null && Live(mb.go);

        internal static void RunFrame()
        {
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadSceneNow(s); }
            frame++;
            time = frame * (double)FrameTime;
            keysNow = keysPending; keysPending = new HashSet<KeyCode>();
            inFrame = true;
            try
            {
                var reported = nextFrame.ToArray();
                nextFrame.Clear();
                foreach (var a in reported) try { a(); } catch (Exception e) { Report(e); }
                behaviours.RemoveAll(b => b.destroyed);
                var snap = behaviours.ToArray();
                foreach (var mb in snap)
                    if (!mb.started && Runs(mb))
                    {
                        mb.started = true;
                        if (Call(mb, "Start") is IEnumerator r) StartCoroutine(mb, r, null);
                    }
                foreach (var mb in snap) if (mb.started && Runs(mb)) Call(mb, "Update");
                foreach (var co in coroutines.ToArray())
                {
                    if (!coroutines.Contains(co)) continue;
                    if (co.owner.destroyed || !Live(co.owner.go)) { coroutines.Remove(co); continue; }
                    if (Ready(co)) Step(co);
                }
                foreach (var e in invokes.ToArray())
                {
                    if (!invokes.Contains(e)) continue;
                    if (e.owner.destroyed) { invokes.Remove(e); continue; }
                    if (time < e.at - 1e-6) continue;
                    if (e.rate > 0) e.at += e.rate; else invokes.Remove(e);
                    var m = FindMethod(e.owner.GetType(), e.method, 0);
                    if (m == null) Console.WriteLine("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    else try { m.Invoke(e.owner, null); } catch (Exception ex) { Report(ex); }
                }
            }
            finally { inFrame = false; }
            foreach (var d in destroyQueue.ToArray())
                if (time >= d.Value - 1e-6) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            keysNow.Clear();
        }

        // ---- scenes ----
        internal static void LoadSceneNow(string name)
        {
            if (name == null || !EngineHost.Scenes.TryGetValue(name, out var builder))
            {
                Console.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var r in roots.ToArray()) if (!r.kept) DestroyNow(r);
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(e => e.owner.destroyed);
            sceneName = name;
            sceneIndex = EngineHost.Scenes.Keys.ToList().IndexOf(name);
            building = true;
            try { builder?.Invoke(); }
            catch (Exception e) { Report(e); }
            finally { building = false; }
            var fresh = roots.Where(r => !r.kept && !r.destroyed).ToArray();
            foreach (var r in fresh) FillTree(r);
            foreach (var r in fresh) if (Live(r)) Activate(r);
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go != null && Live(mb.go)) Call(mb, "OnLevelWasLoaded", sceneIndex);
        }

        // ---- blank scene rule ----
        static readonly Dictionary<Type, FieldInfo[]> fillFields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] FillFields(Type type)
        {
            if (fillFields.TryGetValue(type, out var fs)) return fs;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) && !f.IsDefined(typeof(SerializeField), false)) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(GameObject) || ft == typeof(Sprite) || ft == typeof(Texture2D) || ft == typeof(AudioClip)
                        || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour)))
                        l.Add(f);
                }
            }
            return fillFields[type] = l.ToArray();
        }

        internal static void FillTree(GameObject go)
        {
            var all = new List<Component>();
            void Walk(GameObject g) { all.AddRange(g.components); foreach (var ch in g.transform.children) Walk(ch.go); }
            Walk(go);
            foreach (var c in all) Fill(c, 0);
        }

        internal static void Fill(Component c, int depth)
        {
            foreach (var f in FillFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                // An empty serialized Sprite, Texture2D or AudioClip field gets a blank asset
                // named after the field, and an empty GameObject or component field gets a child
                // of that name, made if missing, with component fields filled only down to three
                // levels; Unity leaves an unassigned reference empty.
                if (ft == typeof(Sprite) || ft == typeof(Texture2D) || ft == typeof(AudioClip)) { f.SetValue(c, BlankAsset(ft, f.Name)); continue; }
                if (ft != typeof(GameObject) && depth >= 3) continue;
                var child = FindIn(c.transform, new[] { f.Name }, 0, true).go;
                if (ft == typeof(GameObject)) { f.SetValue(c, child); continue; }
                var comp = child.components.FirstOrDefault(x => !x.destroyed && ft.IsInstanceOfType(x));
                if (comp == null) { comp = AddComponentRaw(child, ft); Fill(comp, depth + 1); }
                f.SetValue(c, comp);
            }
        }

        internal static Object BlankAsset(Type t, string name)
        {
            Object o;
            if (t == typeof(Sprite)) { var tex = new Texture2D(4, 4) { name = name }; o = Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); }
            else if (t == typeof(Texture2D) || t == typeof(Texture)) o = new Texture2D(4, 4);
            else if (t == typeof(GameObject)) return EngineHost.MakePrefab(name);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return EngineHost.MakePrefab(name, g => g.GetComponent(t)).GetComponent(t);
            else if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract) o = (Object)Activator.CreateInstance(t, true);
            else return null;
            o.name = name;
            return o;
        }

        // ---- cloning ----
        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null) { var a = (Object)CloneMemberwise.Invoke(original, null); a.destroyed = false; return a; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(src, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            clone.name = src.name + "(Clone)";
            if (pos.HasValue) clone.transform.lpos = pos.Value;
            if (rot.HasValue) clone.transform.lrot = rot.Value;
            AddRoot(clone);
            if (Live(clone)) Activate(clone);
            return (Object)map[original];
        }

        static readonly MethodInfo CloneMemberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { active = src.active };
            map[src] = go;
            var st = src.transform; var t = go.transform;
            map[st] = t;
            t.lpos = st.lpos; t.lrot = st.lrot; t.lscale = st.lscale;
            ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go; go.components.Add(n);
                if (n is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = n;
            }
            foreach (var ch in st.children)
            {
                if (ch.destroyed) continue;
                var cc = CloneTree(ch.go, map);
                cc.transform.parentT = t; t.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> copyFields = new Dictionary<Type, FieldInfo[]>();

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            var type = src.GetType();
            if (!copyFields.TryGetValue(type, out var fs))
            {
                var l = new List<FieldInfo>();
                for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                    l.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                copyFields[type] = fs = l.ToArray();
            }
            foreach (var f in fs) f.SetValue(dst, Remap(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst).enabledField = b.enabledField;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // An event is replaced by a new empty one, so its listeners are not carried over,
                // while Unity copies an event's persistent listeners into the clone.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object x) na.SetValue(Remap(x, map), i);
                    return na;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) nl.Add(Remap(x, map));
                    return nl;
                // A field holding a plain class instance or any collection other than an array or
                // List is shared with the original, while Unity copies a serializable class's
                // contents into the clone.
                default: return v;
            }
        }
    }
}
