// Stand-in for the Unity engine: Object (null semantics, Instantiate, Destroy) and the scene's bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        /// <summary>Set at the end of the frame in which Destroy was called.</summary>
        internal bool destroyed;
        string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        /// <summary>A destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Clone(original, position, rotation);

        /// <summary>Takes effect at the end of the frame (or after t seconds of scaled time).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            if (t > 0) World.timers.Add(new World.Timer { obj = obj, left = t });
            else World.pendingDestroy.Add(obj);
        }

        /// <summary>Keeps the object's root through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>
        /// Copies the whole hierarchy: new GameObjects and Transforms, fresh components (field
        /// initializers run), then the fields Unity serializes, with references into the copied tree
        /// pointing at the copies.
        /// </summary>
        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) throw new ArgumentException("Only GameObjects and components can be instantiated.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(src, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            Transform t = copy.transform;
            t.m_LocalPosition = position ?? src.transform.position;
            t.m_LocalRotation = rotation ?? src.transform.rotation;
            copy.name = src.name + "(Clone)";
            World.AwakeTree(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs)
        {
            Transform st = src.transform;
            var g = new GameObject(src.name, st is RectTransform) { tag = src.tag, layer = src.layer };
            g.m_Active = src.activeSelf;
            Transform t = g.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && t is RectTransform r) { r.anchoredPosition = sr.anchoredPosition; r.sizeDelta = sr.sizeDelta; }
            if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
            map[src] = g;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in st.children) CopyTree(child.gameObject, t, map, pairs);
            return g;
        }

        /// <summary>Instance fields that are public or [SerializeField], not [NonSerialized], readonly,
        /// delegates or dictionaries; walked from the runtime type down to Component.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(flags))
                {
                    Type ft = f.FieldType;
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) ||
                        typeof(Delegate).IsAssignableFrom(ft) ||
                        (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case UnityEventBase e: return e.CloneWith(d => d.Target is Object o && map.TryGetValue(o, out Object c)
                    ? Delegate.CreateDelegate(d.GetType(), c, d.Method) : d);
                case Array a when a.Rank == 1:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in l) list.Add(CopyValue(item, map));
                    return list;
                // Any other reference value is shared as it is, so the original and the copy point
                // at one instance. Unity gives the copy its own deserialized instance of a
                // [Serializable] class, and it does not carry over a field of a type it cannot
                // serialize.
                default: return v;
            }
        }
    }

    /// <summary>The live scene: objects, behaviours, pending destroys, and the lifecycle calls.</summary>
    internal static class World
    {
        internal sealed class Timer { internal Object obj; internal float left; }

        /// <summary>Live scene GameObjects (assets excluded), in creation order.</summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static string pendingScene;
        /// <summary>Above 0 while a prefab or asset is built: objects made then are assets.</summary>
        internal static int assetDepth;
        /// <summary>Above 0 while a scene is built: Awake waits for the end of the builder.</summary>
        internal static int buildDepth;
        internal static int frame;

        internal static void LogError(string message)
        {
            StandIn.Errors.Add(message);
            Console.Error.WriteLine("[error] " + message);
        }

        internal static void LogError(string context, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            StandIn.Errors.Add($"{context}: {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine($"[error] {context}: {e}");
        }

        /// <summary>Runs Awake in g's subtree where it is due: active objects, not assets, not while a scene is built.</summary>
        internal static void AwakeTree(GameObject g)
        {
            if (g.isAsset || buildDepth > 0 || !g.activeInHierarchy) return;
            AwakeObject(g);
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        internal static void AwakeObject(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed && g.activeInHierarchy)
                {
                    b.awoken = true;
                    b.Send(b.msgs.Awake, "Awake");
                }
        }

        /// <summary>Deactivation stops the coroutines of every behaviour in the subtree.</summary>
        internal static void StopCoroutinesIn(GameObject g)
        {
            foreach (Component c in g.components)
                if (c is MonoBehaviour b) b.StopAllCoroutines();
            foreach (Transform child in g.transform.children) StopCoroutinesIn(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                Collect(g, all);
                foreach (GameObject x in all)
                    foreach (Component c in x.components.ToArray())
                        if (c is MonoBehaviour b && b.awoken && !b.destroyed) b.Send(b.msgs.OnDestroy, "OnDestroy");
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    foreach (Component c in x.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour b) b.StopAllCoroutines();
                    }
                }
                g.transform.m_Parent?.children.Remove(g.transform);
            }
            else if (obj is Transform) LogError("Destroying the Transform component is not allowed; destroy the GameObject.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.awoken) b.Send(b.msgs.OnDestroy, "OnDestroy");
                    b.StopAllCoroutines();
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform child in g.transform.children) Collect(child.gameObject, all);
        }

        /// <summary>End of frame: pending destroys (including those made by OnDestroy), then a pending scene load.</summary>
        internal static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            Compact();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                StandIn.LoadScene(scene);
            }
        }

        internal static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }
    }
}
