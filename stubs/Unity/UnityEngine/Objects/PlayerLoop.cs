// Stand-in for Unity (UnityEngine): the player loop (lifecycle messages, coroutines, Invoke, deferred Destroy),
// YieldInstructions, Coroutine, AsyncOperation and the stepping call UnityEngine.Player. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Player
    {
        // One frame: time and input advance, then Start, Update, Invokes and coroutines, LateUpdate, end of frame, Destroy.
        public static void Step(float seconds) => PlayerLoop.Step(seconds);
        public static void SendApplicationFocus(bool focus) { PlayerLoop.Broadcast(m => m.Focus, focus); }
        public static void SendApplicationPause(bool pause) => PlayerLoop.Broadcast(m => m.Pause, pause);
        // Destroys every object and clears loop state, asset caches, time and input (for tests).
        public static void Reset() => PlayerLoop.Reset();
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Method;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal PlayerLoop.Wait m_Wait;
        internal int m_Frame;
        internal float m_Until;
        internal AsyncOperation m_Op;
        internal bool m_Done, m_Finished;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        internal int m_DoneFrame;
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress stays 0 until Complete sets it to 1, with no values in between. This class also
        /// lacks allowSceneActivation and priority, which Unity's AsyncOperation has.
        /// </summary>
        public float progress { get; private set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else m_Completed += value; }
            remove => m_Completed -= value;
        }
        internal void Complete()
        {
            if (isDone) return;
            isDone = true; progress = 1f; m_DoneFrame = Time.frameCount;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static class PlayerLoop
    {
        internal enum Wait { None, Frame, Time, EndOfFrame, Child, Async }

        /// <summary>
        /// Only these nine messages are looked up, and Step sends none of FixedUpdate, OnGUI or
        /// Unity's other messages.
        /// </summary>
        internal sealed class Messages { internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, Focus, Pause; }

        sealed class InvokeEntry { internal MonoBehaviour owner; internal string name; internal MethodInfo method; internal float due, rate; internal bool dead; }

        internal static readonly List<Transform> Roots = new List<Transform>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- hierarchy ----
        internal static void Attach(Transform t, Transform parent, int index)
        {
            t.m_Parent = parent;
            List<Transform> s = t.Siblings;
            if (s == null) return;
            if (index < 0 || index > s.Count) s.Add(t); else s.Insert(index, t);
        }
        internal static void Detach(Transform t)
        {
            List<Transform> s = t.Siblings;
            if (s != null) { int i = s.FindIndex(x => ReferenceEquals(x, t)); if (i >= 0) s.RemoveAt(i); }
            t.m_Parent = null;
        }

        internal static IEnumerable<GameObject> AllActive()
        {
            foreach (Transform r in Roots.ToArray()) foreach (GameObject g in Active(r)) yield return g;
        }
        static IEnumerable<GameObject> Active(Transform t)
        {
            if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Destroyed) yield break;
            yield return t.m_GameObject;
            foreach (Transform c in t.m_Children.ToArray()) foreach (GameObject g in Active(c)) yield return g;
        }
        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(Behaviour).IsAssignableFrom(type))
            {
                foreach (Behaviour mb in s_Behaviours.ToArray())
                    if (!mb.m_Destroyed && type.IsInstanceOfType(mb) && mb.m_GameObject.IsLive) yield return mb;
                yield break;
            }
            foreach (GameObject go in AllActive())
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- components and messages ----
        internal static Component CreateComponent(Type type, GameObject go)
        {
            Component c;
            Component.s_NextOwner = go;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); return null; }
            finally { Component.s_NextOwner = null; }
            c.m_GameObject = go;
            if (c is Behaviour b && !go.m_IsAsset) s_Behaviours.Add(b);
            return c;
        }

        static Messages Msg(Behaviour mb)
        {
            if (mb.m_Messages != null) return mb.m_Messages;
            Type t = mb.GetType();
            if (!s_Messages.TryGetValue(t, out Messages m))
                s_Messages[t] = m = new Messages
                {
                    Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"), Update = Find(t, "Update"),
                    LateUpdate = Find(t, "LateUpdate"), OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy"),
                    Focus = Find(t, "OnApplicationFocus", typeof(bool)), Pause = Find(t, "OnApplicationPause", typeof(bool)),
                };
            return mb.m_Messages = m;
        }
        // The most derived method of that name and signature, private ones included, as Unity finds its messages.
        internal static MethodInfo Find(Type t, string name, params Type[] args)
        {
            for (; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Declared, null, args, null);
                if (m != null) return m;
            }
            return null;
        }
        // A method for SendMessage/StartCoroutine(string): no parameter, or one that takes value.
        internal static MethodInfo FindMethod(Type t, string name, object value)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                }
            return null;
        }
        internal static object Call(Behaviour mb, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // ---- activation ----
        internal static void AwakeEnable(Behaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, Msg(mb).Awake); }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.IsLive)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, Msg(mb).OnEnable);
            }
        }
        internal static void DisableCall(Behaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, Msg(mb).OnDisable);
        }
        // go has just become active in the scene: Awake (once) and OnEnable, down the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.IsLive) return;
                if (c is Behaviour b && !b.m_Destroyed) AwakeEnable(b);
            }
            foreach (Transform ch in go.transform.m_Children.ToArray())
            {
                if (!go.IsLive) return;
                if (ch.m_GameObject.m_ActiveSelf) Activate(ch.m_GameObject);
            }
        }
        // go has just stopped being active: OnDisable, and its coroutines stop (Unity's rule).
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour b) { DisableCall(b); if (b is MonoBehaviour mb) StopCoroutines(mb, _ => true); }
            foreach (Transform ch in go.transform.m_Children.ToArray())
                if (ch.m_GameObject.m_ActiveSelf) Deactivate(ch.m_GameObject);
        }
        internal static void Broadcast(Func<Messages, MethodInfo> pick, bool arg)
        {
            foreach (Behaviour mb in s_Behaviours.ToArray())
                if (mb.isActiveAndEnabled && pick(Msg(mb)) is MethodInfo m) Call(mb, m, new object[] { arg });
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float t) => s_Destroys.Add((o, Time.time + Math.Max(0f, t)));
        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            switch (o)
            {
                case GameObject go:
                    if (go.IsLive) Deactivate(go);
                    CallOnDestroy(go);
                    Detach(go.transform);
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is Behaviour mb)
                    {
                        if (mb.m_GameObject.IsLive) { DisableCall(mb); if (mb is MonoBehaviour m) StopCoroutines(m, _ => true); }
                        if (mb.m_Awoken && !mb.m_DestroyCalled) { mb.m_DestroyCalled = true; Call(mb, Msg(mb).OnDestroy); }
                    }
                    c.m_GameObject.m_Components.RemoveAll(x => ReferenceEquals(x, c));
                    c.m_Destroyed = true;
                    break;
                default:
                    o.m_Destroyed = true;
                    break;
            }
        }
        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour mb && mb.m_Awoken && !mb.m_DestroyCalled) { mb.m_DestroyCalled = true; Call(mb, Msg(mb).OnDestroy); }
            foreach (Transform ch in go.transform.m_Children.ToArray()) CallOnDestroy(ch.m_GameObject);
        }
        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform ch in go.transform.m_Children) MarkDestroyed(ch.m_GameObject);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !owner.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
            co.m_Stack.Add(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines)
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && match(co)) co.m_Done = true;
        }
        // Runs the coroutine to its next yield and records what it waits for; nested IEnumerators run on a stack.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.IsLive) { co.m_Done = true; return; }
                if (co.m_Stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.m_Stack[co.m_Stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!more) { co.m_Stack.RemoveAt(co.m_Stack.Count - 1); continue; }
                object y = top.Current;
                co.m_Frame = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w: co.m_Wait = Wait.Time; co.m_Until = Time.time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: co.m_Wait = Wait.EndOfFrame; return;
                    case Coroutine c when !c.m_Finished: co.m_Wait = Wait.Child; c.m_Waiters.Add(co); return;
                    case Coroutine _: continue;
                    case AsyncOperation op: co.m_Wait = Wait.Async; co.m_Op = op; return;
                    case IEnumerator e: co.m_Stack.Add(e); continue;
                    // Any other yielded value resumes on the next Step. A WaitForFixedUpdate also
                    // falls here, while Unity resumes it after the next physics step.
                    default: co.m_Wait = Wait.Frame; return;
                }
            }
        }
        static void Finish(Coroutine co)
        {
            co.m_Done = co.m_Finished = true;
            foreach (Coroutine w in co.m_Waiters.ToArray())
                if (!w.m_Done && w.m_Wait == Wait.Child) { w.m_Wait = Wait.None; Advance(w); }
            co.m_Waiters.Clear();
        }
        static void RunCoroutines(bool endOfFrame)
        {
            int n = s_Coroutines.Count, frame = Time.frameCount;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = s_Coroutines[i];
                if (co.m_Done) continue;
                bool due = endOfFrame ? co.m_Wait == Wait.EndOfFrame : co.m_Wait switch
                {
                    Wait.Frame => frame > co.m_Frame,
                    Wait.Time => frame > co.m_Frame && Time.time >= co.m_Until,
                    Wait.Async => frame > co.m_Frame && co.m_Op.isDone && frame > co.m_Op.m_DoneFrame,
                    _ => false,
                };
                if (due) { co.m_Wait = Wait.None; co.m_Op = null; Advance(co); }
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            MethodInfo m = Find(mb.GetType(), name ?? "");
            if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            s_Invokes.Add(new InvokeEntry { owner = mb, name = name, method = m, due = Time.time + time, rate = rate });
        }
        internal static bool IsInvoking(MonoBehaviour mb, string name) =>
            s_Invokes.Exists(e => !e.dead && ReferenceEquals(e.owner, mb) && (name == null || e.name == name));
        static void RunInvokes()
        {
            int n = s_Invokes.Count;
            for (int i = 0; i < n; i++)
            {
                InvokeEntry e = s_Invokes[i];
                if (e.dead) continue;
                if (e.owner.m_Destroyed) { e.dead = true; continue; }
                if (Time.time < e.due) continue;
                if (e.rate < 0) e.dead = true; else e.due += e.rate;
                Call(e.owner, e.method);
            }
        }

        // ---- the frame ----
        static bool Ready(Behaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.IsLive;

        // As Unity's UnitySynchronizationContext: an await on the main thread resumes there, in a later frame's Update.
        sealed class MainThreadContext : System.Threading.SynchronizationContext
        {
            internal readonly Queue<(System.Threading.SendOrPostCallback, object)> Posted = new Queue<(System.Threading.SendOrPostCallback, object)>();
            /// <summary>
            /// Only Post is overridden. The base Send runs the callback at once on the calling
            /// thread, even a worker thread. Unity's context queues a Send from another thread and
            /// blocks until the main thread has run it.
            /// </summary>
            public override void Post(System.Threading.SendOrPostCallback d, object state) { lock (Posted) Posted.Enqueue((d, state)); }
            internal void Run()
            {
                for (int n = Posted.Count; n > 0; n--)
                {
                    (System.Threading.SendOrPostCallback d, object state) item;
                    lock (Posted) { if (Posted.Count == 0) return; item = Posted.Dequeue(); }
                    try { item.Item1(item.Item2); } catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
        static readonly MainThreadContext s_Context = new MainThreadContext();

        internal static void Step(float seconds)
        {
            if (System.Threading.SynchronizationContext.Current != s_Context) System.Threading.SynchronizationContext.SetSynchronizationContext(s_Context);
            Time.Advance(seconds);
            Input.NextFrame();
            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                Behaviour mb = s_Behaviours[i];
                if (mb.m_Started || !mb.m_Awoken || !Ready(mb)) continue;
                mb.m_Started = true;
                if (Call(mb, Msg(mb).Start) is IEnumerator routine && mb is MonoBehaviour m) StartCoroutine(m, routine, "Start");
            }
            int n = s_Behaviours.Count;
            for (int i = 0; i < n; i++) { Behaviour mb = s_Behaviours[i]; if (mb.m_Started && Msg(mb).Update is MethodInfo m && Ready(mb)) Call(mb, m); }
            s_Context.Run();
            RunInvokes();
            RunCoroutines(false);
            n = s_Behaviours.Count;
            for (int i = 0; i < n; i++) { Behaviour mb = s_Behaviours[i]; if (mb.m_Started && Msg(mb).LateUpdate is MethodInfo m && Ready(mb)) Call(mb, m); }
            RunCoroutines(true);
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                (Object o, float due) = s_Destroys[i];
                if (due > Time.time) continue;
                s_Destroys.RemoveAt(i--);
                DestroyNow(o);
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(e => e.dead);
        }

        internal static void Reset()
        {
            foreach (Transform r in Roots.ToArray()) DestroyNow(r.m_GameObject);
            Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear();
            lock (s_Context.Posted) s_Context.Posted.Clear();
            AssetStore.Clear();
            Time.ResetClock();
            Input.ResetState();
            Player.QuitRequested = false;
        }
    }
}
