// Stand-in for the Unity engine's GameObject: components, activation and the hierarchy walk.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        Transform m_Transform;
        bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Host.Register(this);
            foreach (Type type in components)
            {
                if (type != transformType && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        // Clone of source's own components (no children), for Instantiate.
        internal GameObject(GameObject source, Dictionary<Object, Object> map)
        {
            name = source.name;
            layer = source.layer;
            tag = source.tag;
            m_ActiveSelf = source.m_ActiveSelf;
            map[source] = this;
            foreach (Component original in source.m_Components)
            {
                var clone = (Component)ShallowCopy(original);
                clone.ResetForClone(this);
                m_Components.Add(clone);
                map[original] = clone;
                if (clone is Transform t)
                {
                    m_Transform = t;
                }
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept; Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is stored, and CompareTag only compares strings; Unity rejects tags not
        /// defined in the project, both on set and in CompareTag.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            if (value)
            {
                m_ActiveSelf = true;
                ActivateTree();
            }
            else
            {
                List<GameObject> wasActive = Tree().Where(go => go.activeInHierarchy).ToList();
                m_ActiveSelf = false;
                DeactivateTree(wasActive);
            }
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (activeInHierarchy)
            {
                component.Activate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return m_Components.Where(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            // Tree() lists objects level by level, so with several matches this can pick a
            // different component than Unity, whose documented search is depth-first.
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (GameObject go in Tree())
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    found.AddRange(go.m_Components.OfType<T>());
                }
            }
            return found.ToArray();
        }

        #endregion

        #region Find

        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity's GameObject.Find also accepts '/'-separated
            // paths through the hierarchy.
            return Host.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        #endregion

        #region Engine

        // This object and all below it, parents first.
        internal List<GameObject> Tree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].m_Transform.m_Children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        // Awake/OnEnable for every component of this tree that is now active in hierarchy.
        internal void ActivateTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (GameObject go in Tree())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        if (!c.m_Destroyed && go.activeInHierarchy)
                        {
                            c.Activate();
                        }
                    }
                }
            }
        }

        // OnDisable for every enabled component of the objects that were active in hierarchy; stops coroutines.
        static void DeactivateTree(List<GameObject> wasActive)
        {
            foreach (GameObject go in wasActive)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    c.Deactivate();
                }
            }
        }

        internal void DestroyHierarchy()
        {
            List<GameObject> tree = Tree();
            DeactivateTree(tree.Where(go => go.activeInHierarchy).ToList());
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    c.OnDestroyed();
                }
            }
            m_Transform.SetParent(null, true);
            foreach (GameObject go in tree)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
                Host.Unregister(go);
            }
        }

        #endregion
    }
}
