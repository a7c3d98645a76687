// Stand-in for the Unity engine's player loop: what a host program needs and Unity has no API for
// (running frames, building scenes and prefab assets in code, delivering pointer input), in one class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> endOfFrameDestroys = new List<Object>();
        static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
        static int building;
        internal static int sceneId;

        /// <summary>Scene builders by scene name; each makes the scene's objects in code, as a saved scene holds them.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        internal static void Register(GameObject go)
        {
            go.live = building == 0;
            go.sceneId = sceneId;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => g.live && !g.destroyed).ToList();
        internal static int RootIndex(Transform t) => objects.Where(g => g.transform.parent == null).ToList().IndexOf(t.gameObject);

        /// <summary>Root objects of the scene (and DontDestroyOnLoad ones) in creation order.</summary>
        public static List<GameObject> Roots() => objects.Where(g => g.live && !g.destroyed && g.transform.parent == null).ToList();

        // ---- building scenes and assets -------------------------------------------------

        /// <summary>Objects made between BeginBuild and EndBuild wait: their messages run at EndBuild, as a loaded scene's do.</summary>
        public static void BeginBuild() => building++;
        public static void EndBuild()
        {
            if (--building > 0) return;
            GoLive(objects.Where(g => !g.live && !g.isAsset && !g.destroyed).ToList());
        }

        /// <summary>Takes a built object tree out of the scene as a prefab asset: kept, never found, no messages.</summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return obj;
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = true;
                t.gameObject.live = false;
                objects.Remove(t.gameObject);
            }
            return obj;
        }

        internal static void Adopt(GameObject child, GameObject parent)
        {
            foreach (var t in child.GetComponentsInChildren<Transform>(true))
            {
                var g = t.gameObject;
                g.isAsset = parent.isAsset;
                if (g.isAsset) { g.live = false; objects.Remove(g); }
                else if (!objects.Contains(g)) { objects.Add(g); g.live = building == 0 && parent.live; }
            }
        }

        internal static void GoLive(List<GameObject> list)
        {
            foreach (var g in list) g.live = true;
            foreach (var g in list)
                if (!g.destroyed && g.activeInHierarchy) Activate(g, false);
        }

        // ---- lifecycle --------------------------------------------------------------------

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && c.gameObject.live && c.gameObject.activeInHierarchy) AwakeAndEnable(b);
        }

        static void AwakeAndEnable(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour mb) Messages.Invoke(mb, "Awake", null);
            }
            if (b.enabledFlag && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                if (b is MonoBehaviour mb) Messages.Invoke(mb, "OnEnable", null);
                else b.OnEngineEnable();
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            if (b is MonoBehaviour mb) Messages.Invoke(mb, "OnDisable", null);
            else b.OnEngineDisable();
        }

        /// <summary>Awake and OnEnable for every component of the subtree that is active now.</summary>
        static void Activate(GameObject g, bool recurse)
        {
            if (!g.live || g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToList())
                if (c is Behaviour b && !c.destroyed) AwakeAndEnable(b);
            if (recurse)
                foreach (var ch in g.transform.children.ToList()) Activate(ch.gameObject, true);
        }

        static void Deactivate(GameObject g)
        {
            if (!g.live) return;
            foreach (var c in g.components.ToList())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c is Behaviour b) Disable(b);
            }
            foreach (var ch in g.transform.children.ToList())
                if (ch.gameObject.activeSelfFlag) Deactivate(ch.gameObject);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (!g.live) return;
            if (nowActive) Activate(g, true); else Deactivate(g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.live || !b.gameObject.activeInHierarchy) return;
            if (b.enabledFlag) AwakeAndEnable(b); else Disable(b);
        }

        // ---- destroying -------------------------------------------------------------------

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) timedDestroys.Add((obj, Time.time + t));
            else if (!obj.destroyQueued) { obj.destroyQueued = true; endOfFrameDestroys.Add(obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            // A Transform is taken down with its whole GameObject here, while Unity refuses to
            // destroy a Transform component and logs an error instead.
            if (obj is GameObject go) DestroyTree(go);
            else if (obj is Transform tr) DestroyTree(tr.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            if (go.live && go.activeInHierarchy) Deactivate(go);
            foreach (var ch in go.transform.children.ToList()) DestroyTree(ch.gameObject);
            foreach (var c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.parentT?.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (c.gameObject.live && c.gameObject.activeInHierarchy) { if (b is MonoBehaviour m) m.StopAllCoroutines(); Disable(b); }
                if (b.awoken && b is MonoBehaviour mb) Messages.Invoke(mb, "OnDestroy", null);
            }
            c.destroyed = true;
            Physics.Forget(c);
        }

        // ---- finding ------------------------------------------------------------------------

        internal static IEnumerable<object> FindObjects(Type type)
        {
            foreach (var g in LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) { yield return g; continue; }
                foreach (var c in g.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject Find(string path)
        {
            bool rootOnly = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            foreach (var g in LiveObjects())
            {
                if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rootOnly || t.parent == null)) return g;
            }
            return null;
        }

        // ---- frames -------------------------------------------------------------------------

        /// <summary>Runs one frame of dt real seconds: Start, physics, Update, coroutines, LateUpdate, destroys, scene loads.</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            // deltaTime is dt times timeScale with no cap, while Unity clamps it to
            // Time.maximumDeltaTime.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            // realtimeSinceStartup moves only by the stepped dt and not by wall-clock time as in
            // Unity, so real-time waits end after enough steps however fast those steps run.
            Time.realtimeSinceStartup += dt;
            Time.timeSinceLevelLoad += Time.deltaTime;

            RunStarts();
            // Physics runs once per frame over the frame's scaled time, while Unity runs
            // FixedUpdate and its physics at the fixed timestep, zero or more times per frame.
            Physics.Step(Time.deltaTime);
            ForEachBehaviour(mb => Messages.Invoke(mb, "Update", null));
            foreach (NavMeshAgent agent in FindObjects(typeof(NavMeshAgent)).ToList())
                if (agent.isActiveAndEnabled) agent.Tick(Time.deltaTime);
            ForEachBehaviour(mb =>
            {
                foreach (var co in mb.coroutines.ToList())
                    if (!co.finished && co.lastStep != Time.frameCount && co.Ready()) co.Step();
            }, true, false);
            ForEachBehaviour(mb => Messages.Invoke(mb, "LateUpdate", null));
            Rendering.UpdateVisibility();

            foreach (var d in timedDestroys.Where(d => d.at <= Time.time).ToList())
            {
                timedDestroys.Remove(d);
                QueueDestroy(d.obj, 0);
            }
            var list = endOfFrameDestroys.ToList();
            endOfFrameDestroys.Clear();
            foreach (var o in list) DestroyNow(o);
            SceneManager.Advance();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                ForEachBehaviour(mb =>
                {
                    if (mb.started) return;
                    mb.started = true; any = true;
                    Messages.Invoke(mb, "Start", null);
                }, false, false);
                if (!any) break;
            }
        }

        static void ForEachBehaviour(Action<MonoBehaviour> act, bool includeDisabled = false, bool requireStarted = true)
        {
            foreach (var g in LiveObjects())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToList())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && (mb.enabledFlag || includeDisabled)
                        && (mb.started || !requireStarted) && !g.destroyed && g.activeInHierarchy)
                        act(mb);
            }
        }

        // ---- scenes ---------------------------------------------------------------------------

        /// <summary>Unloads the old scene (all but DontDestroyOnLoad objects) and builds the named one.</summary>
        internal static void LoadScene(string name)
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(g);
            if (!SceneBuilders.TryGetValue(name, out var builder)) throw new ArgumentException("No scene named " + name);
            sceneId++;
            Time.timeSinceLevelLoad = 0;
            Debug.Output("[scene] loaded " + name);
            BeginBuild();
            try { builder(); }
            finally { EndBuild(); }
        }

        /// <summary>Starts the program in the named scene.</summary>
        public static void Start(string sceneName) => LoadScene(sceneName);

        /// <summary>Destroys everything and puts the clock, the loop and the settings back to a fresh start (for tests).</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); endOfFrameDestroys.Clear(); timedDestroys.Clear(); pressed.Clear();
            building = 0;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            AudioListener.volume = 1;
            QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
            Application.quitting = false;
        }

        /// <summary>A listener wired in the editor: calls the named method on the target; Instantiate re-points it.</summary>
        public static void AddPersistentListener(Events.UnityEventBase ev, Object target, string method, params object[] args)
            => ev.persistent.Add((target, method, args ?? new object[0]));

        /// <summary>An animation event: setting the parameter (a trigger, or a bool to true) sends the message to the animator's object.</summary>
        public static void AddAnimationEvent(Animator animator, string parameter, string message)
            => animator.events[Animator.StringToHash(parameter)] = message;

        // ---- pointer input --------------------------------------------------------------------

        static IEnumerable<T> Handlers<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var hs = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (hs.Count > 0) return hs;
            }
            return Enumerable.Empty<T>();
        }

        static readonly Dictionary<GameObject, PointerEventData> pressed = new Dictionary<GameObject, PointerEventData>();

        public static void PointerDown(GameObject go, Vector2 position)
        {
            // The event has no EventSystem and carries only a position. Click, and a press started
            // from Drag, use the object's world x and y, where Unity gives screen pixels.
            var data = new PointerEventData(null) { position = position };
            pressed[go] = data;
            foreach (var h in Handlers<IPointerDownHandler>(go)) h.OnPointerDown(data);
        }

        public static void Drag(GameObject go, Vector2 position)
        {
            // Only OnDrag is sent, so Unity's IBeginDragHandler and IEndDragHandler calls are
            // never made. A drag with no earlier PointerDown presses the object first, which Unity
            // would not do.
            if (!pressed.TryGetValue(go, out var data)) { PointerDown(go, go.transform.position); data = pressed[go]; }
            data.position = position;
            foreach (var h in Handlers<IDragHandler>(go)) h.OnDrag(data);
        }

        public static void PointerUp(GameObject go)
        {
            if (!pressed.TryGetValue(go, out var data)) data = new PointerEventData(null) { position = go.transform.position };
            pressed.Remove(go);
            foreach (var h in Handlers<IPointerUpHandler>(go)) h.OnPointerUp(data);
        }

        /// <summary>A click: pointer down, up and click on the object, as a tap does.</summary>
        public static void Click(GameObject go)
        {
            PointerDown(go, go.transform.position);
            PointerUp(go);
            var data = new PointerEventData(null) { position = go.transform.position };
            foreach (var h in Handlers<IPointerClickHandler>(go)) h.OnPointerClick(data);
        }
    }

    /// <summary>Finds and calls message methods (Awake, Update, OnTriggerEnter...) on a class and its bases, public or not.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            cache[(type, name)] = m;
            return m;
        }

        internal static void Invoke(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg };
                var r = m.Invoke(mb, args);
                // Any message that returns IEnumerator starts as a coroutine here, Update
                // included, while Unity runs only some messages, such as Start, as coroutines and
                // reports an error for Update.
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
        }
    }
}
