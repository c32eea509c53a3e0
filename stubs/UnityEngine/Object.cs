// Stand-in for Unity's Object: the base of everything the engine owns. A destroyed object (or a
// component of a destroyed GameObject) compares equal to null; Destroy takes effect at the end of the
// frame; Instantiate clones a GameObject hierarchy and points references inside it at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value ?? "";
        }

        // False once destroyed; components also die with their GameObject.
        internal virtual bool IsAlive
        {
            get { return !m_Destroyed; }
        }

        // "null" once destroyed, as Unity prints it.
        public override string ToString()
        {
            return IsAlive ? name + " (" + GetType().FullName + ")" : "null";
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || !x.IsAlive;
            bool yNull = (object)y == null || !y.IsAlive;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj != null)
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        // Keeps the target's whole root hierarchy when a level loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if ((object)go != null)
            {
                // Unity accepts only a root GameObject or a component on one, and warns and does
                // nothing otherwise; this stub instead marks the root of whatever hierarchy the
                // target is in.
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        // ---- Find ----

        // Live scene components of the type (those of active GameObjects, enabled or not), in
        // creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            // Only components are searched here, so FindObjectsOfType(typeof(GameObject)) gives an
            // empty array, whereas Unity returns the active GameObjects.
            foreach (Component c in Engine.sceneComponents)
            {
                if (type.IsInstanceOfType(c) && c.IsAlive && c.gameObject.activeInHierarchy)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        private static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The thing you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if ((object)source == null)
            {
                // An asset (material, texture, ...): a shallow copy under a new identity.
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            Transform from = source.transform;
            clone.transform.position = placed ? position : from.position;
            clone.transform.rotation = placed ? rotation : from.rotation;

            Func<Object, Object> remap = o =>
            {
                Object mapped;
                return (object)o != null && map.TryGetValue(o, out mapped) ? mapped : o;
            };
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component component = pair.Key as Component;
                if ((object)component != null && !(component is Transform))
                {
                    CopyComponent(component, (Component)pair.Value, remap);
                }
            }
            if (clone.activeInHierarchy)
            {
                Engine.Activate(clone);
            }
            return map[original];
        }

        internal virtual Object CloneAsset()
        {
            return (Object)MemberwiseClone();
        }

        // Creates the clone's GameObjects and components (constructors only, no messages).
        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.m_ActiveSelf = source.m_ActiveSelf;
            Transform t = clone.transform;
            Transform s = source.transform;
            t.AttachTo(parent);
            t.m_LocalPosition = s.m_LocalPosition;
            t.m_LocalRotation = s.m_LocalRotation;
            t.m_LocalScale = s.m_LocalScale;
            map[source] = clone;
            map[s] = t;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                }
            }
            foreach (Transform child in s.m_Children)
            {
                CloneTree(child.gameObject, t, map);
            }
            return clone;
        }

        private static void CopyComponent(Component from, Component to, Func<Object, Object> remap)
        {
            Behaviour behaviour = from as Behaviour;
            if ((object)behaviour != null)
            {
                ((Behaviour)to).m_Enabled = behaviour.m_Enabled;
            }
            if (from is MonoBehaviour)
            {
                CopySerializedFields(from, to, typeof(MonoBehaviour), remap, 0);
                return;
            }
            // A built-in: every instance field of its own types shallowly, then its own deep copy.
            for (Type type = from.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    field.SetValue(to, value is Object ? remap((Object)value) : value);
                }
            }
            to.CopyFrom(from, remap);
        }

        // Unity's serialization: public fields and [SerializeField] ones that are not readonly,
        // static or [NonSerialized], declared below stopType.
        private static void CopySerializedFields(object from, object to, Type stopType, Func<Object, Object> remap, int depth)
        {
            for (Type type = from.GetType(); type != null && type != stopType && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)
                        || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    object copy;
                    if (CopySerializedValue(field.GetValue(from), field.FieldType, remap, depth, out copy))
                    {
                        field.SetValue(to, copy);
                    }
                }
            }
        }

        // False when Unity would not serialize a value of this type (the clone keeps its default).
        private static bool CopySerializedValue(object value, Type type, Func<Object, Object> remap, int depth, out object copy)
        {
            copy = null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                copy = remap((Object)value);
                return true;
            }
            if (type.IsValueType || type == typeof(string))
            {
                copy = value;
                return true;
            }
            if (depth > 7)
            {
                return false;
            }
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || isList)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (element.IsArray || (element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    return false;
                }
                // A null array or list stays null in the clone here, whereas Unity's serializer
                // gives the clone an empty one.
                if (value == null)
                {
                    return true;
                }
                IList source = (IList)value;
                IList target = type.IsArray ? Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < source.Count; i++)
                {
                    object item;
                    if (!CopySerializedValue(source[i], element, remap, depth + 1, out item))
                    {
                        return false;
                    }
                    if (type.IsArray)
                    {
                        target[i] = item;
                    }
                    else
                    {
                        target.Add(item);
                    }
                }
                copy = target;
                return true;
            }
            bool custom = type.IsClass && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type)
                && type.IsDefined(typeof(SerializableAttribute), false)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
            if (!custom)
            {
                return false;
            }
            // A null field of such a class stays null in the clone here, whereas Unity's
            // serializer does not keep null for custom serializable classes and gives the clone a
            // new default instance.
            if (value != null)
            {
                copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopySerializedFields(value, copy, typeof(object), remap, depth + 1);
            }
            return true;
        }
    }
}
