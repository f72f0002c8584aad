// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// plain C# objects kept by the Host loop; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            // The type is given by its bare name, as in "Cube (GameObject)", whereas Unity's own
            // ToString includes the namespace, as in "Cube (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static Object Instantiate(Object original)
        {
            // This overload of the stub clones only a GameObject. Unity also accepts a component:
            // it clones that component's object and returns the copy's matching component.
            GameObject go = original as GameObject;
            return Host.Instantiate(go, go.transform.position, go.transform.rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Host.Instantiate((GameObject)original, position, rotation, null);
        }

        public static void Destroy(Object obj)
        {
            Host.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // The stub marks the root, so a child passed in keeps its whole hierarchy across
            // loads. Unity only logs a warning for an object that is not a root and keeps nothing.
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return Host.Findable(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Findable(typeof(T)).Cast<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;
        internal bool asset;
        internal bool pending;
        internal bool awake;    // its components have had the activation calls
        readonly Transform tform;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tform = new Transform();
            Attach(tform);
            Host.Created(this);
        }

        public Transform transform
        {
            get { return tform; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeFlag && (tform.parent == null || tform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeFlag = value;
            Host.UpdateActivation(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Host.FillSerialized(c);
            Attach(c);
            Host.ComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.destroyed).ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Like Unity, only active objects are searched (this one and its children).
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Component
        {
            if (!activeInHierarchy)
                return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in tform.children.ToArray())
                child.gameObject.Collect(found);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T GetComponent<T>() where T : Component
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return go.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return go.GetComponentsInChildren<T>();
        }

        // The Unity 4 shortcuts.
        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Light light
        {
            get { return GetComponent<Light>(); }
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                Host.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity's attribute also has two- and three-type constructors that fill m_Type1 and
        /// m_Type2. This stub takes one type only.
        /// </summary>
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute
    {
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped here. Unity's attribute keeps it in its componentMenu property.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }

    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here. Unity's attribute keeps them in its public min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
