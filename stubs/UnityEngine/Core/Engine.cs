// Stand-in for the Unity player loop: object lists, Awake/OnEnable/Start/Update/LateUpdate/OnGUI,
// coroutines, Invoke timers, end-of-frame destroys and level loads. The host and the tests step it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();

        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        /// <summary>Set when Application.Quit went through; the host ends its run.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Exceptions thrown by project code inside messages, frames and coroutines (logged, as Unity does).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static void Register(GameObject go) { gameObjects.Add(go); }

        /// <summary>Every root object, inactive ones and registered prefabs included, for the host.</summary>
        public static GameObject[] Roots() { return LiveGameObjects().Where(g => g.transform.parentInternal == null).ToArray(); }

        internal static IEnumerable<GameObject> LiveGameObjects() { return gameObjects.Where(g => !g.destroyed).ToList(); }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            // Asking for Object returns only active GameObjects here; in Unity, finding objects of
            // type Object also returns components and other loaded objects.
            if (type == typeof(GameObject) || type == typeof(Object))
                return LiveGameObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            return LiveGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();
        }

        // ---- lifecycle ----

        static bool holding;
        static readonly List<MonoBehaviour> held = new List<MonoBehaviour>();

        /// <summary>While the host builds a scene, Awake and OnEnable wait, as in a scene load: the inspector values
        /// are set first; turning it off awakens what was added, in order.</summary>
        public static bool holdAwake
        {
            get { return holding; }
            set
            {
                holding = value;
                if (value) return;
                var due = held.ToList();
                held.Clear();
                foreach (MonoBehaviour mb in due)
                    if (!mb.destroyed && mb.gameObject.activeInHierarchy) Awaken(mb);
            }
        }

        internal static void ComponentAdded(Component c, bool awaken)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (awaken && holding) held.Add(mb);
            else if (awaken && c.gameObject.activeInHierarchy) Awaken(mb);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Invoke(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Invoke(mb, "OnEnable", null, false);
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            // the object itself whatever its own flag, then the descendants active under it
            var changed = new List<GameObject> { go };
            foreach (Transform child in go.transform.children) changed.AddRange(child.gameObject.SelfAndDescendants(false));
            foreach (GameObject g in changed)
            {
                foreach (Component c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    if (active) Awaken(mb);
                    else
                    {
                        if (mb.enabled && mb.awoken) Messages.Invoke(mb, "OnDisable", null, false);
                        StopCoroutines(mb, null, null);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            if (value) Awaken(mb);
            else if (mb.awoken) Messages.Invoke(mb, "OnDisable", null, false);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                if (go.transform.parentInternal != null) go.transform.parentInternal.children.Remove(go.transform);
                go.transform.parentInternal = null;
                gameObjects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
            obj.OnDestroyed();
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (active && mb.enabled && mb.awoken) Messages.Invoke(mb, "OnDisable", null, false);
                if (mb.awoken) Messages.Invoke(mb, "OnDestroy", null, false);
                StopCoroutines(mb, null, null);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.OnDestroyed();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, methodName = methodName, root = routine };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.finished = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName) && (routine == null || co.root == routine))
                    co.stopped = true;
        }

        /// <summary>Runs a coroutine until it yields something to wait on, or ends.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.stopped && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.stack.Clear();
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = Wait(y);
                return;
            }
            co.finished = true;
        }

        class FrameWait { public int frame; }
        class TimeWait { public float time; }
        class EndOfFrameWait { public int frame; }

        static object Wait(object y)
        {
            if (y is WaitForSeconds) return new TimeWait { time = Time.time + ((WaitForSeconds)y).seconds };
            if (y is WaitForEndOfFrame) return new EndOfFrameWait { frame = Time.frameCount };
            if (y is Coroutine || y is AsyncOperation || y is CustomYieldInstruction) return y;
            // WaitForFixedUpdate lands here too and resumes the next frame, as there is no fixed
            // step; Unity resumes it after the next FixedUpdate.
            return new FrameWait { frame = Time.frameCount + 1 };
        }

        static bool Ready(object w, bool endPhase)
        {
            if (w is EndOfFrameWait) return endPhase;
            if (endPhase) return false;
            if (w is FrameWait) return Time.frameCount >= ((FrameWait)w).frame;
            if (w is TimeWait) return Time.time >= ((TimeWait)w).time - 1e-5f;
            if (w is Coroutine) return ((Coroutine)w).finished || ((Coroutine)w).stopped;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        static void RunCoroutines(bool endPhase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.stopped || co.finished) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
                if (Ready(co.waitingOn, endPhase)) Advance(co);
            }
            coroutines.RemoveAll(c => c.stopped || c.finished);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return timers.Any(t => t.owner == (object)owner && (method == null || t.method == method));
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.Where(x => Time.time >= x.due - 1e-5f).ToList())
            {
                if (!timers.Contains(t)) continue;
                if (t.repeat > 0f) t.due += t.repeat;
                else timers.Remove(t);
                if (t.owner.destroyed) { timers.Remove(t); continue; }
                bool called;
                Messages.Invoke(t.owner, t.method, null, false, out called);
                if (!called) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
            }
        }

        // ---- the frame ----

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void RunStarts()
        {
            for (int pass = 0; pass < 20; pass++)
            {
                var due = behaviours.Where(b => !b.started && b.awoken && Runs(b)).ToList();
                if (due.Count == 0) return;
                foreach (MonoBehaviour mb in due)
                {
                    if (mb.started || !Runs(mb)) continue;
                    mb.started = true;
                    var routine = Messages.Invoke(mb, "Start", null, false) as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb) && Messages.Has(mb.GetType(), message)) Messages.Invoke(mb, message, null, false);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            holdAwake = false;
            WWW.AwaitRequests();
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            // No FixedUpdate or physics step runs in this frame, unlike Unity's loop, which calls
            // FixedUpdate at a fixed timestep before Update.
            Broadcast("Update");
            RunStarts();
            RunCoroutines(false);
            RunTimers();
            Broadcast("LateUpdate");
            // Cameras get only OnPreCull and OnPreRender; Unity also sends messages after
            // rendering, such as OnPostRender.
            foreach (Camera cam in FindLive(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToList())
            {
                Messages.Send(cam.gameObject, "OnPreCull", null, false, SendMessageOptions.DontRequireReceiver);
                Messages.Send(cam.gameObject, "OnPreRender", null, false, SendMessageOptions.DontRequireReceiver);
            }
            GUI.BeginPass();
            // OnGUI is called once per frame here, while Unity calls it once per GUI event, at
            // least for layout and repaint.
            Broadcast("OnGUI");
            GUI.EndPass();
            RunCoroutines(true);
            // Destroyed objects go at the very end of the frame, after OnGUI and end-of-frame
            // coroutines; Unity destroys them after the Update loop and before rendering.
            foreach (var pair in pendingDestroys.Where(p => p.Value <= Time.time + 1e-5f).ToList())
            {
                pendingDestroys.Remove(pair);
                DestroyNow(pair.Key);
            }
            Application.EndOfFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++) Step();
        }

        public static void RunFor(float seconds) { Frames(Mathf.CeilToInt(seconds * 60f)); }

        internal static void SendToAll(string message, object value, bool hasValue)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Invoke(mb, message, value, hasValue);
        }

        /// <summary>What a non-additive level load does: destroys every root not kept with DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in LiveGameObjects().Where(g => g.transform.parentInternal == null && !g.keepOnLoad).ToList())
                DestroyNow(go);
        }

        /// <summary>Clears every object and timer and restarts the clock, for the next test or run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToList())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            timers.Clear();
            pendingDestroys.Clear();
            exceptions.Clear();
            held.Clear();
            holding = false;
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Screen.Reset();
            Resources.Reset();
            GUI.ResetEntries();
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
