// Stand-in for the Unity engine's Object (identity, null-on-destroy, Destroy, Instantiate) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        internal bool m_Destroyed;
        internal int m_InstanceId = ++s_NextId;
        string m_Name = "";

        public string name
        {
            get { return this is Component c && c.m_GameObject is not null ? c.m_GameObject.name : m_Name; }
            set
            {
                if (this is Component c && c.m_GameObject is not null)
                {
                    c.m_GameObject.name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        static bool IsAlive(Object o)
        {
            return o is not null && !o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a);
            bool aliveB = IsAlive(b);
            if (!aliveA || !aliveB)
            {
                return !aliveA && !aliveB;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        #region Destroy

        public static void Destroy(Object obj)
        {
            // The object is destroyed before this call returns, whereas Unity's Destroy waits
            // until the end of the current frame, so code that checks the object right afterwards
            // sees it as destroyed here but still alive in Unity.
            DestroyImmediate(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            // A zero or negative delay destroys the object at once, whereas Unity still defers
            // destruction to the end of the frame.
            if (t <= 0f)
            {
                DestroyImmediate(obj);
            }
            else
            {
                Host.DestroyLater(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    go.DestroyHierarchy();
                    break;
                case Transform:
                    Debug.LogWarning("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    c.DestroyComponent();
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        /// <summary>
        /// Nothing happens here, whereas Unity moves the object's root into a separate scene so
        /// that it survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Host.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, (position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, (position, rotation));
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, null);
        }

        static readonly MethodInfo s_MemberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object ShallowCopy(Object original)
        {
            var copy = (Object)s_MemberwiseClone.Invoke(original, null);
            copy.m_InstanceId = ++s_NextId;
            copy.m_Destroyed = false;
            return copy;
        }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? placement)
        {
            if (!IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                // Any object other than a GameObject or component is copied with a memberwise
                // clone, so reference fields such as arrays and lists are shared with the
                // original, whereas Unity gives the copy its own copies of its serialized fields.
                Object copy = ShallowCopy(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(sourceRoot, map);
            root.name = sourceRoot.name + "(Clone)";
            foreach (Object clone in map.Values)
            {
                if (clone is Component c)
                {
                    RemapFields(c, map);
                }
            }

            Transform t = root.transform;
            if (placement.HasValue)
            {
                t.SetParent(parent, false);
                t.position = placement.Value.position;
                t.rotation = placement.Value.rotation;
            }
            else
            {
                t.SetParent(parent, worldPositionStays);
            }
            foreach (GameObject go in map.Values.OfType<GameObject>())
            {
                Host.Register(go);
            }
            root.ActivateTree();
            return map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source, map);
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childClone = CloneObjects(child.gameObject, map);
                childClone.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childClone.transform);
            }
            return go;
        }

        static void RemapFields(Component clone, Dictionary<Object, Object> map)
        {
            for (Type type = clone.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool gameType = type.Assembly != typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(clone);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        field.SetValue(clone, mapped);
                    }
                    else if (gameType && value is Array array)
                    {
                        var copy = (Array)array.Clone();
                        RemapItems(copy, map);
                        field.SetValue(clone, copy);
                    }
                    else if (gameType && value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType(), list);
                        RemapItems(copy, map);
                        field.SetValue(clone, copy);
                    }
                }
            }
        }

        // Arrays and lists of the clone get their own copy, their items pointed at clones too.
        static void RemapItems(IList items, Dictionary<Object, Object> map)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is Object o && map.TryGetValue(o, out Object mapped))
                {
                    items[i] = mapped;
                }
            }
        }

        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
