// Stand-in for the Unity engine's player loop (working): frames, messages by reflection, coroutines, Invoke,
// deferred Destroy, Instantiate cloning, asset scopes and the hooks the other stand-ins and the host use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

#pragma warning disable SYSLIB0050
namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step is a frame of exactly 1/60 s. Scaled time advances by timeScale/60 and
        /// unscaled time by 1/60, whatever real time has passed. In Unity, deltaTime follows the
        /// measured length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int WaitFrame = 0, WaitTime = 1, WaitFixed = 2, WaitEnd = 3, WaitOp = 4, WaitChild = 5;

        /// <summary>Raised once per frame after the Update messages and coroutines, before LateUpdate.</summary>
        public static event Action OnFrame;
        /// <summary>Raised per fixed step after the FixedUpdate messages.</summary>
        public static event Action OnFixedStep;
        /// <summary>Raised at the end of each frame, before deferred destroys and scene loads.</summary>
        public static event Action OnEndOfFrame;
        /// <summary>Raised by Reset: stand-ins clear their own static state here.</summary>
        public static event Action OnReset;
        /// <summary>Where the log goes; null (default): the current Console.Out.</summary>
        public static TextWriter Log;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>When true, an exception thrown by a message, coroutine or frame handler is rethrown (else logged like Unity).</summary>
        public static bool ThrowExceptions;
        public static int ExceptionCount;

        internal static double s_Time, s_Unscaled, s_FixedTime, s_FixedAcc, s_DeltaTime = FrameTime;
        internal static int s_Frame;
        internal static bool s_InFixed;
        static int s_AssetDepth;
        static readonly List<Component> s_Live = new List<Component>();
        static List<Component> s_PendingStart = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly HashSet<Object> s_Destroying = new HashSet<Object>();
        internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();

        class InvokeEntry { public MonoBehaviour mb; public string name; public double time; }

        // ---------------------------------------------------------------- frame loop

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            s_Frame++;
            s_DeltaTime = FrameTime * Time.timeScale;
            s_Time += s_DeltaTime;
            s_Unscaled += FrameTime;
            Input.BeginFrame();
            ProcessStarts();
            s_FixedAcc += s_DeltaTime;
            double fdt = Time.fixedDeltaTime;
            // This loop runs as many fixed steps as the accumulated scaled time allows, with no
            // cap. Unity limits one frame's catch-up through Time.maximumDeltaTime. Example: with
            // timeScale 3 and fixedDeltaTime 0.02, a frame adds 0.05 s, so two fixed steps run and
            // 0.01 s carries over to the next frame.
            while (fdt > 0 && s_FixedAcc >= fdt - 1e-9)
            {
                s_FixedAcc -= fdt;
                s_FixedTime += fdt;
                s_InFixed = true;
                try
                {
                    SendToLive(0);
                    Raise(OnFixedStep);
                    RunCoroutines(WaitFixed);
                }
                finally { s_InFixed = false; }
            }
            ProcessStarts();
            SendToLive(1);
            RunCoroutines(WaitFrame);
            RunInvokes();
            Raise(OnFrame);
            SendToLive(2);
            RunCoroutines(WaitEnd);
            Raise(OnEndOfFrame);
            // An undelayed Destroy takes effect only here, after the end-of-frame coroutines and
            // OnEndOfFrame, so those can still reach objects destroyed earlier in the frame. Unity
            // applies such destroys after the Update loop and before rendering, which is ahead of
            // WaitForEndOfFrame.
            ProcessDestroys();
            SceneManager.ProcessLoads();
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Live.RemoveAll(c => c.m_Destroyed);
            Input.EndFrame();
        }

        internal static void Raise<T1, T2>(Delegate a, T1 x, T2 y)
        {
            if (a == null) return;
            foreach (Delegate d in a.GetInvocationList())
            {
                try { d.DynamicInvoke(x, y); }
                catch (Exception e) { Report(e); }
            }
        }

        static void Raise(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
            {
                try { d(); }
                catch (Exception e) { Report(e); }
            }
        }

        static void ProcessStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                List<Component> list = s_PendingStart;
                s_PendingStart = new List<Component>();
                foreach (Component c in list)
                {
                    if (c.m_Destroyed || c.m_Started || !c.m_EnableSent) continue;
                    c.m_Started = true;
                    Send(c, "Start", null);
                }
            }
        }

        static readonly Dictionary<Type, MethodInfo[]> s_LoopMethods = new Dictionary<Type, MethodInfo[]>();

        // which: 0 FixedUpdate, 1 Update, 2 LateUpdate
        static void SendToLive(int which)
        {
            foreach (Component c in s_Live.ToArray())
            {
                if (!c.m_Started || !c.m_EnableSent || c.m_Destroyed) continue;
                Type t = c.GetType();
                if (!s_LoopMethods.TryGetValue(t, out MethodInfo[] ms))
                    s_LoopMethods[t] = ms = new[] { FindMethod(t, "FixedUpdate", false), FindMethod(t, "Update", false), FindMethod(t, "LateUpdate", false) };
                MethodInfo m = ms[which];
                if (m == null) continue;
                if (c.m_EngineLoop == null) c.m_EngineLoop = new Action[3];
                Action a = c.m_EngineLoop[which];
                if (a == null && m.ReturnType == typeof(void) && m.GetParameters().Length == 0)
                    c.m_EngineLoop[which] = a = (Action)m.CreateDelegate(typeof(Action), c);
                if (a == null) { Invoke(c, m, null, false); continue; }
                try { a(); }
                catch (Exception e) { Report(e); }
            }
        }

        /// <summary>Sends OnApplicationFocus(focus) and OnApplicationPause(!focus) to all active components.</summary>
        public static void SetFocus(bool focus)
        {
            foreach (Component c in s_Live.ToArray())
                if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) Send(c, "OnApplicationFocus", focus);
            foreach (Component c in s_Live.ToArray())
                if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) Send(c, "OnApplicationPause", !focus);
        }

        /// <summary>Clears all engine state (scenes, objects, time, input) so the game can boot again in the same process.</summary>
        public static void Reset()
        {
            foreach (SceneData s in SceneManager.AllLive())
                foreach (GameObject root in s.roots.ToArray())
                    foreach (GameObject go in Tree(root, false))
                    {
                        foreach (Component c in go.m_Components) c.m_Destroyed = true;
                        go.m_Destroyed = true;
                    }
            SceneManager.ResetAll();
            s_Live.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_Destroying.Clear();
            s_ScriptableObjects.Clear();
            s_Time = s_Unscaled = s_FixedTime = s_FixedAcc = 0;
            s_DeltaTime = FrameTime;
            s_Frame = 0;
            s_AssetDepth = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            QuitRequested = false;
            ExceptionCount = 0;
            Input.ResetAll();
            PlayerPrefs.Unload();
            Resources.Clear();
            Raise(OnReset);
        }

        // ---------------------------------------------------------------- logging and errors

        internal static void Write(string line)
        {
            (Log ?? Console.Out).WriteLine(line);
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            ExceptionCount++;
            Write("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            if (ThrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            var key = (type, name, hasArg);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo other = null;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (hasArg ? 1 : 0)) { found = m; break; }
                    if (n <= 1 && other == null) other = m;
                }
            found = found ?? other;
            s_Methods[key] = found;
            return found;
        }

        /// <summary>Calls a message on one component if it has it. Returns false when it has no such method.</summary>
        internal static bool Send(Component c, string message, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), message, arg != null);
            if (m == null) return false;
            Invoke(c, m, arg, false);
            return true;
        }

        static object Invoke(Component c, MethodInfo m, object arg, bool raw)
        {
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1) args = new[] { ConvertValue(arg, ps[0].ParameterType) };
            object r;
            try { r = m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
            // Here any message method that returns an IEnumerator is run as a coroutine, Awake
            // included. Unity documents that Awake cannot act as a coroutine.
            if (!raw && r is IEnumerator e2 && c is MonoBehaviour mb) StartCoroutine(mb, e2, m.Name);
            return r;
        }

        internal static object CallMethod(Component c, string name, object arg, bool raw)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg != null);
            if (m == null)
            {
                Debug.LogError("Method " + name + " not found on " + c.GetType().Name);
                return null;
            }
            return Invoke(c, m, arg, raw);
        }

        internal static int SendMessage(GameObject go, string message, object arg, bool enabledOnly)
        {
            int n = 0;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour mb)) continue;
                if (enabledOnly && !mb.isActiveAndEnabled) continue;
                if (Send(c, message, arg)) n++;
            }
            return n;
        }

        /// <summary>Sends a message to every enabled MonoBehaviour of that object (not its children); for collision events.</summary>
        public static void SendToComponents(GameObject go, string message, object arg)
        {
            if (go != null) SendMessage(go, message, arg, true);
        }

        // ---------------------------------------------------------------- lifecycle

        internal static GameObject[] Tree(GameObject go, bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            AddTree(go, activeOnly, list);
            return list.ToArray();
        }

        static void AddTree(GameObject go, bool activeOnly, List<GameObject> list)
        {
            if (activeOnly && !go.m_ActiveSelf) return;
            list.Add(go);
            foreach (Transform c in go.m_Transform.m_Children) AddTree(c.m_GameObject, activeOnly, list);
        }

        internal static void RefreshTree(GameObject go)
        {
            SceneData s = go.SceneOf;
            if (s == null || s.building) return;
            foreach (GameObject g in Tree(go, false))
                if (!g.m_Destroyed)
                    foreach (Component c in g.m_Components.ToArray()) Refresh(c);
        }

        /// <summary>Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity.</summary>
        internal static void Refresh(Component c)
        {
            if (c.m_Destroyed || c is Transform) return;
            GameObject go = c.m_GameObject;
            SceneData s = go.SceneOf;
            if (s == null || s.building) return;
            bool active = go.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                s_Live.Add(c);
                Send(c, "Awake", null);
                if (c.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool en = active && c.EnabledForMessages;
            if (en && !c.m_EnableSent)
            {
                c.m_EnableSent = true;
                if (!c.m_Started) s_PendingStart.Add(c);
                Send(c, "OnEnable", null);
            }
            else if (!en && c.m_EnableSent)
            {
                c.m_EnableSent = false;
                Send(c, "OnDisable", null);
            }
            if (!go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb, x => true);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj == null) return;
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, t <= 0 ? -1 : s_Time + t));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 20; guard++)
            {
                bool any = false;
                foreach (var p in s_PendingDestroy.ToArray())
                {
                    if (p.Value > s_Time + 1e-6) continue;
                    s_PendingDestroy.Remove(p);
                    any = true;
                    DestroyNow(p.Key);
                }
                if (!any) break;
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || s_Destroying.Contains(obj)) return;
            s_Destroying.Add(obj);
            try
            {
                if (obj is GameObject go) DestroyGameObject(go);
                else if (obj is Transform) Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
                else if (obj is Component c)
                {
                    DestroyComponent(c, true);
                    c.m_GameObject.m_Components.Remove(c);
                }
                else
                {
                    if (obj is ScriptableObject so)
                    {
                        SendTo(so, "OnDisable");
                        SendTo(so, "OnDestroy");
                        s_ScriptableObjects.Remove(so);
                    }
                    obj.m_Destroyed = true;
                }
            }
            finally { s_Destroying.Remove(obj); }
        }

        static void DestroyGameObject(GameObject go)
        {
            GameObject[] tree = Tree(go, false);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_EnableSent && !c.m_Destroyed)
                    {
                        c.m_EnableSent = false;
                        Send(c, "OnDisable", null);
                    }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray()) DestroyComponent(c, false);
                g.m_Destroyed = true;
            }
            Transform t = go.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else if (go.m_Scene != null) go.m_Scene.roots.Remove(go);
        }

        static void DestroyComponent(Component c, bool disable)
        {
            if (c.m_Destroyed) return;
            if (disable && c.m_EnableSent)
            {
                c.m_EnableSent = false;
                Send(c, "OnDisable", null);
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
            }
            if (c.m_Awoken) Send(c, "OnDestroy", null);
            c.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName = null)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy || mb.m_GameObject.SceneOf == null)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = mb, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            if (co.m_Done) return;
            if (co.m_Owner.m_Destroyed) { co.m_Done = true; return; }
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (co.m_Done) return;
            if (!more)
            {
                co.m_Done = true;
                foreach (Coroutine w in s_Coroutines.ToArray())
                    if (!w.m_Done && w.m_Kind == WaitChild && w.m_WaitOn == co) Advance(w);
                return;
            }
            object y = co.m_Routine.Current;
            co.m_YieldFrame = s_Frame;
            co.m_WaitOn = null;
            co.m_Kind = WaitFrame;
            if (y is WaitForSeconds ws) { co.m_Kind = WaitTime; co.m_Until = s_Time + ws.m_Seconds; }
            else if (y is WaitForFixedUpdate) co.m_Kind = WaitFixed;
            else if (y is WaitForEndOfFrame) co.m_Kind = WaitEnd;
            else if (y is AsyncOperation op) { co.m_Kind = WaitOp; co.m_WaitOn = op; }
            else if (y is Coroutine c)
            {
                if (!c.m_Done) { co.m_Kind = WaitChild; co.m_WaitOn = c; }
            }
            else if (y is IEnumerator e)
            {
                Coroutine child = StartCoroutine(co.m_Owner, e);
                if (child != null && !child.m_Done) { co.m_Kind = WaitChild; co.m_WaitOn = child; }
            }
        }

        static void RunCoroutines(int phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
                bool later = s_Frame > co.m_YieldFrame;
                switch (co.m_Kind)
                {
                    case WaitFixed: if (phase == WaitFixed) Advance(co); break;
                    case WaitEnd: if (phase == WaitEnd) Advance(co); break;
                    case WaitFrame: if (phase == WaitFrame && later) Advance(co); break;
                    case WaitTime: if (phase == WaitFrame && later && s_Time >= co.m_Until - 1e-6) Advance(co); break;
                    case WaitOp: if (phase == WaitFrame && later && ((AsyncOperation)co.m_WaitOn).isDone) Advance(co); break;
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == (object)mb && !co.m_Done && match(co)) co.m_Done = true;
        }

        // ---------------------------------------------------------------- Invoke

        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
        {
            s_Invokes.Add(new InvokeEntry { mb = mb, name = name, time = s_Time + Math.Max(0f, time) });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            s_Invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            return s_Invokes.Exists(i => i.mb == (object)mb && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i)) continue;
                if (i.mb.m_Destroyed) { s_Invokes.Remove(i); continue; }
                if (s_Time < i.time - 1e-6) continue;
                s_Invokes.Remove(i);
                CallMethod(i.mb, i.name, null, false);
            }
        }

        // ---------------------------------------------------------------- assets, scenes, find

        sealed class AssetScopeHandle : IDisposable
        {
            bool m_Done;
            public void Dispose() { if (!m_Done) { m_Done = true; s_AssetDepth--; } }
        }

        /// <summary>Objects created inside the scope (until Dispose) are assets: in no scene, no messages, cloned by Instantiate.</summary>
        public static IDisposable AssetScope()
        {
            s_AssetDepth++;
            return new AssetScopeHandle();
        }

        internal static SceneData SceneForNewObject()
        {
            return s_AssetDepth > 0 ? null : SceneManager.SceneForNew();
        }

        internal static IEnumerable<Object> FindAll(Type type, bool first)
        {
            List<Object> found = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
                foreach (ScriptableObject so in s_ScriptableObjects)
                    if (!so.m_Destroyed && type.IsInstanceOfType(so)) { found.Add(so); if (first) return found; }
            foreach (SceneData s in SceneManager.AllLive())
                foreach (GameObject root in s.roots.ToArray())
                    foreach (GameObject go in Tree(root, true))
                    {
                        if (go.m_Destroyed) continue;
                        if (type.IsInstanceOfType(go)) found.Add(go);
                        else
                            foreach (Component c in go.m_Components)
                                if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
                        if (first && found.Count > 0) return found;
                    }
            return found;
        }

        // ---------------------------------------------------------------- reflection helpers for the host

        static FieldInfo FindField(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, All);
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>Sets a public or private field (searching base classes), converting numbers, enums, arrays and lists.</summary>
        public static void Set(object target, string field, object value)
        {
            if (target == null) throw new ArgumentNullException(nameof(target), "Engine.Set(" + field + "): target is null");
            FieldInfo f = FindField(target.GetType(), field);
            if (f != null) { f.SetValue(target, ConvertValue(value, f.FieldType)); return; }
            PropertyInfo p = target.GetType().GetProperty(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null && p.CanWrite) { p.SetValue(target, ConvertValue(value, p.PropertyType)); return; }
            throw new MissingFieldException("Engine.Set: " + target.GetType().FullName + " has no field '" + field + "'");
        }

        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum)
                return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            if (value is IEnumerable items && !(value is string))
            {
                Type el = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericArguments().Length == 1 ? type.GetGenericArguments()[0] : null;
                if (el != null)
                {
                    List<object> vals = new List<object>();
                    foreach (object o in items) vals.Add(ConvertValue(o, el));
                    if (type.IsArray)
                    {
                        Array a = Array.CreateInstance(el, vals.Count);
                        for (int i = 0; i < vals.Count; i++) a.SetValue(vals[i], i);
                        return a;
                    }
                    IList l = (IList)Activator.CreateInstance(type);
                    foreach (object o in vals) l.Add(o);
                    return l;
                }
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }

        // ---------------------------------------------------------------- Instantiate

        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Deep = new Dictionary<Type, bool>();

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (!f.IsNotSerialized && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool NeedsDeep(Type valueType)
        {
            if (s_Deep.TryGetValue(valueType, out bool deep)) return deep;
            s_Deep[valueType] = false;
            foreach (FieldInfo f in Fields(valueType))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft == typeof(decimal)) continue;
                if (!ft.IsValueType || NeedsDeep(ft)) { deep = true; break; }
            }
            return s_Deep[valueType] = deep;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type) return v;
            if (v is Object o) return map.TryGetValue(o, out object mo) ? mo : o;
            if (v is Delegate) return Skip;
            if (t.IsValueType)
            {
                if (NeedsDeep(t)) CopyFields(v, v, map);
                return v;
            }
            // Through map, a plain object reached twice from the cloned tree is copied once, and
            // the copy is shared. Unity's serializer writes plain serializable classes inline per
            // field, so its clone gets a separate copy for each field.
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                // A multi-dimensional array is not copied: the clone's field points at the
                // original's array. Unity does not serialize such arrays, so in its clone the
                // field keeps its initializer value.
                if (a.Rank != 1) return v;
                Array c = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = c;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map);
                    c.SetValue(e == Skip ? null : e, i);
                }
                return c;
            }
            // Dictionaries with a parameterless constructor are copied entry by entry. Unity does
            // not serialize Dictionary fields, so its clones do not get their contents.
            if ((v is IList || v is IDictionary) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object c = Activator.CreateInstance(t);
                map[v] = c;
                if (v is IList list)
                    foreach (object e in list) { object x = CopyValue(e, map); if (x != Skip) ((IList)c).Add(x); }
                else
                    foreach (DictionaryEntry e in (IDictionary)v)
                    {
                        object k = CopyValue(e.Key, map), x = CopyValue(e.Value, map);
                        if (k != Skip && x != Skip) ((IDictionary)c)[k] = x;
                    }
                return c;
            }
            if (t.IsSerializable)
            {
                object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = c;
                CopyFields(v, c, map);
                return c;
            }
            return Skip;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            Transform st = src.m_Transform;
            Transform tt = (Transform)Activator.CreateInstance(st.GetType(), true);
            GameObject go = new GameObject(src.m_Name, tt);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Layer = src.m_Layer;
            go.m_Tag = src.m_Tag;
            map[src] = go;
            map[st] = tt;
            foreach (Component c in src.m_Components)
            {
                if (c == st || c.m_Destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = go;
                go.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cg = CloneTree(child.m_GameObject, map);
                cg.m_Transform.m_Parent = tt;
                tt.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3, Quaternion)? posRot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.m_Name = original.m_Name + "(Clone)";
                if (copy is ScriptableObject so) ScriptableObject.Created(so);
                return copy;
            }
            GameObject root = CloneTree(srcRoot, map);
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
                if (p.Key is Component c) CopyFields(c, p.Value, map);
            root.m_Name = srcRoot.m_Name + "(Clone)";
            Transform st = srcRoot.m_Transform, rt = root.m_Transform;
            if (parent == null)
            {
                if (st.m_Parent != null)
                {
                    rt.m_LocalPosition = st.position;
                    rt.m_LocalRotation = st.rotation;
                    rt.m_LocalScale = st.lossyScale;
                }
                root.m_Scene = SceneForNewObject();
                if (root.m_Scene != null) root.m_Scene.roots.Add(root);
            }
            else
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (worldSpace && posRot == null)
                {
                    rt.position = st.position;
                    rt.rotation = st.rotation;
                }
            }
            if (posRot != null)
            {
                rt.position = posRot.Value.Item1;
                rt.rotation = posRot.Value.Item2;
            }
            RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        internal static void SendTo(object target, string message)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, All, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(target, null); }
                catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
                return;
            }
        }
    }
}
