// Stand-in for the Unity player loop (not Unity API): the host steps frames; this sends the Unity messages,
// runs coroutines and Invokes, advances Time and destroys what was destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameLoop
    {
        internal class PendingInvoke { public string method; public float due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static float fixedAccumulator;

        public static event Action FrameStarted;
        public static event Action<float> FixedStepped;
        public static event Action Updated;

        internal static IEnumerable<GameObject> AllObjects { get { objects.RemoveAll(o => o.destroyed); return objects.ToArray(); } }

        internal static void Register(GameObject go) { objects.Add(go); }

        public static void Run(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Step(dt); }
        public static void RunSeconds(float seconds, float dt = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds - dt * 0.5f;
            while (Time.unscaledTime < end) Step(dt);
        }

        public static void Step(float dt = 1f / 60f)
        {
            Time._frameCount++;
            Time._unscaledDeltaTime = dt;
            Time._unscaledTime += dt;
            Time._realtime += dt;
            Time._deltaTime = Mathf.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time._time += Time._deltaTime;
            FrameStarted?.Invoke();
            RunStarts();

            fixedAccumulator += Time._deltaTime;
            while (Time.timeScale > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time._fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    SendToLive("FixedUpdate");
                    FixedStepped?.Invoke(Time.fixedDeltaTime);
                    ResumeRoutines(r => r.waitingOn is WaitForFixedUpdate);
                }
                finally { Time.inFixedStep = false; }
            }

            RunStarts();
            SendToLive("Update");
            RunInvokes();
            ResumeRoutines(r => r.frame != Time.frameCount && (r.waitingOn == null || r.waitingOn is WaitForSeconds || r.waitingOn is Coroutine || r.waitingOn is IEnumerator || HasIsDone(r.waitingOn)));
            Updated?.Invoke();
            SendToLive("LateUpdate");
            ResumeRoutines(r => r.waitingOn is WaitForEndOfFrame);
            RunDestroys();
        }

        // Destroys every object (DontDestroyOnLoad ones too) and resets Time, for a fresh start.
        public static void Reset()
        {
            foreach (GameObject go in AllObjects) if (go.transform.parent == null) DestroyGameObject(go);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); routines.Clear();
            Time._time = Time._deltaTime = Time._unscaledTime = Time._unscaledDeltaTime = Time._fixedTime = Time._realtime = 0f;
            Time._frameCount = 0; Time.timeScale = 1f; fixedAccumulator = 0f;
            DG.Tweening.DOTween.KillAll();
            Input.ResetAll();
            SceneManagement.SceneManager.Reset();
        }

        // Destroys now every object that is not kept by DontDestroyOnLoad (a scene change).
        public static void UnloadScene()
        {
            foreach (GameObject go in AllObjects)
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyGameObject(go);
        }

        // A behaviour disabled or deactivated earlier in the same pass gets no message, as in Unity.
        static void SendToLive(string message)
        {
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour mb in behaviours.Where(b => b.started).ToArray())
                if (!mb.destroyed && mb._enabled && mb.gameObject.activeInHierarchy) Send(mb, message);
        }

        static void RunStarts()
        {
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || mb.destroyed || !mb._enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                object result = Call(mb, "Start", null);
                if (result is IEnumerator e) mb.StartCoroutine(e);
            }
        }

        // --- activation -----------------------------------------------------------------------

        internal static void AwakeAndEnable(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!behaviours.Contains(mb)) behaviours.Add(mb);
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb._enabled) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) AwakeAndEnable(c);
            foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go) { DeactivateSubtree(go); }
        internal static void DeactivateSubtree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) DeactivateSubtree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !mb.awoken) continue;
                mb.StopAllCoroutines();
                if (mb._enabled) Send(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (b._enabled)
            {
                if (!mb.awoken) AwakeAndEnable(mb); else Send(mb, "OnEnable");
            }
            else if (mb.awoken) Send(mb, "OnDisable");
        }

        // --- destruction -------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float at)
        {
            if (!destroyQueue.Any(p => ReferenceEquals(p.Key, obj))) destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void RunDestroys()
        {
            var due = destroyQueue.Where(p => p.Value <= Time.time).ToList();
            destroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) if (!p.Key.destroyed) p.Key.DestroyNow();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponentState(c, active);
            if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
            // destroy a Transform and logs an error telling you to destroy the GameObject instead.
            if (c is Transform) { DestroyGameObject(c.gameObject); return; }
            DestroyComponentState(c, c.gameObject.activeInHierarchy);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void DestroyComponentState(Component c, bool active)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (active && mb._enabled) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // --- messages ----------------------------------------------------------------------------

        static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!byName.TryGetValue(name, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                         .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                byName[name] = m;
            }
            return m;
        }

        static void Send(MonoBehaviour mb, string message)
        {
            if (mb.destroyed) return;
            object result = Call(mb, message, null);
            if (result is IEnumerator e && message != "Start" && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
        }

        // Calls the named method with no argument or with arg; returns whether the object has it.
        internal static bool CallMessage(MonoBehaviour mb, string method, object arg)
        {
            MethodInfo m = Find(mb.GetType(), method);
            if (m == null) return false;
            object result = Invoke(mb, m, arg);
            if (result is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            return true;
        }

        internal static object Call(MonoBehaviour mb, string method, object arg)
        {
            MethodInfo m = Find(mb.GetType(), method);
            return m == null ? null : Invoke(mb, m, arg);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException ex)
            {
                // Unity logs an exception thrown by a script and goes on with the next one.
                LastException = ex.InnerException;
                Debug.LogException(ex.InnerException);
                if (ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                return null;
            }
        }

        // Not Unity API: the last exception a script threw, and whether the loop rethrows it (tests).
        public static Exception LastException;
        public static bool ThrowExceptions;

        // --- invokes -------------------------------------------------------------------------------

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.invokes.Count == 0) continue;
                foreach (PendingInvoke inv in mb.invokes.ToArray())
                {
                    if (inv.due > Time.time || !mb.invokes.Contains(inv)) continue;
                    mb.invokes.Remove(inv);
                    if (!mb.destroyed) Call(mb, inv.method, null);
                }
            }
        }

        // --- coroutines ----------------------------------------------------------------------------

        internal static void StartRoutine(Coroutine c)
        {
            routines.Add(c);
            Advance(c);
        }

        /// <summary>
        /// Any yielded object other than a YieldInstruction that has an isDone property is polled
        /// by reflection until it reports true; Unity does not poll arbitrary objects this way and
        /// resumes after one frame for a yielded value it does not recognise.
        /// </summary>
        static bool HasIsDone(object o)
        {
            return o != null && !(o is YieldInstruction) && o.GetType().GetProperty("isDone") != null;
        }

        static void ResumeRoutines(Func<Coroutine, bool> phase)
        {
            routines.RemoveAll(r => r.done);
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || c.owner.destroyed) { c.done = true; continue; }
                if (!phase(c) || !Ready(c)) continue;
                Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.waitingOn;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is Coroutine co) return co.done;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (HasIsDone(w)) return (bool)w.GetType().GetProperty("isDone").GetValue(w);
            return true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed) { c.done = true; break; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    LastException = ex; Debug.LogException(ex);
                    c.done = true; c.owner.coroutines.Remove(c);
                    if (ThrowExceptions) throw;
                    break;
                }
                if (c.done) break;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; c.owner.coroutines.Remove(c); break; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingOn = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                break;
            }
        }
    }
}
