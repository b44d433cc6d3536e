// Stand-in for the Unity engine (not Unity; written from src/'s calls): Object, its null semantics, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and converts to
    /// false, while the C# reference lives on.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        #region Null semantics

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            Object other = o as Object;
            return other is null ? o is null && destroyed : this == other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region Destroy and find

        /// <summary>
        /// Takes effect at the end of the frame: OnDestroy runs, then the object reads as null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj && !EngineLoop.toDestroy.Exists(o => ReferenceEquals(o, obj)))
                EngineLoop.toDestroy.Add(obj);
        }

        internal virtual void Kill()
        {
            destroyed = true;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the object through a scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Components of the type on active objects of the scene.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            // Only components are searched, so here a GameObject type finds nothing, unlike Unity,
            // which returns the active GameObjects.
            foreach (GameObject go in EngineLoop.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T)
                            found.Add((T)(Object)c);
            return found.ToArray();
        }

        #endregion

        #region Instantiate

        /// <summary>
        /// Copies the original's whole GameObject hierarchy into the scene (see CONTRACT.md): new
        /// components, serialized fields copied, references into the hierarchy remapped, then Awake.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            // Anything but a GameObject is cast to Component, so here a Material or other
            // non-component asset throws, unlike Unity, which clones any Object.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<object, Object> map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            copy.Wake();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType());
            go.active = source.activeSelf;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyFrom(source.transform);
            if (!(parent is null))
                go.transform.Attach(parent);
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = go;
                    go.components.Add(n);
                    map[c] = n;
                }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// The fields the engine would serialize: public or [SerializeField], not readonly, not
        /// [NonSerialized], not delegates. Engine bases up to Component are included.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object source, object copy, Dictionary<object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(copy, CopyValue(f.GetValue(source), map));
        }

        internal static object CopyValue(object v, Dictionary<object, Object> map)
        {
            Object o = v as Object, mapped;
            if (!(o is null))
                return map.TryGetValue(o, out mapped) ? mapped : o;
            if (v is UnityEventBase)
                return ((UnityEventBase)v).Copy(map);
            Array array = v as Array;
            if (array != null)
            {
                Array n = (Array)array.Clone();
                for (int i = 0; i < n.Length; i++)
                    n.SetValue(CopyValue(array.GetValue(i), map), i);
                return n;
            }
            IList list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                    n.Add(CopyValue(item, map));
                return n;
            }
            // Any other reference comes back as the same instance, so here a [Serializable] class
            // in a field is shared with the original, unlike Unity, which gives the clone its own
            // copy.
            return v;
        }

        #endregion
    }

    #region Attributes

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    #endregion
}
