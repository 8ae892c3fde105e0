// Stand-in for the Unity engine: Behaviour, MonoBehaviour, coroutines and the message methods found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>Disabled behaviours get no Start or Update; colliders stop colliding.</summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal Messages msgs;
        readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>
        /// Runs the routine to its first yield at once. The coroutine belongs to this behaviour and ends
        /// when it is destroyed or its GameObject is deactivated. On an inactive object: an error, and null.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (destroyed || !gameObject.activeInHierarchy)
            {
                World.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            running.Add(c);
            Scheduler.all.Add(c);
            Scheduler.Resume(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (routine.owner == this) Stop(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in running.ToArray()) Stop(c);
        }

        internal void Stop(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        public static void print(object message) => Console.Error.WriteLine(message);

        /// <summary>Calls a message method; an exception is logged and the frame goes on. An IEnumerator result runs as a coroutine.</summary>
        internal void Send(MethodInfo m, string what, object arg = null)
        {
            if (m == null) return;
            try
            {
                object r = m.Invoke(this, arg == null ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(e);
            }
            catch (Exception e)
            {
                World.LogError($"{what} of {GetType().Name} on '{name}'", e);
            }
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        /// <summary>Scaled seconds left of a WaitForSeconds.</summary>
        internal float wait;
        internal int lastFrame = -1;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        /// <summary>Counts scaled time.</summary>
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Runs the coroutines, once a frame, in the order they were started.</summary>
    internal static class Scheduler
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static void Resume(Coroutine c)
        {
            c.lastFrame = World.frame;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                World.LogError($"Coroutine of {c.owner.GetType().Name} on '{c.owner.name}'", e);
                more = false;
            }
            if (c.done) return; // stopped from inside
            if (!more) { c.owner.Stop(c); return; }
            c.wait = c.routine.Current is WaitForSeconds w ? w.seconds : 0;
        }

        /// <summary>Resumes those not started or resumed in this frame; anything but WaitForSeconds waits one frame.</summary>
        internal static void RunFrame()
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done || c.lastFrame == World.frame) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.owner.Stop(c); continue; }
                if (c.wait > 0)
                {
                    c.wait -= Time.deltaTime;
                    if (c.wait > 1e-5f) continue;
                }
                Resume(c);
            }
            all.RemoveAll(c => c.done);
        }
    }

    /// <summary>The message methods of a behaviour type: private or public, the most derived declaration first.</summary>
    internal sealed class Messages
    {
        internal MethodInfo Awake, Start, Update, OnDestroy, OnApplicationQuit, OnTriggerEnter2D, OnTriggerStay2D, OnTriggerExit2D, OnCollisionStay2D;
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        internal static Messages For(Type type)
        {
            if (cache.TryGetValue(type, out Messages m)) return m;
            m = new Messages
            {
                Awake = Find(type, "Awake", null),
                Start = Find(type, "Start", null),
                Update = Find(type, "Update", null),
                OnDestroy = Find(type, "OnDestroy", null),
                OnApplicationQuit = Find(type, "OnApplicationQuit", null),
                OnTriggerEnter2D = Find(type, "OnTriggerEnter2D", typeof(Collider2D)),
                OnTriggerStay2D = Find(type, "OnTriggerStay2D", typeof(Collider2D)),
                OnTriggerExit2D = Find(type, "OnTriggerExit2D", typeof(Collider2D)),
                OnCollisionStay2D = Find(type, "OnCollisionStay2D", typeof(Collision2D)),
            };
            return cache[type] = m;
        }

        static MethodInfo Find(Type type, string name, Type arg)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (MethodInfo m in type.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == arg) return m;
                }
            return null;
        }
    }
}
