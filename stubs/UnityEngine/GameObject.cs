// Stand-in for Unity's GameObject and Transform: the scene tree, activation, components and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool activeSelf = true, wasActive, asset, keep;
        internal readonly List<Component> components = new List<Component>();
        readonly Transform own;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            own = new Transform();
            own.owner = this;
            components.Add(own);
            Engine.Register(this);
            Engine.Refresh(this);
        }

        public Transform transform { get { return own; } }

        internal bool activeInHierarchy { get { return activeSelf && (own.parent == null || own.parent.gameObject.activeInHierarchy); } }

        /// <summary>Unity 4: reads as active in the hierarchy, sets this object only.</summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { activeSelf = value; Engine.Refresh(this); }
        }

        public void SetActiveRecursively(bool state)
        {
            SetAll(this, state);
            Engine.Refresh(this);
        }

        static void SetAll(GameObject g, bool state)
        {
            g.activeSelf = state;
            foreach (Transform t in g.own.children) SetAll(t.gameObject, state);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T found) return found;
            return default(T);
        }

        /// <summary>Components of the active objects of this subtree, this object first.</summary>
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g.components) if (c is T t) found.Add(t);
            foreach (Transform child in g.own.children) Collect(child.gameObject, found, includeInactive);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            // Only whole names are compared here, so a name containing '/' never matches. Unity's
            // GameObject.Find instead walks the hierarchy along such a path.
            foreach (GameObject g in Engine.objects) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
        }
    }

    /// <summary>Plain values: world and local are the same, with no matrix math.</summary>
    public class Transform : Component
    {
        internal Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 pos, euler, scale = Vector3.one;

        internal Transform() { }

        public Vector3 position { get { return pos; } set { pos = value; } }
        public Vector3 localPosition { get { return pos; } set { pos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 eulerAngles { get { return euler; } set { euler = new Vector3(Angle(value.x), Angle(value.y), Angle(value.z)); } }
        public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }

        static float Angle(float a)
        {
            a %= 360;
            return a < 0 ? a + 360 : a;
        }

        public Transform parent
        {
            get { return up; }
            set
            {
                if (up != null) up.children.Remove(this);
                up = value;
                if (value != null) value.children.Add(this);
                Engine.Refresh(gameObject);
            }
        }

        public int GetChildCount() { return children.Count; }
        public Transform GetChild(int index) { return children[index]; }

        internal void CopyFrom(Transform other)
        {
            pos = other.pos;
            euler = other.euler;
            scale = other.scale;
        }
    }
}
