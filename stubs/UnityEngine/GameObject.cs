// Stand-in for Unity's GameObject and SendMessageOptions: a named, tagged object holding its
// components (a Transform first), with the active flags, AddComponent/GetComponent*, SendMessage,
// BroadcastMessage and the scene-wide Find calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private readonly Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // A prefab made by Engine.MakePrefab: outside the scene, gets no messages.
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = (Transform)Attach(new Transform());
            Engine.sceneObjects.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored as the tag in this stub, unlike Unity, which throws when the
            // tag is not defined in the project's tag list.
            set { m_Tag = value; }
        }

        /// <summary>
        /// Any integer is kept as the layer in this stub, unlike Unity, which only accepts layers 0
        /// to 31 and reports an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_Transform.m_Parent;
                return m_ActiveSelf && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // OnEnable/OnDisable (and Awake the first time) for this object and its children.
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActivationChanged(this, before);
        }

        internal Component Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            if (!m_IsAsset)
            {
                Engine.sceneComponents.Add(component);
            }
            return component;
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds the component (and those its [RequireComponent] asks for); on an active object a
        // script gets Awake at once, then OnEnable; Start comes before its first Update.
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract
                || componentType == typeof(Transform))
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new Type[] { require.m_Type0, require.m_Type1 })
                {
                    if (required != null && !required.IsAbstract && (object)GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = Attach((Component)Activator.CreateInstance(componentType, true));
            MonoBehaviour script = component as MonoBehaviour;
            if ((object)script != null && activeInHierarchy)
            {
                Engine.Awaken(script);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)c;
                }
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // The component whose class has this name.
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.GetType().Name == type || c.GetType().FullName == type)
                {
                    return c;
                }
            }
            return null;
        }

        // Depth first over this object and its children, active ones only.
        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive) where T : Component
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    found.Add((T)c);
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        // ---- Messages ----

        public void SendMessage(string methodName)
        {
            Message(methodName, false, null, SendMessageOptions.RequireReceiver, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Message(methodName, true, value, SendMessageOptions.RequireReceiver, false);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Message(methodName, false, null, options, false);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Message(methodName, true, value, options, false);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            Message(methodName, false, null, options, true);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            Message(methodName, true, parameter, options, true);
        }

        private void Message(string methodName, bool hasValue, object value, SendMessageOptions options, bool broadcast)
        {
            if (!Deliver(methodName, hasValue, value, broadcast) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError((broadcast ? "BroadcastMessage " : "SendMessage ") + methodName + " has no receiver!");
            }
        }

        // Calls the method on every script of this object (enabled or not); a broadcast goes on
        // down the active children.
        private bool Deliver(string methodName, bool hasValue, object value, bool broadcast)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if ((object)script != null && script.IsAlive && Engine.CallMessage(script, methodName, hasValue, value))
                {
                    received = true;
                }
            }
            if (broadcast)
            {
                foreach (Transform child in m_Transform.m_Children.ToArray())
                {
                    if (child.gameObject.m_ActiveSelf && child.gameObject.Deliver(methodName, hasValue, value, true))
                    {
                        received = true;
                    }
                }
            }
            return received;
        }

        // ---- Scene-wide search (active scene objects only) ----

        // By name, or by path ("Parent/Child"; a leading '/' means the first name is a root).
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in Engine.sceneObjects)
            {
                if (go.name != first || !go.activeInHierarchy || (rootOnly && (object)go.m_Transform.m_Parent != null))
                {
                    continue;
                }
                if (slash < 0)
                {
                    return go;
                }
                Transform found = go.m_Transform.Find(path.Substring(slash + 1));
                if ((object)found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// for an undefined tag; FindWithTag above inherits this, returning null instead of
        /// throwing.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.sceneObjects)
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
