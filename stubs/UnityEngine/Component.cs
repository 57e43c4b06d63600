// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: messages and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return m_GameObject.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        // Called when the object becomes active in hierarchy (or the component is added to an active one).
        internal virtual void Activate()
        {
        }

        // Called when the object stops being active in hierarchy.
        internal virtual void Deactivate()
        {
        }

        internal virtual void DestroyComponent()
        {
            if (m_GameObject.activeInHierarchy)
            {
                Deactivate();
            }
            OnDestroyed();
            m_GameObject.m_Components.Remove(this);
            m_Destroyed = true;
        }

        internal virtual void OnDestroyed()
        {
        }

        internal virtual void ResetForClone(GameObject owner)
        {
            m_GameObject = owner;
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_EnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_Destroyed || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    Activate();
                }
                else if (m_EnableCalled)
                {
                    m_EnableCalled = false;
                    Send("OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_EnableCalled && !m_Destroyed; }
        }

        internal override void Activate()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Send("Awake");
            }
            if (m_Enabled && !m_EnableCalled && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                m_EnableCalled = true;
                Send("OnEnable");
            }
        }

        internal override void Deactivate()
        {
            if (m_EnableCalled)
            {
                m_EnableCalled = false;
                Send("OnDisable");
            }
        }

        internal override void OnDestroyed()
        {
            if (m_Awoken)
            {
                Send("OnDestroy");
            }
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            m_Awoken = false;
            m_EnableCalled = false;
        }

        internal virtual object Send(string message, params object[] args)
        {
            return null;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        internal override object Send(string message, params object[] args)
        {
            return Messages.Send(this, message, args);
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            StopAllCoroutines();
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            m_Started = false;
        }

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines.Of(this))
            {
                c.Stop();
            }
        }

        #endregion
    }
}
