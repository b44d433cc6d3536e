// Stand-in for the Unity engine (not Unity; written from src/'s calls): Component, Behaviour, MonoBehaviour, coroutines and invokes.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>
        /// OnDestroy if it was awake, then it leaves its GameObject and reads as null.
        /// </summary>
        internal override void Kill()
        {
            MonoBehaviour m = this as MonoBehaviour;
            if (m != null && m.awoken)
                EngineLoop.Send(this, "OnDestroy");
            destroyed = true;
            gameObject.components.RemoveAll(c => ReferenceEquals(c, this));
            EngineLoop.Forget(this);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool isEnabled = true;

        /// <summary>
        /// A disabled behaviour gets no Start, Update or LateUpdate; its coroutines and invokes go on.
        /// </summary>
        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Scripts. Their message methods (Awake, Start, Update, LateUpdate, OnDestroy) and the methods
    /// named to Invoke are found by name, private ones too, the most derived class first.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        #region Invoke

        /// <summary>
        /// Calls the parameterless method of that name once time seconds have passed.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, time = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Runs the routine at once up to its first yield; null if the object is inactive, as the
        /// engine refuses then.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
                return null;
            Coroutine c = new Coroutine();
            c.owner = this;
            c.routine = routine;
            EngineLoop.coroutines.Add(c);
            EngineLoop.Step(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            EngineLoop.Stop(c => ReferenceEquals(c.owner, this));
        }

        #endregion
    }

    public class YieldInstruction
    {
    }

    /// <summary>
    /// A running routine and what it waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool endOfFrame, done;
        internal int readyFrame;
        internal float readyTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
