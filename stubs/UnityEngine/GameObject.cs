// Stand-in for UnityEngine.GameObject: components, activation, tags, layers and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool dontDestroyOnLoad;
        bool m_Active = true;
        string m_Tag = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, unlike Unity, where layer is a property that only
        /// accepts 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine.Register(this);
            if (withTransform) AttachRaw(typeof(Transform));
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.m_Active) return false;
                return true;
            }
        }

        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }

        public void SetActive(bool value)
        {
            if (destroyed || m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was == activeInHierarchy) return;
            if (value) Engine.Activate(this);
            else Engine.Deactivate(this);
        }

        internal void CopyStateFrom(GameObject src)
        {
            m_Active = src.m_Active;
            m_Tag = src.m_Tag;
            layer = src.layer;
        }

        /// <summary>Adds a component without any message (used while building and copying).</summary>
        internal Component AttachRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Register(c);
            return c;
        }

        internal Component ReplaceTransform(Type type)
        {
            if (components.Count > 0 && components[0].GetType() == type) return components[0];
            Transform old = components.Count > 0 ? (Transform)components[0] : null;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.go = this;
            Engine.Register(t);
            if (old != null)
            {
                t.TakeOver(old);
                old.destroyed = true;
                components[0] = t;
            }
            else components.Insert(0, t);
            return t;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// DisallowMultipleComponent is never checked in this stub, so a second component of such a
        /// type is always added, unlike Unity, which refuses it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = AttachRaw(type);
            if (activeInHierarchy) Engine.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, true, includeInactive);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        internal void Collect<T>(List<T> list, bool children, bool includeInactive)
        {
            if (destroyed || (children && !includeInactive && !activeInHierarchy)) return;
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            if (!children) return;
            foreach (Transform child in transform.children) child.gameObject.Collect(list, true, includeInactive);
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.GameObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rooted || t.parent == null)) return go;
            }
            return null;
        }

        /// <summary>
        /// Any tag string is accepted in this stub, and one that was never defined just finds
        /// nothing and gives null, unlike Unity, which throws a UnityException for an undefined
        /// tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.GameObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

    }
}
