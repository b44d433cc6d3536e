// Stand-in for the Unity engine (not Unity; written from src/'s calls): GameObject, its components and activation.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// A scene object: its transform is the first component. Created objects join the scene at once;
    /// a prefab leaves it through Resources.Register.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, asset;
        public int layer;

        public Transform transform { get; private set; }

        /// <summary>
        /// typeof(RectTransform) among the types makes the transform a RectTransform; the others are
        /// added as components.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            EngineLoop.objects.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        #region Activation

        public bool activeSelf { get { return active; } }

        /// <summary>
        /// Active itself and all its parents, and in the scene (prefabs never are).
        /// </summary>
        public bool activeInHierarchy
        {
            get { return !asset && !destroyed && active && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating runs Awake on components that have not had it; deactivating stops the
        /// coroutines of every behaviour below.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
                Wake();
            else if (was && !activeInHierarchy)
                EngineLoop.Stop(c => c.owner.transform.IsUnder(transform));
        }

        /// <summary>
        /// Awake on every behaviour not yet awake, here and below, while they are active in the
        /// hierarchy.
        /// </summary>
        internal void Wake()
        {
            foreach (Component c in components.ToArray())
            {
                if (!activeInHierarchy)
                    return;
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && !m.awoken)
                {
                    m.awoken = true;
                    EngineLoop.Send(m, "Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray())
                if (activeInHierarchy)
                    child.gameObject.Wake();
        }

        #endregion

        #region Components

        /// <summary>
        /// Runs the constructor, makes the null UnityEvent fields, and calls Awake at once when the
        /// object is active in the hierarchy.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
                return MakeRectTransform();
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            foreach (System.Reflection.FieldInfo f in SerializedFields(type))
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null && activeInHierarchy)
            {
                m.awoken = true;
                EngineLoop.Send(m, "Awake");
            }
            return c;
        }

        /// <summary>
        /// Swaps the plain transform for a RectTransform in the same place of the hierarchy.
        /// </summary>
        RectTransform MakeRectTransform()
        {
            RectTransform rt = transform as RectTransform;
            if (rt != null)
                return rt;
            Transform old = transform;
            rt = new RectTransform();
            rt.gameObject = this;
            rt.parentTransform = old.parentTransform;
            if (!(rt.parentTransform is null))
                rt.parentTransform.children[rt.parentTransform.ChildIndex(old)] = rt;
            foreach (Transform child in old.children)
            {
                child.parentTransform = rt;
                rt.children.Add(child);
            }
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.localPosition = old.localPosition;
            components[0] = rt;
            transform = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T)
                    found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>
        /// Depth first from this object; inactive objects are skipped unless asked for.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in components)
                if (c is T)
                    found.Add((T)(object)c);
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        #endregion

        /// <summary>
        /// OnDestroy on every awake behaviour here and below, then all of it reads as null and leaves
        /// its parent and the scene.
        /// </summary>
        internal override void Kill()
        {
            List<Component> all = new List<Component>();
            Collect(all, true);
            foreach (Component c in all)
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
                    EngineLoop.Send(c, "OnDestroy");
            transform.Attach(null);
            foreach (Component c in all)
            {
                c.destroyed = c.gameObject.destroyed = true;
                EngineLoop.Forget(c);
            }
            EngineLoop.objects.RemoveAll(g => g.destroyed);
        }
    }
}
