// Stand-in for the Unity engine (not Unity's code): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
            foreach (Type type in componentTypes) AddComponent(type);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } internal set { active = value; } }
        public bool activeInHierarchy
        {
            get { return active && !IsDestroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active && !value) Host.StopCoroutinesUnder(this);
            active = value;
        }

        void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// No Awake or OnEnable is called here; Unity calls them at once when the object is active.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        /// <summary>
        /// A tag nobody set gives null here; Unity throws for a tag not defined in its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Host.objects)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
