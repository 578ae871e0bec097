// Stand-in for the Unity engine's player loop: the host's handle (Unity has no such class) that
// runs frames, dispatches the life-cycle messages, destroys objects and resets everything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The host's frame step in seconds of unscaled time.</summary>
        public static float deltaTime = 1f / 30f;
        /// <summary>Exceptions thrown by game code during messages and coroutines (also logged).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        /// <summary>Whether Debug.Log and friends write to the console (errors to stderr).</summary>
        public static bool logToConsole = true;
        public static string persistentDataPath { get { return Application.persistentDataPath; } set { Application.persistentPath = value; PlayerPrefs.store = null; } }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        internal static int suspend;
        internal static bool inFrame;
        static double fixedTime;

        public static void RegisterScene(string name, Action<Scene> builder) { SceneManager.Register(name, builder); }
        public static void LoadFirstScene(string name) { SceneManager.LoadScene(name); }
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void Run(float seconds) { Step((int)Math.Ceiling(seconds / deltaTime - 1e-4)); }
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void Quit() { Application.Quit(); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetButton(string name, bool down) { Input.Set("b:" + name, down); }
        public static void SetMouseButton(int button, bool down) { Input.Set("m:" + button, down); }
        public static void SetMouse(Vector3 position, bool leftButtonDown) { Input.mousePosition = position; SetMouseButton(0, leftButtonDown); }

        /// <summary>One frame: input, fixed steps with physics, Update, coroutines, LateUpdate,
        /// end-of-frame destroys and scene operations.</summary>
        public static void Step()
        {
            inFrame = true;
            try
            {
                Input.NextFrame();
                // Every frame advances time by the same Engine.deltaTime, whereas Unity measures
                // each frame's real duration.
                Time.Advance(deltaTime);
                RunStarts();
                fixedTime += Time.deltaTime;
                // At most 20 fixed steps run in one frame, and any leftover of more than one step
                // is then dropped. Unity instead bounds the catch-up by Time.maximumDeltaTime.
                for (int n = 0; fixedTime >= Time.fixedDeltaTime - 1e-6 && n < 20; n++)
                {
                    fixedTime -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    Each("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    Coroutines.Run(Coroutines.Phase.Fixed);
                    Time.inFixedStep = false;
                }
                if (fixedTime > Time.fixedDeltaTime) fixedTime = 0;
                RunStarts();
                Each("Update");
                Coroutines.Run(Coroutines.Phase.Update);
                Each("LateUpdate");
                // Each enabled camera lets the scripts on its object act before it culls.
                foreach (Component c in Live().Where(c => c.go.GetComponent<Camera>() is Camera cam && cam.isActiveAndEnabled && Method(c.GetType(), "OnPreCull") != null).ToArray())
                    if (c.started && Running(c)) Message(c, "OnPreCull");
                Coroutines.Run(Coroutines.Phase.EndOfFrame);
                DestroyDue();
                SceneManager.RunOperations();
            }
            finally { inFrame = false; Time.inFixedStep = false; }
        }

        static IEnumerable<Component> Live()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) yield return c;
        }
        static bool Running(Component c) { return !c.destroyed && c.On && c.go.activeInHierarchy; }

        static void RunStarts()
        {
            foreach (Component c in Live().ToArray())
                if (!c.started && c.awoken && Running(c)) { c.started = true; Message(c, "Start"); }
        }
        static void Each(string method)
        {
            foreach (Component c in Live().Where(c => Method(c.GetType(), method) != null).ToArray())
                if (c.started && Running(c)) Message(c, method);
        }
        internal static void Broadcast(string method, params object[] args)
        {
            foreach (Component c in Live().Where(c => Method(c.GetType(), method) != null).ToArray())
                if (!c.destroyed) Message(c, method, args);
        }

        // ---- activation ----
        internal static T Suspended<T>(Func<T> f) { suspend++; try { return f(); } finally { suspend--; } }

        internal static void Awaken(Component c)
        {
            if (!c.awoken) { c.awoken = true; Message(c, "Awake"); }
            if (!c.destroyed && c.On && !c.onEnabled && c.go.activeInHierarchy) { c.onEnabled = true; Message(c, "OnEnable"); }
        }
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Awaken(c);
            foreach (Transform t in go.transform.children.ToArray()) Activate(t.gameObject);
        }
        static void Deactivate(GameObject go)
        {
            Coroutines.Stop(null, co => co.owner.go == go);
            foreach (Component c in go.components.ToArray())
                if (c.onEnabled) { c.onEnabled = false; Message(c, "OnDisable"); }
            foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was) Activate(go);
            else if (was && !now) Deactivate(go);
        }
        internal static void EnabledChanged(Component c)
        {
            if (c.go == null || !c.awoken || !c.go.activeInHierarchy) return;
            if (c.On && !c.onEnabled) { c.onEnabled = true; Message(c, "OnEnable"); }
            else if (!c.On && c.onEnabled) { c.onEnabled = false; Message(c, "OnDisable"); }
        }

        // ---- destroy ----
        static void DestroyDue()
        {
            for (int pass = 0; pass < 10 && pendingDestroys.Count > 0; pass++)
            {
                var due = pendingDestroys.Where(p => p.time <= Time.time + 1e-5f).ToList();
                if (due.Count == 0) break;
                pendingDestroys.RemoveAll(p => p.time <= Time.time + 1e-5f);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Transform p = go.transform.parentValue;
                if (p != null) p.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c.onEnabled) { c.onEnabled = false; Message(c, "OnDisable"); }
                if (c.awoken) Message(c, "OnDestroy");
                if (c is MonoBehaviour m) Coroutines.Stop(m, co => true);
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }
        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (c.awoken && !c.destroyed) Message(c, "OnDestroy");
            foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
            Coroutines.Stop(null, co => co.owner.go == go);
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        // ---- messages by name ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }
        internal static object Message(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return null;
            int n = m.GetParameters().Length;
            object r = null;
            try { r = m.Invoke(c, n == 0 ? null : new[] { args.Length > 0 ? args[0] : null }); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            if (r is IEnumerator routine && c is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(routine);
            return r;
        }
        // SendMessage: to the component when it has the method.
        internal static void Call(Component c, string name, object arg)
        {
            if (Method(c.GetType(), name) != null) Message(c, name, arg);
        }
        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Destroys every object at once (no messages), unloads the scenes, resets time,
        /// input, prefs cache and loaded prefabs, and the static state of the game's classes, so the
        /// next run starts like a new process. Registered scene builders stay unless asked.</summary>
        public static void Reset(bool clearScenes = false)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            pendingDestroys.Clear();
            Coroutines.running.Clear();
            exceptions.Clear();
            fixedTime = 0;
            SceneManager.Clear(clearScenes);
            Time.Clear();
            Input.Clear();
            Physics.Clear();
            Resources.cache.Clear();
            PlayerPrefs.store = null;
            ResetStatics();
        }

        static void ResetStatics()
        {
            Assembly stubs = typeof(Engine).Assembly;
            var types = new HashSet<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a == stubs || a.IsDynamic || !a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name)) continue;
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in all)
                {
                    if (!t.IsGenericTypeDefinition) types.Add(t);
                    for (Type b = t.BaseType; b != null; b = b.BaseType)
                        if (b.IsConstructedGenericType && b.Assembly != stubs && !b.ContainsGenericParameters) types.Add(b);
                }
            }
            foreach (Type t in types)
            {
                FieldInfo[] fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsLiteral && !f.IsInitOnly && Resettable(f.FieldType, stubs)).ToArray();
                if (fields.Length == 0) continue;
                byte[] il = null;
                try { il = t.TypeInitializer?.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { }
                foreach (FieldInfo f in fields)
                {
                    object value = f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null;
                    // A field its static initializer sets keeps that value: true/false/null constants only.
                    int init = il == null ? -1 : InitializerConstant(t, il, f);
                    if (init == -2) continue;
                    if (init == 1) value = true;
                    try { f.SetValue(null, value); } catch (Exception) { }
                }
            }
        }
        static bool Resettable(Type t, Assembly stubs)
        {
            return t == typeof(bool) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
                || (t.IsClass && t != typeof(string) && t.Assembly != stubs && t.Assembly.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name));
        }
        // -1: not set by the initializer; 0/1: set to that constant (null, false, true); -2: set to something else.
        static int InitializerConstant(Type t, byte[] il, FieldInfo f)
        {
            int result = -1;
            for (int i = 1; i + 4 < il.Length; i++)
            {
                if (il[i] != 0x80 && il[i] != 0x28) continue; // stsfld, or a call of an auto-property's setter
                MemberInfo target;
                try { target = t.Module.ResolveMember(BitConverter.ToInt32(il, i + 1), t.IsGenericType ? t.GetGenericArguments() : null, null); }
                catch (Exception) { continue; }
                string name = target is MethodInfo m && m.Name.StartsWith("set_") ? "<" + m.Name.Substring(4) + ">k__BackingField" : target?.Name;
                if (target == null || name != f.Name || target.DeclaringType.Name != f.DeclaringType.Name) continue;
                byte op = il[i - 1];
                result = op == 0x14 || op == 0x16 ? 0 : op == 0x17 ? 1 : -2;
            }
            return result;
        }
    }
}
