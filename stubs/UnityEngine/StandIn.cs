// Stand-in for the Unity engine: the host's side (scenes, prefabs, frames, input), used by the example and the tests only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class StandIn
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Exceptions caught from Awake, Start, Update, coroutines, messages and listeners (also printed to stderr).</summary>
        public static List<string> Errors { get; } = new List<string>();
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>The scene last built.</summary>
        public static string SceneName { get; private set; }
        /// <summary>Unscaled seconds per frame.</summary>
        public static float FrameTime { get; set; } = 1 / 60f;

        /// <summary>Live scene root objects in creation order.</summary>
        public static IEnumerable<GameObject> Roots =>
            World.objects.Where(g => !g.destroyed && g.transform.m_Parent == null).ToList();

        /// <summary>
        /// build creates the scene's objects; the Awake of everything it creates runs when it returns,
        /// in creation order, on active objects.
        /// </summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static bool HasScene(string name) => scenes.ContainsKey(name);

        /// <summary>
        /// A prefab under a Resources path, built on first use in asset mode: its objects are not in the
        /// scene, never awake and are not found by GameObject.Find or physics.
        /// </summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            prefabs.Remove(path);
        }

        /// <summary>The registered prefab asset (built if needed); null if none is registered.</summary>
        public static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject p)) return p;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
            return prefabs[path] = Asset(build);
        }

        /// <summary>Builds an unregistered asset (a prefab referenced only by fields).</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            World.assetDepth++;
            try { return build(); }
            finally { World.assetDepth--; }
        }

        /// <summary>At once: destroys every scene object not kept by DontDestroyOnLoad (OnDestroy sent) and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException($"Scene '{name}' is not registered.");
            foreach (GameObject root in Roots)
                if (!root.keepOnLoad) World.DestroyNow(root);
            World.Compact();
            SceneName = name;
            World.buildDepth++;
            try { build(); }
            finally { World.buildDepth--; }
            if (World.buildDepth > 0) return;
            foreach (GameObject g in World.objects.ToArray())
                if (g.activeInHierarchy) World.AwakeObject(g);
        }

        /// <summary>
        /// One frame: time advances; Start for behaviours not yet started (repeated while Starts make more);
        /// expired Destroy delays; trigger and collision messages; Update; coroutines; then the pending
        /// destroys and a pending SceneManager.LoadScene.
        /// </summary>
        public static void Step()
        {
            World.frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.mouseUpNow = Input.mouseUpNext;
            Input.mouseUpNext = false;

            List<MonoBehaviour> due;
            while ((due = World.behaviours.Where(ReadyToStart).ToList()).Count > 0)
                foreach (MonoBehaviour b in due)
                    if (ReadyToStart(b))
                    {
                        b.started = true;
                        b.Send(b.msgs.Start, "Start");
                    }

            foreach (World.Timer t in World.timers.ToArray())
            {
                t.left -= Time.deltaTime;
                if (t.left > 1e-5f) continue;
                World.timers.Remove(t);
                World.pendingDestroy.Add(t.obj);
            }

            Physics2D.Step();

            foreach (MonoBehaviour b in World.behaviours.ToArray())
                if (b.started && b.msgs.Update != null && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                    b.Send(b.msgs.Update, "Update");

            Scheduler.RunFrame();
            World.EndOfFrame();
            Input.mouseUpNow = false;
        }

        static bool ReadyToStart(MonoBehaviour b) => !b.started && b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>Frames for that many unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>
        /// A click on go: its Button's onClick (while active and interactable) and every IPointerClickHandler
        /// on it (not while its Image has raycastTarget off). Mouse button 0 counts as released in the next
        /// frame. Returns whether anything took the click.
        /// </summary>
        public static bool Click(GameObject go)
        {
            Input.mouseUpNext = true;
            if (go == null || !go.activeInHierarchy) return false;
            Image image = go.GetComponent<Image>();
            bool raycast = image == null || image.raycastTarget;
            bool taken = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Button b)
                {
                    if (!b.enabled || !b.interactable) continue;
                    b.onClick.Invoke();
                    taken = true;
                }
                else if (c is IPointerClickHandler h && raycast && (!(c is Behaviour be) || be.enabled))
                {
                    Call(c, () => h.OnPointerClick(new PointerEventData()));
                    taken = true;
                }
            }
            return taken;
        }

        /// <summary>Mouse button 0 released during the next frame only.</summary>
        public static void MouseUp() => Input.mouseUpNext = true;

        /// <summary>
        /// The pointer at go's canvas position + offset: sets Input.mousePosition, then calls OnDrag on
        /// go's IDragHandlers with that position.
        /// </summary>
        public static void Drag(GameObject go, Vector2 offset)
        {
            Vector2 p = CanvasPosition(go.transform) + offset;
            Input.mousePosition = p;
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is IDragHandler h && (!(c is Behaviour be) || be.enabled))
                    Call(c, () => h.OnDrag(new PointerEventData { position = p }));
        }

        /// <summary>OnEndDrag on go's IEndDragHandlers.</summary>
        public static void Release(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is IEndDragHandler h && (!(c is Behaviour be) || be.enabled))
                    Call(c, () => h.OnEndDrag(new PointerEventData()));
        }

        static void Call(Component c, Action a)
        {
            try { a(); }
            catch (Exception e) { World.LogError($"Event handler of {c.GetType().Name} on '{c.name}'", e); }
        }

        public static void HoldKey(KeyCode key, bool held)
        {
            if (held) Input.keys.Add(key);
            else Input.keys.Remove(key);
        }

        /// <summary>
        /// Destroys every scene object (kept ones too), drops pending destroys, loads and coroutines,
        /// sets timeScale 1 and time 0, clears input, Errors and QuitRequested, and makes PlayerPrefs read
        /// its file again. Registered scenes and prefabs stay.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots) World.DestroyNow(root);
            World.objects.Clear();
            World.behaviours.Clear();
            World.colliders.Clear();
            World.pendingDestroy.Clear();
            World.timers.Clear();
            World.pendingScene = null;
            Scheduler.all.Clear();
            Physics2D.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            Input.Clear();
            Errors.Clear();
            QuitRequested = false;
            SceneName = null;
            PlayerPrefs.Reload();
        }

        /// <summary>The game is closed, as by a player: OnApplicationQuit on every awake behaviour of an active object.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in World.behaviours.ToArray())
                if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) b.Send(b.msgs.OnApplicationQuit, "OnApplicationQuit");
        }

        public static void Seed(int seed) => Random.rng = new System.Random(seed);

        /// <summary>The sum of the anchoredPositions of t and its ancestors below the root (the canvas).</summary>
        public static Vector2 CanvasPosition(Transform t)
        {
            Vector2 p = Vector2.zero;
            for (; t != null && t.m_Parent != null; t = t.m_Parent)
                if (t is RectTransform r) p += r.anchoredPosition;
            return p;
        }
    }
}
