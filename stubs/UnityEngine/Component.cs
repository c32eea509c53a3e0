// Stand-in for Unity's Component (everything attached to a GameObject) and
// MissingComponentException. Its lookups and messages go to the GameObject; EngineTick and CopyFrom
// are the engine's hooks for the built-in components.
using System;

namespace UnityEngine
{
    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return (object)m_GameObject != null ? m_GameObject.transform : null; }
        }

        internal override string GetName()
        {
            return (object)m_GameObject != null ? m_GameObject.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if ((object)m_GameObject != null)
            {
                m_GameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        // A component dies with its GameObject (and one never attached counts as dead, as in Unity).
        internal override bool IsAlive
        {
            get { return !m_Destroyed && (object)m_GameObject != null && !m_GameObject.m_Destroyed; }
        }

        // Once per frame for each component of an active GameObject (Behaviours only while enabled).
        internal virtual void EngineTick()
        {
        }

        // After Instantiate created this clone and copied source's fields shallowly (references
        // inside the cloned hierarchy remapped): a built-in deep-copies its own state here.
        internal virtual void CopyFrom(Component source, Func<Object, Object> remap)
        {
        }

        public T GetComponent<T>() where T : Component
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            m_GameObject.BroadcastMessage(methodName, options);
        }
    }
}
