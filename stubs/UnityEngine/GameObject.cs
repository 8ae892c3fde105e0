// Stand-in for the Unity engine: GameObject and Component.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        /// <summary>Built in asset mode (a prefab): never in the scene, never awoken.</summary>
        internal readonly bool isAsset;
        internal bool keepOnLoad;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        /// <summary>typeof(RectTransform) among the components makes the transform a RectTransform.</summary>
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = World.assetDepth > 0;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            if (!isAsset) World.objects.Add(this);
        }

        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !destroyed && m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        /// <summary>Activating runs the Awakes that are due; deactivating stops the subtree's coroutines.</summary>
        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (value) World.AwakeTree(this);
            else if (was) World.StopCoroutinesIn(this);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                b.msgs = Messages.For(c.GetType());
                if (!isAsset) World.behaviours.Add(b);
            }
            if (c is Collider2D col && !isAsset) World.colliders.Add(col);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Awake runs at once when the object is active (not for assets, not while a scene is built).</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null) throw new ArgumentNullException(nameof(componentType));
            if (typeof(Transform).IsAssignableFrom(componentType)) throw new ArgumentException("A GameObject has exactly one Transform.");
            var c = Attach((Component)Activator.CreateInstance(componentType, true));
            if (c is MonoBehaviour b && !isAsset && World.buildDepth == 0 && activeInHierarchy)
            {
                b.awoken = true;
                b.Send(b.msgs.Awake, "Awake");
            }
            return c;
        }

        /// <summary>T may be a base class or an interface.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        /// <summary>Depth first from this object; inactive objects are skipped.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>In hierarchy order, active objects only.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> list)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in g.transform.children) Collect(child.gameObject, list);
        }

        /// <summary>This object, then its ancestors.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// An active scene object by name, or by path "A/B/C": A is any active object named A,
        /// then B and C are its active children by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject g in World.objects)
            {
                if (g.destroyed || g.name != parts[0] || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.Find(c => c.name == parts[i] && c.gameObject.activeSelf);
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go.name;
        internal override void SetName(string value) => go.name = value;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }
}
