// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour and the script attributes): components, messages found by name, the life cycle,
// Instantiate, Destroy and the Find calls. Engine.cs runs the frames that drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.m_Name : m_Name;
            set
            {
                if (this is Component c) c.gameObject.m_Name = value; else m_Name = value;
            }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, where Unity's ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Clones the original's whole hierarchy, copies the serialized fields (pointing those that
        /// reference the original hierarchy at the clones), then wakes the clones.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, null, map);
            clone.m_Name = source.m_Name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopySerializedFields(component, (Component)pair.Value, map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            else
            {
                clone.m_Scene = Engine.DefaultScene;
            }
            foreach (Object o in map.Values)
            {
                if (o is GameObject go) Engine.Refresh(go);
            }
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.m_Name, parent == null ? null : parent.gameObject.sceneState);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.transform.m_Parent = parent;
            parent?.m_Children.Add(clone.transform);
            clone.transform.m_LocalPosition = source.transform.m_LocalPosition;
            clone.transform.m_LocalRotation = source.transform.m_LocalRotation;
            clone.transform.m_LocalScale = source.transform.m_LocalScale;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.m_Components.Skip(1))
            {
                Component copy = clone.CreateComponent(component.GetType());
                if (component is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[component] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneHierarchy(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly fields pass this filter and are copied, though Unity does not
                    // serialize them.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static void CopySerializedFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                // Values that are neither Unity objects nor lists are copied as they stand. A
                // field holding a serializable class instance therefore ends up shared by the
                // original and the clone, where Unity's Instantiate gives the clone its own copy.
                // List elements are shared the same way.
                object value = f.GetValue(from);
                if (value is Object o && map.TryGetValue(o, out Object mapped))
                {
                    value = mapped;
                }
                else if (value is IList list && f.FieldType != typeof(string) && (f.FieldType.IsArray || f.FieldType.IsGenericType))
                {
                    IList copy = f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), list.Count) : (IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < list.Count; i++)
                    {
                        object item = list[i] is Object io && map.TryGetValue(io, out Object mappedItem) ? mappedItem : list[i];
                        if (copy.IsFixedSize) copy[i] = item; else copy.Add(item);
                    }
                    value = copy;
                }
                f.SetValue(to, value);
            }
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);

        /// <summary>
        /// Takes effect at the end of the frame, or at the end of the frame in which the delay in
        /// scaled seconds has passed.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            if (t > 0)
            {
                Engine.s_TimedDestroys.Add((obj, t));
            }
            else
            {
                Engine.s_PendingDestroys.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Live components on active objects in loaded scenes, the most recently loaded scene first.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            List<T> found = new List<T>();
            for (int i = Engine.s_Loaded.Count - 1; i >= 0; i--)
            {
                foreach (GameObject go in Engine.s_Objects)
                {
                    if (go.sceneState == Engine.s_Loaded[i] && go.activeInHierarchy)
                    {
                        found.AddRange(go.m_Components.OfType<T>());
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal Engine.SceneState m_Scene;

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag not defined in the project
        /// is set. The layer likewise takes any int, where Unity accepts only 0 to 31.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, Engine.DefaultScene)
        {
        }

        internal GameObject(string name, Engine.SceneState scene)
        {
            m_Name = name;
            m_Scene = scene;
            m_Components.Add(new Transform { m_GameObject = this });
            Engine.s_Objects.Add(this);
        }

        public Transform transform => (Transform)m_Components[0];

        /// <summary>
        /// The scene of the root object; null for a prefab.
        /// </summary>
        internal Engine.SceneState sceneState => transform.root.gameObject.m_Scene;

        public SceneManagement.Scene scene => new SceneManagement.Scene { m_State = sceneState };

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value)
            {
                m_ActiveSelf = value;
                foreach (Transform t in transform.Hierarchy())
                {
                    Engine.Refresh(t.gameObject);
                }
            }
        }

        internal Component CreateComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (f.GetValue(component) == null && !f.FieldType.IsAbstract && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    object value = f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0)
                        : f.FieldType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(f.FieldType) : null;
                    f.SetValue(component, value);
                }
            }
            m_Components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Wakes the component at once when the object is active in a loaded scene.
        /// </summary>
        public Component AddComponent(Type type)
        {
            // Types named by RequireComponent are not added here, unlike Unity, which adds them
            // along with the component.
            Component component = CreateComponent(type);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.Hierarchy().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.m_Components.OfType<T>()).ToArray();

        /// <summary>
        /// Calls the named method on every script of this object, whether or not it is active.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // No error is logged when no script has the method, unlike Unity's default, which
            // requires a receiver.
            foreach (MonoBehaviour behaviour in m_Components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Send(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awake;
        internal bool m_Live;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                // Inactive objects are searched too, whereas Unity's GetComponentInParent by
                // default skips components on inactive objects.
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        internal virtual bool IsEnabled => true;
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                m_Enabled = value;
                Engine.Refresh(gameObject);
            }
        }

        internal override bool IsEnabled => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool m_Started;

        /// <summary>
        /// Runs the routine at once up to its first yield; Engine resumes it after each Update, or
        /// after the next physics step when it yields a WaitForFixedUpdate.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { m_Owner = this, m_Routine = routine, m_Frame = Time.frameCount };
            // On an inactive object the routine never runs and nothing is logged, where Unity
            // reports an error that the coroutine could not be started.
            if (coroutine.Step())
            {
                Engine.s_Coroutines.Add(coroutine);
            }
            return coroutine;
        }

        /// <summary>
        /// The method of that name on the most derived class that declares one, of any access.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (!s_Messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                s_Messages[(type, name)] = method;
            }
            return method;
        }

        internal void Send(string name, object argument = null)
        {
            MethodInfo method = FindMessage(GetType(), name);
            if (method != null)
            {
                Engine.Guard(() => method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument }));
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal int m_Frame;

        internal bool WaitsForFixedUpdate => m_Routine.Current is WaitForFixedUpdate;

        /// <summary>
        /// False once the routine has ended, thrown, or its owner is gone or inactive.
        /// </summary>
        internal bool Step()
        {
            if (m_Owner == null || !m_Owner.gameObject.activeInHierarchy)
            {
                return false;
            }
            bool more = false;
            Engine.Guard(() => more = m_Routine.MoveNext());
            return more;
        }
    }

    public class WaitForFixedUpdate
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
