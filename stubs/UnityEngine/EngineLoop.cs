// Stand-in for the Unity engine (not Unity; written from src/'s calls): the frame loop the host drives, and Time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene and its frame loop. Nothing runs between the host's calls to Frame.
    /// </summary>
    public static class EngineLoop
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        /// <summary>
        /// Every GameObject of the scene (prefabs excluded), in creation order.
        /// </summary>
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool inEndOfFrame;

        /// <summary>
        /// One frame in the engine's order: time advances; Start for behaviours not yet started;
        /// 2D physics; Update; due invokes, then coroutines waiting on null or WaitForSeconds;
        /// LateUpdate; WaitForEndOfFrame coroutines; pending destroys; key-downs are cleared.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.time += deltaTime;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            Physics2D.Simulate(deltaTime);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled)
                    Send(b, "Update");
            foreach (Invocation i in invokes.ToArray())
                if (i.time <= Time.time && invokes.Remove(i))
                    Send(i.target, i.method);
            Resume(false);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled)
                    Send(b, "LateUpdate");
            inEndOfFrame = true;
            Resume(true);
            inEndOfFrame = false;
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o)
                    o.Kill();
            }
            Input.keysDown.Clear();
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour)
                        all.Add((MonoBehaviour)c);
            return all;
        }

        #region Messages

        /// <summary>
        /// Calls the parameterless method of that name, private ones and those of base classes
        /// included, the most derived first; nothing if there is none.
        /// </summary>
        internal static void Send(Object target, string name)
        {
            MethodInfo m;
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            if (m != null)
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Runs the routine to its next yield and notes when it may go on: null and WaitForSeconds
        /// in a later frame, WaitForEndOfFrame at the end of this frame (or the next, when yielded
        /// at the end of a frame).
        /// </summary>
        internal static void Step(Coroutine c)
        {
            bool more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            finally
            {
                if (!more)
                    Stop(x => ReferenceEquals(x, c));
            }
            if (!more)
                return;
            object y = c.routine.Current;
            c.endOfFrame = y is WaitForEndOfFrame;
            c.readyTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
            c.readyFrame = c.endOfFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.endOfFrame == endOfFrame && Time.frameCount >= c.readyFrame && Time.time >= c.readyTime)
                    Step(c);
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines)
                if (which(c))
                    c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Drops the coroutines and invokes of a destroyed component.
        /// </summary>
        internal static void Forget(Component c)
        {
            Stop(x => ReferenceEquals(x.owner, c));
            invokes.RemoveAll(i => ReferenceEquals(i.target, c));
        }

        #endregion
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }
}
