// Engine stand-in: the player loop. It keeps every live object, sends the engine's messages in
// Unity's order (Awake, OnEnable, Start, FixedUpdate, Update, coroutines and Invoke timers,
// LateUpdate, end of frame, deferred Destroy with OnDisable and OnDestroy) and runs frames of a
// fixed, deterministic length. The host and the tests drive it through Frame/Frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Action> posted = new List<Action>();
        internal static int suspendActivation;

        /// <summary>Everything Debug wrote, in order; errors (LogError and exceptions) also in Errors.</summary>
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        /// <summary>When false, Debug output is kept in Log but not written to standard output.</summary>
        public static bool Echo = true;
        public static bool HasQuit { get; internal set; }

        internal static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }
        internal static IEnumerable<MonoBehaviour> AllBehaviours() { return behaviours.ToArray(); }

        internal static void Register(GameObject go) { if (!go.isPrefab) objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (suspendActivation == 0 && !c.gameObjectRef.isPrefab && c.gameObjectRef.activeInHierarchy) Activate(c);
        }

        /// <summary>Brings a component of an active object up: Awake once, then OnEnable if enabled.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!(c is MonoBehaviour mb)) { if (!c.engineAwoken) { c.engineAwoken = true; c.EngineAwake(); } return; }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableSent && !mb.destroyed && mb.gameObjectRef.activeInHierarchy)
            {
                mb.enableSent = true;
                Messages.Call(mb, "OnEnable");
                if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            }
        }

        static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb)) { c.EngineDisable(); return; }
            Coroutines.StopOwner(mb);
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Messages.Call(mb, "OnDisable");
        }

        internal static void ActivateObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Activate(c);
            }
        }

        static void DeactivateObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Deactivate(c);
        }

        internal static void ChangeActive(GameObject go, bool value)
        {
            List<GameObject> subtree = go.transform.Descendants().Select(t => t.gameObjectRef).ToList();
            List<bool> before = subtree.Select(g => g.activeInHierarchy).ToList();
            go.activeSelfFlag = value;
            if (suspendActivation > 0 || go.isPrefab) return;
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (now == before[i]) continue;
                if (now) ActivateObject(subtree[i]);
                else DeactivateObject(subtree[i]);
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (suspendActivation > 0 || go.isPrefab || go.activeInHierarchy == wasActive) return;
            foreach (Transform t in go.transform.Descendants())
            {
                if (wasActive) DeactivateObject(t.gameObjectRef);
                else if (t.gameObjectRef.activeInHierarchy) ActivateObject(t.gameObjectRef);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb)) { b.EngineEnabledChanged(); return; }
            if (!mb.awoken || !mb.gameObjectRef.activeInHierarchy) return;
            if (mb.enabledFlag) Activate(mb);
            else if (mb.enableSent)
            {
                mb.enableSent = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                List<GameObject> subtree = go.transform.Descendants().Select(t => t.gameObjectRef).ToList();
                foreach (GameObject g in subtree)
                    if (wasActive && g.activeSelfFlag && g.activeInHierarchy) DeactivateObject(g);
                foreach (GameObject g in subtree)
                    foreach (Component c in g.components.ToArray()) Remove(c);
                foreach (GameObject g in subtree) { g.destroyed = true; objects.Remove(g); }
                Transform p = go.transform.parentRef;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Unity also refuses to destroy a Transform on its own, but its error message is
                // longer and names the object.
                if (c is Transform) { Debug.LogError("Can't remove Transform component."); return; }
                if (c.gameObjectRef.activeInHierarchy) Deactivate(c);
                Remove(c);
                c.gameObjectRef.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Remove(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
                Coroutines.StopOwner(mb);
                Invokes.Cancel(mb, null);
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            c.EngineDestroy();
            c.destroyed = true;
        }

        static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                bool ran = false;
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                    if (!mb.enabledFlag || !mb.gameObjectRef.activeInHierarchy) continue;
                    pendingStart.Remove(mb);
                    mb.started = true;
                    ran = true;
                    Messages.Call(mb, "Start");
                }
                if (!ran) break;
            }
        }

        /// <summary>Sends a message to every enabled, started behaviour of an active object.</summary>
        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabledFlag && mb.gameObjectRef.activeInHierarchy)
                    Messages.Call(mb, message);
        }

        /// <summary>Sends a message with an argument to every behaviour of an active object (application events).</summary>
        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObjectRef.activeInHierarchy) Messages.CallWith(mb, message, arg);
        }

        /// <summary>Runs an action at the start of the next frame, as the engine does with messages from the platform's side.</summary>
        public static void Post(Action action) { posted.Add(action); }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            // Every frame here advances game time by the same Settings.FrameDelta, unlike Unity,
            // where deltaTime follows the real time that elapsed.
            Time.BeginFrame(Settings.FrameDelta);
            Action[] due = posted.ToArray();
            posted.Clear();
            foreach (Action a in due) a();
            RunPendingStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunPendingStarts();
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                Time.inFixedStep = false;
            }
            RunPendingStarts();
            Broadcast("Update");
            Invokes.Run();
            Coroutines.Resume(Coroutines.Phase.Update);
            Animation.StepAll(Time.deltaTime);
            AudioSource.StepAll(Settings.FrameDelta);
            Broadcast("LateUpdate");
            Renderer.UpdateVisibility();
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            EndOfFrame();
            Input.EndFrame();
        }

        internal static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            Scenes.ProcessPending();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++) Frame();
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Seconds(float seconds)
        {
            float end = Time.time + seconds;
            int guard = 0;
            while (Time.time < end && !HasQuit && guard++ < 1000000) Frame();
        }

        /// <summary>Sends OnApplicationPause to every behaviour, as the device does when the app goes to the background.</summary>
        public static void ApplicationPause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
            SendToAll("OnApplicationFocus", !paused);
        }

        /// <summary>Starts the game: loads build scene 0 as the engine does at launch.</summary>
        public static void Boot()
        {
            Scenes.LoadNow(0, false);
        }

        /// <summary>Forgets every object and all engine state, as a new start of the program does.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); pendingStart.Clear(); pendingDestroy.Clear(); posted.Clear();
            suspendActivation = 0;
            Log.Clear(); Errors.Clear();
            HasQuit = false;
            Application.OpenedUrls.Clear();
            Coroutines.Reset(); Invokes.Reset(); Time.Reset(); Random.Reset(0);
            PlayerPrefs.Unload(); Input.Reset(); Scenes.Reset(); Physics.Reset(); AudioListener.Reset(); ProjectSettings.Reset();
        }
    }
}
