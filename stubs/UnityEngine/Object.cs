// Stand-in for the Unity engine's scene objects, written so the game's scripts run without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Only GameObjects are copied: with their children and engine components, as a root.
        public static T Instantiate<T>(T original) where T : Object
        {
            // A Component argument fails the cast to GameObject, unlike Unity, which clones the
            // component's GameObject and returns the matching component.
            return (T)(Object)(original as GameObject).Copy(original.name + "(Clone)");
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            (copy as GameObject).transform.position = position;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // A Component argument is left alone and a GameObject is removed at once, unlike
            // Unity, which destroys components too and defers destruction to the end of the frame.
            if (obj is GameObject g)
            {
                g.transform.parent = null;
                g.Remove();
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool alive = true;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Runner.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        // Engine UI and audio components are added on first use, as if the scene had them.
        public T GetComponent<T>()
        {
            if (TryGetComponent(out T found) || Array.IndexOf(Runner.AutoTypes, typeof(T)) < 0)
                return found;
            return (T)(object)AddComponent(typeof(T));
        }

        public bool TryGetComponent<T>(out T component)
        {
            foreach (Component c in comps)
                if (c is T t)
                {
                    component = t;
                    return true;
                }
            component = default;
            return false;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            comps.Add(c);
            if (type.Assembly != typeof(Object).Assembly)
                Runner.Fill(c);
            if (Runner.awaking)
                Runner.Awake(c);
            return c;
        }

        /// <summary>
        /// Inactive objects can be found here, unlike Unity, which returns only active ones.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Runner.objects.Find(o => o.tag == tag);

        public static GameObject Find(string name) => Runner.objects.Find(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in comps.ToArray())
            {
                var m = c.GetType().GetMethod(methodName, Runner.Flags);
                // A component without the method is silently skipped, unlike Unity, whose default
                // logs an error when nothing receives the message.
                if (m != null)
                    Runner.Guard(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }));
            }
        }

        internal GameObject Copy(string copyName)
        {
            var g = new GameObject(copyName) { tag = tag, activeSelf = activeSelf };
            g.transform.position = transform.position;
            foreach (Component c in comps)
                if (c.GetType().Assembly == typeof(Object).Assembly)
                    g.comps.Add(c.CopyTo(g));
            foreach (Transform child in transform.children)
                child.gameObject.Copy(child.name).transform.parent = g.transform;
            return g;
        }

        internal void Remove()
        {
            alive = false;
            Runner.objects.Remove(this);
            foreach (Transform child in transform.children)
                child.gameObject.Remove();
        }
    }

    public class Component : Object
    {
        internal bool awoke, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Engine components are copied by value; a button gets an empty onClick.
        internal Component CopyTo(GameObject g)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = g;
            if (c is Button b)
                b.onClick = new UnityEvent();
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Runner.Run(this, routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double until;
    }

    // Positions are world positions; children do not move with their parent.
    public class Transform : Component
    {
        Transform up;
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;

        public Transform parent
        {
            get => up;
            set
            {
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        // Children nobody built are made on demand, named parent.index.
        public Transform GetChild(int index)
        {
            while (children.Count <= index)
                new GameObject(name + "." + children.Count).transform.parent = this;
            return children[index];
        }
    }
}
