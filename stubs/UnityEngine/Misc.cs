// Stand-in for the Unity engine: animation, audio, renderers, camera, input, attributes, Application and SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Records parameters and the last trigger and state played; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => LastTrigger = name;
        public void Play(string stateName) => LastPlayed = stateName;

        /// <summary>Stand-in only: the last SetTrigger name.</summary>
        public string LastTrigger { get; private set; }
        /// <summary>Stand-in only: the last Play state name.</summary>
        public string LastPlayed { get; private set; }
    }

    /// <summary>Clips are blank, so a played clip ends at once: isPlaying stays false.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public void Play() { }
        public bool isPlaying => false;
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

        /// <summary>The first enabled camera on an active scene object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in World.objects)
                {
                    if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>Screen = canvas space (1280x720, origin at the centre): (w - camera position) * (360 / orthographicSize).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => (position - transform.position) * (360 / m_OrthographicSize);
    }

    public static class RectTransformUtility
    {
        /// <summary>localPoint = screenPoint - StandIn.CanvasPosition(rect); always true.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - StandIn.CanvasPosition(rect);
            return true;
        }
    }

    public struct Touch
    {
        /// <summary>Screen (canvas) position.</summary>
        public Vector2 position { get; set; }
    }

    public enum KeyCode { None = 0, Space = 32 }

    /// <summary>Driven by the host: StandIn.Drag, Release, Click, MouseUp and HoldKey.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseUpNext, mouseUpNow;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUpNow;
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        internal static void Clear()
        {
            keys.Clear();
            mouseUpNext = mouseUpNow = false;
            mousePosition = Vector3.zero;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>Still serialized: Instantiate copies the field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>Makes a non-public field serialized: Instantiate copies it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public static class Application
    {
        /// <summary>Sets StandIn.QuitRequested.</summary>
        public static void Quit() => StandIn.QuitRequested = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame every scene object not kept by DontDestroyOnLoad is destroyed and the
        /// scene registered under that name is built. An unregistered name logs an error.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (StandIn.HasScene(sceneName)) World.pendingScene = sceneName;
            else World.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been registered (StandIn.RegisterScene).");
        }
    }
}
