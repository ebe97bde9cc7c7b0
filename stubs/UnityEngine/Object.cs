// Stand-in for Unity's engine (UnityEngine): the object model — Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string m_Name;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // As in Unity, a destroyed object compares equal to null and tests false.
        private static bool Dead(Object o)
        {
            return o is null || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // Plain reference identity, unlike the == operator above. A destroyed object does not
            // Equals null here, whereas Unity's Equals uses the same destroyed-is-null comparison
            // as ==.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return EngineLoop.Clone(original, null);
        }

        // Rotation is not modelled: the copy keeps the original's angles.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return EngineLoop.Clone(original, position);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            EngineLoop.Destroy(obj, t);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();   // comps[0] is the transform
        internal bool active = true;
        internal bool isAsset;   // a prefab or placeholder: outside the scene, gets no messages

        /// <summary>
        /// Any string is accepted here, whereas Unity's tag setter throws for a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public Transform transform { get; private set; }

        // Listing typeof(RectTransform) gives the object a RectTransform (UI objects).
        public GameObject(string name = "GameObject", params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false)
        {
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = (Transform)Attach(rect ? new RectTransform() : new Transform());
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = EngineLoop.Live(this);
            active = value;
            EngineLoop.ActiveChanged(this, was);
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        // Also finds a component by a base class or an interface it implements.
        public T GetComponent<T>()
        {
            foreach (Component c in comps)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// The new() constraint is extra: Unity's AddComponent&lt;T&gt; needs only T : Component.
        /// Its AddComponent(Type) overload is also public in Unity, not internal as here.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is MonoBehaviour b && EngineLoop.Live(this))
            {
                EngineLoop.Wake(b);
            }
            return c;
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            EngineLoop.InitSerializedFields(c);
            if (!isAsset)
            {
                EngineLoop.Register(c);
            }
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        // A component shares its object's name.
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (this is MonoBehaviour b && b.awoken && EngineLoop.Live(gameObject))
                {
                    EngineLoop.SetEnabled(b, value);
                }
            }
        }
    }

    // Messages (Awake, OnEnable, Start, Update, ...) are found by name; see EngineLoop.
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started, pauseSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int wakeFrame;
        internal double wakeTime;
        internal double realWakeTime;
        internal bool done;
    }

    // Waits in scaled game time.
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Waits in unscaled time: it runs on while timeScale is 0.
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }
}
