// Stand-in for the Unity engine: the player loop (frames, lifecycle messages, coroutines, Invoke, deferred Destroy) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that a start program drives in place of the Unity player. Not part of Unity's own surface.
    /// Frame() runs one frame: time advances, FixedUpdate and WaitForFixedUpdate, pending Start calls, Update, due Invokes,
    /// coroutines, LateUpdate, WaitForEndOfFrame, then the Destroy calls that are due. Reset() destroys everything.
    /// </summary>
    public static class Engine
    {
        /// <summary>Length of a frame, in seconds, for Frame() and Run() without an explicit delta.</summary>
        public static float DefaultDeltaTime = 1f / 30f;

        /// <summary>Exceptions thrown by game callbacks (Update, coroutines, ...). Unity logs them and goes on; so does this.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Called for every exception thrown by a game callback.</summary>
        public static event Action<Exception> ExceptionThrown;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static bool s_ObjectsDirty;
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static bool s_BehavioursDirty;
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static int s_WaitSeq;
        static readonly Queue<Action> s_MainThreadQueue = new Queue<Action>();

        class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
            public float Repeat;
        }

        // ================= public API

        public static void Frame() { Frame(DefaultDeltaTime); }

        public static void Frame(float deltaTime)
        {
            if (deltaTime < 0f) deltaTime = 0f;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            RunQueued();

            // fixed step
            ResumeCoroutines(w => w is WaitForFixedUpdate);
            // FixedUpdate and the WaitForFixedUpdate resume run exactly once per frame in this
            // stub, whatever Time.fixedDeltaTime is. Unity runs the fixed step zero or more times
            // per frame so that fixed time keeps pace with game time.
            CallOnStarted("FixedUpdate");

            // Start before the first Update
            for (int pass = 0; pass < 10 && RunStarts(); pass++) { }

            CallOnStarted("Update");
            RunInvokes();
            ResumeCoroutines(null);
            CallOnStarted("LateUpdate");
            ResumeCoroutines(w => w is WaitForEndOfFrame);
            RunDestroys(false);
            Input.EndFrame();
        }

        /// <summary>Runs frames of DefaultDeltaTime for <paramref name="seconds"/> of game time (no sleeping).</summary>
        public static void Run(float seconds) { Run(seconds, DefaultDeltaTime); }

        public static void Run(float seconds, float deltaTime)
        {
            if (deltaTime <= 0f) deltaTime = DefaultDeltaTime;
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>Runs frames until <paramref name="condition"/> holds or <paramref name="maxSeconds"/> of game time passed;
        /// with <paramref name="realtime"/> each frame also waits its length in wall-clock time (for network replies).</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, bool realtime = false)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Frame(DefaultDeltaTime);
                if (realtime) System.Threading.Thread.Sleep((int)(DefaultDeltaTime * 1000f));
            }
            return true;
        }

        /// <summary>Runs frames paced to wall-clock time for <paramref name="seconds"/>.</summary>
        public static void RunRealtime(float seconds)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            double next = 0;
            while (sw.Elapsed.TotalSeconds < seconds)
            {
                Frame(DefaultDeltaTime);
                next += DefaultDeltaTime;
                double wait = next - sw.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep((int)(wait * 1000));
            }
        }

        /// <summary>Queues an action (from any thread) to run on the frame loop at the start of the next frame.</summary>
        public static void RunOnMainThread(Action action)
        {
            lock (s_MainThreadQueue) s_MainThreadQueue.Enqueue(action);
        }

        /// <summary>Destroys every object (with OnDisable/OnDestroy), drops coroutines, invokes and pending destroys,
        /// and sets Time, Input, the loaded-resource cache and the store's test payments back to their start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (Object.IsAlive(go) && go.transform.parent == null)
                {
                    try { DestroyGameObject(go); }
                    catch (Exception e) { Report(e); }
                }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            lock (s_MainThreadQueue) s_MainThreadQueue.Clear();
            Exceptions.Clear();
            Time.ResetClock();
            Input.ResetState();
            Resources.ClearCache();
            Application.ResetState();
            UnityEngine.Purchasing.StandardPurchasingModule.TestReset();
        }

        /// <summary>All live GameObjects in the scene (not assets/prefabs), in creation order.</summary>
        public static List<GameObject> SceneObjects()
        {
            Compact();
            List<GameObject> r = new List<GameObject>(s_Objects.Count);
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && !go.IsAssetHierarchy) r.Add(go);
            return r;
        }

        // ================= registry and lifecycle

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        static void Compact()
        {
            if (s_ObjectsDirty) { s_Objects.RemoveAll(g => g.m_Destroyed); s_ObjectsDirty = false; }
            if (s_BehavioursDirty) { s_Behaviours.RemoveAll(b => b.m_Destroyed); s_BehavioursDirty = false; }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            s_Behaviours.Add(mb);
            GameObject go = c.m_GameObject;
            if (!go.activeInHierarchy) return;
            Awake(mb);
            if (mb.m_Enabled && !mb.m_Destroyed && go.activeInHierarchy) Enable(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            CallLifecycle(mb, "Awake");
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = true;
            CallLifecycle(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            CallLifecycle(mb, "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject root, bool now)
        {
            List<GameObject> list = new List<GameObject>();
            CollectActiveChange(root, list, true);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (go.activeInHierarchy != now) break;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    if (now)
                    {
                        Awake(mb);
                        if (mb.m_Enabled && !mb.m_Destroyed && go.activeInHierarchy) Enable(mb);
                    }
                    else
                    {
                        Disable(mb);
                        StopAllCoroutines(mb);
                    }
                }
            }
        }

        static void CollectActiveChange(GameObject go, List<GameObject> list, bool isRoot)
        {
            if (!isRoot && !go.activeSelf) return;
            list.Add(go);
            foreach (Transform t in go.m_Transform.m_Children) CollectActiveChange(t.m_GameObject, list, false);
        }

        internal static void BehaviourEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) { Awake(mb); Enable(mb); }
            else Disable(mb);
        }

        static bool RunStarts()
        {
            bool any = false;
            Compact();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                any = true;
                CallLifecycle(mb, "Start");
            }
            return any;
        }

        static void CallOnStarted(string method)
        {
            Compact();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                if (FindMethod(mb.GetType(), method, 0) == null) continue;
                CallLifecycle(mb, method);
            }
        }

        static void CallLifecycle(MonoBehaviour mb, string method)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, 0);
            if (m == null) return;
            object r = Invoke(mb, m, null);
            IEnumerator e = r as IEnumerator;
            if (e != null && !mb.m_Destroyed) StartCoroutine(mb, e);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
            Action<Exception> h = ExceptionThrown;
            if (h != null) h(e);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_MethodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived method of that name (any visibility) taking paramCount parameters (-1: 0 or 1).
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            lock (s_MethodCache)
                if (s_MethodCache.TryGetValue(key, out found)) return found;
            found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (paramCount >= 0 ? n == paramCount : n <= 1) { found = m; if (n == 0 || paramCount >= 0) break; }
                }
                if (t == typeof(MonoBehaviour)) break;
            }
            lock (s_MethodCache) s_MethodCache[key] = found;
            return found;
        }

        internal static object CallByName(MonoBehaviour mb, string methodName, object arg, bool wantResult)
        {
            MethodInfo m = arg != null ? FindMethod(mb.GetType(), methodName, 1) : null;
            if (m == null) m = FindMethod(mb.GetType(), methodName, 0) ?? FindMethod(mb.GetType(), methodName, 1);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
            return Invoke(mb, m, args);
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = value != null ? FindMethod(mb.GetType(), methodName, 1) : null;
                if (m == null) m = FindMethod(mb.GetType(), methodName, 0) ?? FindMethod(mb.GetType(), methodName, 1);
                if (m == null) continue;
                any = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                object r = Invoke(mb, m, args);
                if (r is IEnumerator && !mb.m_Destroyed) StartCoroutine(mb, (IEnumerator)r);
            }
            return any;
        }

        // ================= destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0f && !(obj is GameObject) && !(obj is Component)) { obj.DestroyNow(); return; }
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void RunDestroys(bool all)
        {
            if (s_Destroys.Count == 0) return;
            float now = Time.time;
            List<Object> due = new List<Object>();
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                if (all || s_Destroys[i].Value <= now + 1e-5f)
                {
                    due.Add(s_Destroys[i].Key);
                    s_Destroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object o in due)
            {
                if (!Object.IsAlive(o)) continue;
                try { o.DestroyNow(); }
                catch (Exception e) { Report(e); }
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            // OnDisable for the active part, then OnDestroy for everything that woke up, children before their parent
            if (go.activeInHierarchy) HierarchyActiveChangedForDestroy(go);
            List<GameObject> all = new List<GameObject>();
            CollectAll(go, all);
            for (int i = all.Count - 1; i >= 0; i--)
            {
                GameObject g = all[i];
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed)
                    {
                        StopAllCoroutines(mb);
                        CancelInvoke(mb, null);
                        if (mb.m_Awoken) CallLifecycle(mb, "OnDestroy");
                    }
                }
            }
            go.m_Transform.DetachFromParent();
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.MarkDestroyed();
            }
            s_ObjectsDirty = true;
            s_BehavioursDirty = true;
        }

        static void HierarchyActiveChangedForDestroy(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            CollectActiveChange(go, list, true);
            foreach (GameObject g in list)
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed) Disable(mb);
                }
        }

        static void CollectAll(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) CollectAll(t.m_GameObject, list);
        }

        internal static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_GameObject.activeInHierarchy) Disable(mb);
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.m_Awoken) CallLifecycle(mb, "OnDestroy");
                s_BehavioursDirty = true;
            }
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);   // one made with new sits on none
            c.m_Destroyed = true;
        }

        // ================= coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.m_Running) return;
            co.m_Running = true;
            try
            {
                while (!co.m_Done)
                {
                    MonoBehaviour owner = co.m_Owner;
                    if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy) { Finish(co); break; }
                    IEnumerator top = co.m_Stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e) { Report(e); Finish(co); break; }
                    if (co.m_Done) break;
                    if (!moved)
                    {
                        co.m_Stack.Pop();
                        if (co.m_Stack.Count == 0) { Finish(co); break; }
                        continue;
                    }
                    object cur = top.Current;
                    IEnumerator nested = cur as IEnumerator;
                    if (nested != null) { co.m_Stack.Push(nested); continue; }
                    co.m_Wait = cur;
                    co.m_WaitFrame = Time.frameCount;
                    co.m_WaitSeq = s_WaitSeq;
                    WaitForSeconds ws = cur as WaitForSeconds;
                    if (ws != null) co.m_WaitUntil = Time.time + ws.m_Seconds;
                    break;
                }
            }
            finally { co.m_Running = false; }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
        }

        // filter null: the resume point after Update (null, WaitForSeconds, Coroutine, AsyncOperation, anything else)
        static void ResumeCoroutines(Func<object, bool> filter)
        {
            int seq = ++s_WaitSeq;
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_WaitSeq >= seq) continue;
                object w = co.m_Wait;
                bool ready;
                if (filter != null) ready = filter(w);
                else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) ready = false;
                else if (co.m_WaitFrame >= Time.frameCount) ready = false;
                else if (w is WaitForSeconds) ready = Time.time + 1e-5f >= co.m_WaitUntil;
                else if (w is Coroutine) ready = ((Coroutine)w).m_Done;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else ready = true;
                if (ready) Step(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == owner && !co.m_Done && ReferenceEquals(co.m_Routine, routine)) Finish(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && !routine.m_Done) Finish(routine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == owner && !co.m_Done && co.m_MethodName == methodName) Finish(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && !co.m_Done) Finish(co);
        }

        // ================= Invoke

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Target = mb, Method = method, Due = Time.time + Math.Max(0f, time), Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(e => ReferenceEquals(e.Target, mb) && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_Invokes.Exists(e => ReferenceEquals(e.Target, mb) && (method == null || e.Method == method));
        }

        static void RunInvokes()
        {
            float now = Time.time + 1e-5f;
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Due > now || !s_Invokes.Contains(e)) continue;
                if (e.Target.m_Destroyed) { s_Invokes.Remove(e); continue; }
                if (e.Repeat > 0f) e.Due += e.Repeat;
                else s_Invokes.Remove(e);
                if (FindMethod(e.Target.GetType(), e.Method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
                else
                    CallByName(e.Target, e.Method, null, false);
            }
        }

        static void RunQueued()
        {
            while (true)
            {
                Action a;
                lock (s_MainThreadQueue)
                {
                    if (s_MainThreadQueue.Count == 0) return;
                    a = s_MainThreadQueue.Dequeue();
                }
                try { a(); }
                catch (Exception e) { Report(e); }
            }
        }
    }

    public static class Time
    {
        static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_TimeScale = 1f;
        static int s_FrameCount;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// This stub returns the plain deltaTime of the last frame. Unity returns a smoothed
        /// average over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This stub returns the same value as Time.time. In Unity, fixedTime advances only in
        /// whole fixed steps.
        /// </summary>
        public static float fixedTime { get { return s_Time; } }
        /// <summary>
        /// This stub returns Time.time, and no scene load resets it. In Unity, this value restarts
        /// from zero when a level loads.
        /// </summary>
        public static float timeSinceLevelLoad { get { return s_Time; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        /// <summary>Game-loop clock: unscaled seconds of all frames run so far (frames are simulated, not timed).</summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }

        public static int frameCount { get { return s_FrameCount; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        /// <summary>
        /// The value is stored and nothing here reads it. In Unity, a non-zero captureFramerate
        /// makes each frame advance game time by exactly 1/captureFramerate seconds.
        /// </summary>
        public static int captureFramerate { get; set; }

        internal static void Advance(float dt)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            s_DeltaTime = Math.Min(dt, maximumDeltaTime) * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void ResetClock()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
        }
    }
}
