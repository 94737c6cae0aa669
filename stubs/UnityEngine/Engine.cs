// Stand-in of the Unity engine: the player loop (Awake, Start, Update, Invoke, coroutines, deferred
// Destroy, scene loads), Instantiate with serialized fields, and the registry of scenes and prefab
// assets that the host (example/) fills in place of the editor's scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Every line the engine prints (logs, audio, android calls) goes here.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Set when the activity is asked to exit: the host ends the program.</summary>
        public static bool ExitRequested;
        /// <summary>rewardVideoTip answers 0 when offline.</summary>
        public static bool Offline;

        internal static int assetDepth, suspend;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> assetBuilders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<Action> nextFrame = new List<Action>();
        static string pendingScene;
        internal static string activeScene = "";

        /// <summary>Starts over: no objects, no registrations, PlayerPrefs read from the data folder.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear(); scenes.Clear(); assetBuilders.Clear(); assets.Clear(); pendingDestroy.Clear();
            coroutines.Clear(); invokes.Clear(); nextFrame.Clear();
            pendingScene = null; assetDepth = 0; suspend = 0; ExitRequested = false; Offline = false;
            Time.time = 0; Application.targetFrameRate = -1; Input.down.Clear();
            Application.persistentDataPath = Path.GetFullPath(dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        /// <summary>A prefab or other asset that Resources.Load finds at path; built on first use, outside the scene.</summary>
        public static void RegisterAsset(string path, Func<Object> build) => assetBuilders[path] = build;

        internal static Object LoadAsset(string path)
        {
            if (assets.TryGetValue(path, out Object o)) return o;
            if (!assetBuilders.TryGetValue(path, out Func<Object> build)) return null;
            assetDepth++;
            try { o = build(); } finally { assetDepth--; }
            if (o is GameObject go) MarkAsset(go);
            return assets[path] = o;
        }
        internal static IEnumerable<string> AssetPaths => assetBuilders.Keys;

        /// <summary>Takes a tree out of the scene as a prefab asset: never awoken, not found by Find.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.transform.parentValue?.children.Remove(go.transform);
            go.transform.parentValue = null;
            MarkAsset(go);
            return go;
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            RemoveRoot(go);
            foreach (Transform c in go.transform.children) MarkAsset(c.gameObject);
        }

        public static void LoadScene(string name) => pendingScene = name;

        // ---- scene objects ----
        internal static void AddRoot(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        internal static int RootIndex(GameObject go) => roots.IndexOf(go);
        public static IEnumerable<GameObject> Roots() => roots.Where(r => !r.destroyed).ToList();

        static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (go.destroyed || (activeOnly && !go.activeSelf)) yield break;
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
                foreach (GameObject g in Walk(c.gameObject, activeOnly)) yield return g;
        }
        internal static IEnumerable<GameObject> ActiveObjects() => SceneObjects(false);
        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) => Roots().SelectMany(r => Walk(r, !includeInactive)).ToList();

        // ---- Awake ----
        internal static void TryAwake(MonoBehaviour mb)
        {
            if (mb.awoken || suspend > 0 || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            CallByName(mb, "Awake");
        }
        internal static void AwakeTree(GameObject go)
        {
            if (suspend > 0 || go.isAsset) return;
            foreach (GameObject g in Walk(go, true))
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.destroyed && g.activeInHierarchy) TryAwake(mb);
        }

        // ---- reflection calls ----
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount);
                if (m != null) return m;
            }
            return null;
        }
        internal static void CallByName(object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m != null) Call(target, m, null);
        }
        /// <summary>Runs a script callback; a throw is logged, as Unity does, and the loop goes on.</summary>
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
        }
        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception ex) { LogException(ex); }
        }
        internal static void LogException(Exception ex) => Out.WriteLine("exception: " + ex.GetType().Name + ": " + ex.Message + " " + ex.StackTrace?.Split('\n').FirstOrDefault()?.Trim());

        // ---- the frame ----
        /// <summary>Runs one frame: Start, Update, invokes, coroutines, end of frame, destroys, scene load.</summary>
        public static void Frame()
        {
            // Time.deltaTime is fixed at 1/targetFrameRate, or 1/30 when no rate is set, and
            // Time.time advances by exactly that. In Unity, deltaTime is the real time measured
            // between frames.
            int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            Time.deltaTime = 1f / rate;
            Time.time += Time.deltaTime;

            foreach (Action a in nextFrame.ToList()) { nextFrame.Remove(a); Guard(a); }

            List<MonoBehaviour> behaviours, starting;
            do
            {
                behaviours = ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                starting = behaviours.Where(mb => !mb.started && mb.awoken && mb.isActiveAndEnabled).ToList();
                foreach (MonoBehaviour mb in starting)
                {
                    if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    CallByName(mb, "Start");
                }
            } while (starting.Count > 0);
            // After Update this frame goes straight to invokes and coroutines and calls no
            // LateUpdate. Unity runs LateUpdate after Update every frame.
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) CallByName(mb, "Update");

            RunInvokes();
            // A coroutine started from Update that yields null is stepped again later in this same
            // frame, because its wait counts as ready here. Unity resumes such a coroutine in the
            // next frame.
            RunCoroutines(false);
            RunCoroutines(true);
            Input.down.Clear();
            FlushDestroy();
            foreach (var layout in ActiveObjects().SelectMany(g => g.components.OfType<UI.HorizontalLayoutGroup>()).ToList()) layout.Layout();
            if (pendingScene != null) BuildScene();
        }

        /// <summary>What the Android side posts with UnitySendMessage arrives at the start of the next frame.</summary>
        public static void Post(Action a) => nextFrame.Add(a);

        static void BuildScene()
        {
            string name = pendingScene;
            pendingScene = null;
            // The current roots are destroyed before the name is checked, so an unknown scene
            // leaves no scene objects. Unity logs the error and keeps the current scene.
            foreach (GameObject root in Roots().Where(r => !r.keptOnLoad).ToList()) DestroyNow(root);
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded");
                return;
            }
            activeScene = name;
            suspend++;
            try { build(); } finally { suspend--; }
            foreach (GameObject root in Roots()) AwakeTree(root);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) => invokes.Add((mb, method, Time.time + time, rate));
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.due > Time.time + 1e-4f) continue;
                int at = invokes.IndexOf(inv);
                if (inv.rate > 0) invokes[at] = (inv.owner, inv.method, inv.due + inv.rate, inv.rate);
                else invokes.RemoveAt(at);
                CallByName(inv.owner, inv.method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.waitingFor = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y ?? co;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                object w = co.waitingFor;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : w == co || (w is WaitForSeconds && Time.time + 1e-4f >= co.resumeAt) || (w is AsyncOperation op && op.isDone) || (w is Coroutine other && other.done);
                if (!ready) continue;
                Step(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj) || pendingDestroy.Contains(obj)) return;
            pendingDestroy.Add(obj);
        }
        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c)
                {
                    if (c is MonoBehaviour mb && mb.awoken) CallByName(mb, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else o.destroyed = true;
            }
        }
        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.awoken && !mb.destroyed) CallByName(mb, "OnDestroy");
            foreach (Transform c in go.transform.children.ToList()) DestroyNow(c.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            Transform p = go.transform.parentValue;
            if (p != null) p.children.Remove(go.transform);
            else roots.Remove(go);
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            suspend++;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                clone.name = source.name + "(Clone)";
                clone.transform.localPositionValue = source.transform.position;
            }
            finally { suspend--; }
            AwakeTree(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { activeSelfValue = source.activeSelfValue };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectValue = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                RemoveRoot(cc);
                cc.transform.parentValue = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Dictionary fields count as serialized here because .NET marks Dictionary as
            // serializable. Instantiate therefore treats them as copyable fields, whereas Unity
            // does not serialize dictionaries.
            return t.IsSerializable || typeof(UnityEventBase).IsAssignableFrom(t);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, MapValue(f.GetValue(from), map));
        }

        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneFor(map);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(MapValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) copy.Add(MapValue(item, map));
                    return copy;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || !Serializable(t)) return v;
            object result = t.IsValueType ? v : Activator.CreateInstance(t, true);
            CopyFields(v, result, map);
            return result;
        }
        internal static object MapArgument(object v, Dictionary<Object, Object> map) => MapValue(v, map);
    }
}
