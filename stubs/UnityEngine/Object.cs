// Stands in for Unity (UnityEngine): scene objects, components and the messages that Unity sends
// them. Unity can't run here; this is a plain replacement with what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null and tests false.
        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals compares references only, so a destroyed object's Equals(null) is false here. In
        /// Unity it is true, as with ==.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>
        /// Copies the object's GameObject with its components and children: public fields and the
        /// engine's own state carry over (references inside the copy point into the copy), private
        /// script fields start fresh. The copy stands at the scene root where the original stood.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(null, map);
            foreach (var pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            Engine.Wake(copy);
            return (T)map[original];
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || t.Assembly == typeof(Object).Assembly))
                        continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        value = mapped;
                    f.SetValue(to, value);
                }
        }

        /// <summary>
        /// Destruction happens at once here. Unity destroys the object after the current Update
        /// loop, so until then it still tests true.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                go.DestroyTree();
            }
            else
            {
                var c = (Component)obj;
                c.gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal bool m_active = true;
        internal bool m_prefab;
        internal readonly List<Component> m_components = new List<Component>();

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
            Engine.s_objects.Add(this);
        }

        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Deactivating calls no OnDisable here, while Unity calls it on the object's scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            m_active = value;
            if (value)
                Engine.Wake(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in m_components)
                if (c is T found)
                    return found;
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds a component; as Unity's serializer does, its null public lists, arrays and strings start empty.</summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            Attach(c);
            Engine.Wake(this);
            return c;
        }

        /// <summary>Calls the named method on every script of this object, with the value where it takes one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour b)
                    Engine.Call(b, methodName, value);
        }

        void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.m_active = m_active;
            copy.transform.parent = parent;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in m_components)
                if (c != transform)
                {
                    var cc = (Component)Activator.CreateInstance(c.GetType());
                    copy.Attach(cc);
                    map[c] = cc;
                }
            foreach (Transform child in transform)
                child.gameObject.CopyTree(copy.transform, map);
            return copy;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform)
                child.gameObject.DestroyTree();
            foreach (Component c in m_components)
                c.m_destroyed = true;
            m_destroyed = true;
            Engine.s_objects.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;

        /// <summary>Calls the named method of this script after the given seconds of play.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.s_invokes.Add(new Engine.Timer { target = this, method = methodName, time = Engine.s_time + time });
        }
    }

    /// <summary>
    /// Position, angles and scale relative to the parent. Plainly: a parent's position adds to its
    /// children's, and a rotation adds its angles to the Euler angles about each axis.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Vector3 m_localPosition;
        private Vector3 m_localEulerAngles;
        private Vector3 m_localScale = new Vector3(1, 1, 1);
        [NonSerialized] private Transform m_parent;
        [NonSerialized] private List<Transform> m_children = new List<Transform>();

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (m_parent != null)
                    m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null)
                    value.m_children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return m_localEulerAngles; }
            set { m_localEulerAngles = new Vector3(Angle(value.x), Angle(value.y), Angle(value.z)); }
        }

        static float Angle(float a) { return (a % 360 + 360) % 360; }

        /// <summary>
        /// relativeTo is ignored in this stub. Unity turns about the world or the local axes as it
        /// says.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            localEulerAngles = localEulerAngles + eulers;
        }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
    }
}
