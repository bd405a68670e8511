// Stand-in for the Unity engine's object model (no engine here): objects, game objects, components,
// behaviours and transforms, run by the small runtime in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public Object() { objectName = GetType().Name; }
        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in the engine, a destroyed object compares equal to null.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Engine.DestroyNow(obj); }
        public static void DestroyObject(Object obj) { Engine.DestroyNow(obj); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The cast throws InvalidCastException for anything but a GameObject in this stub,
            // whereas Unity also clones a component (with its game object) and returns the copied
            // component.
            var copy = Engine.Clone((GameObject)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.AllComponents().OfType<T>().FirstOrDefault();
        }
        internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.destroyed = false; return c; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every game object gets a RectTransform in this stub, whereas Unity gives a new game
            // object a plain Transform.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            Engine.Register(this);
        }
        public GameObject() : this("New Game Object") { }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only sets the flag in this stub; Unity also calls OnEnable or OnDisable on the object's
        /// scripts when activation changes.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// Inactive children are included in this stub, whereas Unity's GetComponentsInChildren
        /// skips inactive objects unless includeInactive is true.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) { Engine.AddTimer(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddTimer(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelTimers(this); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

        /// <summary>Parents only offset their children; rotation and scale are not composed.</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        /// <summary>
        /// The local position is kept, so the world position moves with the new parent, whereas
        /// Unity's SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            var e = rotation.eulerAngles;
            rotation = Quaternion.Euler(e.x + xAngle, e.y + yAngle, e.z + zAngle);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
