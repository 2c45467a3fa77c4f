// Stand-in for the Unity engine (not Unity's code): Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        internal override bool IsDestroyed { get { return destroyed || owner.IsDestroyed; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && owner.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Coroutine> routines = new List<Coroutine>();
        Action start;
        Action update;
        bool looked;

        /// <summary>
        /// Only Start and Update are looked up, once per instance; Unity also sends messages such
        /// as Awake, OnEnable and LateUpdate.
        /// </summary>
        internal void Call(bool isStart)
        {
            if (!looked)
            {
                looked = true;
                start = Find("Start");
                update = Find("Update");
            }
            if (isStart && start != null) start();
            if (!isStart && update != null) update();
        }

        Action Find(string method)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                if (m.ReturnType == typeof(IEnumerator)) return () => StartCoroutine((IEnumerator)m.Invoke(this, null));
                return (Action)Delegate.CreateDelegate(typeof(Action), this, m);
            }
            return null;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            // On an inactive object Unity logs an error and returns null; this stub returns a
            // Coroutine that never runs.
            if (!owner.activeInHierarchy) return c;
            routines.Add(c);
            Host.Step(c);
            if (!c.done) Host.coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines) c.done = true;
            routines.Clear();
        }
    }
}
