// Stand-in for Unity's UnityEngine.GameObject (engine stand-in; see README).
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, typeof(Transform)) { }

        public GameObject(string name, params Type[] components) : this(name, false, typeof(Transform))
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = (Transform)Component.Create(transformType, this);
            m_Components.Add(m_Transform);
            if (!asset) Lifecycle.Register(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        /// <summary>
        /// Any int is stored, whereas Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        bool ParentActive => m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy;

        internal bool IsLive => !m_IsAsset && !m_Destroyed;

        public string tag
        {
            get => m_Tag;
            // Any non-empty string is accepted as the tag here, while Unity throws for a tag that
            // is not defined in the Tag Manager.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (before != activeInHierarchy && IsLive) Lifecycle.PropagateActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => AddComponentInternal(componentType, true);

        internal Component AddComponentInternal(Type type, bool runMessages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: invalid component type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
                    m_Transform.ReplaceWith((Transform)Component.Create(typeof(RectTransform), this));
                return type.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponentInternal(t, runMessages);
            // DisallowMultipleComponent is not checked, so a second copy of such a component is
            // added. Unity refuses it, logs an error and returns null.
            var c = Component.Create(type, this);
            if (c == null) return null;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Lifecycle.RegisterBehaviour(mb);
                if (runMessages) Lifecycle.Awaken(mb);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in m_Components)
                if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }

        public T[] GetComponents<T>() => Cast<T>(GetComponents(typeof(T)));

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, ParentActive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, ParentActive, list, false);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        static void Collect(GameObject go, Type type, bool includeInactive, bool parentActive, List<Component> list, bool firstOnly)
        {
            bool active = parentActive && go.m_ActiveSelf;
            if (!includeInactive && !active) return;
            foreach (var c in go.m_Components)
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                    if (firstOnly) return;
                }
            foreach (var child in go.m_Transform.m_Children)
            {
                Collect(child.gameObject, type, includeInactive, active, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        static T[] Cast<T>(Component[] items)
        {
            var result = new T[items.Length];
            for (int i = 0; i < items.Length; i++) result[i] = (T)(object)items[i];
            return result;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (!name.Contains("/"))
            {
                foreach (var go in Lifecycle.LiveObjects())
                    if (go.name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            var trimmed = name.TrimStart('/');
            int slash = trimmed.IndexOf('/');
            string first = slash < 0 ? trimmed : trimmed.Substring(0, slash);
            string rest = slash < 0 ? "" : trimmed.Substring(slash + 1);
            foreach (var go in Lifecycle.LiveObjects())
            {
                if (go.name != first || (rootOnly && go.m_Transform.m_Parent != null)) continue;
                var t = rest.Length == 0 ? go.m_Transform : go.m_Transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object carries gives an empty array here, while Unity throws when the
            // tag is not defined in the Tag Manager.
            var list = new List<GameObject>();
            foreach (var go in Lifecycle.LiveObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
