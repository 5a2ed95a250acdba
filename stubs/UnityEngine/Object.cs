// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objectName;

        public string name
        {
            get
            {
                return this is Component c ? c.gameObject.objectName : objectName;
            }
            set
            {
                // Set on a component, the name is stored on the component, which the getter never
                // reads; in Unity it renames the component's game object.
                objectName = value;
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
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

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            Host.ScheduleDestroy(obj, t);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Host.CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.WakeNew();
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isPrefab;

        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get
            {
                return this;
            }
        }

        public bool activeSelf
        {
            get
            {
                return activeSelfValue;
            }
        }

        /// <summary>Host side: a new, active, untagged object in the scene.</summary>
        public GameObject(string name)
        {
            objectName = name;
            transform = new Transform();
            Attach(transform);
            Host.Register(this);
        }

        /// <summary>Active in the hierarchy: it and every parent are active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                return !t.gameObject.isPrefab && !destroyed;
            }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>Host side; a RectTransform takes the place of the Transform, as in Unity.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            if (component is RectTransform rect)
            {
                components.Remove(transform);
                rect.SetParent(transform.parent);
                foreach (Transform child in transform.children.ToArray())
                {
                    child.SetParent(rect);
                }
                transform.SetParent(null);
                transform = rect;
            }
            Attach(component);
            Host.WakeNew();
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            if (!value)
            {
                Host.Deactivated();
            }
            else
            {
                Host.WakeNew();
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (c.GetType().Name == type && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>The first active object in the scene with that name.</summary>
        public static GameObject Find(string name)
        {
            // Only a whole name matches here; Unity also accepts a path of names joined by
            // slashes.
            foreach (GameObject g in Host.Objects())
            {
                if (g.name == name && g.activeInHierarchy)
                {
                    return g;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }

        /// <summary>
        /// There is no setter here; in Unity, setting a component's tag sets the tag of its game
        /// object.
        /// </summary>
        public string tag
        {
            get
            {
                return gameObject.tag;
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get
            {
                return enabledValue;
            }
            set
            {
                if (enabledValue != value)
                {
                    enabledValue = value;
                    if (!value)
                    {
                        Physics2D.Removed();
                    }
                }
            }
        }

        internal bool IsActiveAndEnabled
        {
            get
            {
                return enabledValue && !destroyed && gameObject.activeInHierarchy && gameObject.InScene;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.stopped = true;
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = new Vector3(1, 1, 1);

        public Transform parent
        {
            get
            {
                return parentValue;
            }
        }

        /// <summary>Host side: makes this a child of parent, keeping the local values.</summary>
        public void SetParent(Transform parent)
        {
            // Unity's one-argument SetParent keeps the world position and changes the local
            // values; this one keeps the local values, so the object moves in world space.
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public Vector3 localPosition
        {
            get
            {
                return localPositionValue;
            }
            set
            {
                localPositionValue = value;
            }
        }

        public Vector3 localScale
        {
            get
            {
                return localScaleValue;
            }
            set
            {
                localScaleValue = value;
            }
        }

        public Quaternion localRotation
        {
            get
            {
                return localRotationValue;
            }
            set
            {
                localRotationValue = value;
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentValue == null)
                {
                    return localPositionValue;
                }
                Vector3 s = parentValue.LossyScale;
                Vector3 p = localPositionValue;
                return parentValue.position + parentValue.rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
            }
            set
            {
                if (parentValue == null)
                {
                    localPositionValue = value;
                    return;
                }
                Vector3 s = parentValue.LossyScale;
                Vector3 p = Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position);
                localPositionValue = new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get
            {
                return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            }
            set
            {
                localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
            }
        }

        public Vector3 eulerAngles
        {
            get
            {
                return rotation.eulerAngles;
            }
        }

        internal Vector3 LossyScale
        {
            get
            {
                Vector3 s = localScaleValue;
                return parentValue == null ? s : Vector3.Scale(parentValue.LossyScale, s);
            }
        }

        /// <summary>
        /// Only a direct child's whole name matches here; Unity also accepts a slash-separated path
        /// into deeper children.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform child in children)
            {
                if (child.gameObject.name == n && !child.destroyed)
                {
                    return child;
                }
            }
            return null;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
