// Stand-in for the Unity engine (core objects: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, attributes): plain, it only lets the game's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, like in the engine.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        // Same instance (a destroyed object also equals null); keeps engine lists exact.
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && IsNull(this)); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, new Pose(position, rotation), null);
        }

        // Takes effect at the end of the frame (or of the frame in which t scaled seconds have passed).
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Components on active objects only.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched here, so asking for GameObject gives an empty array,
            // where Unity returns the active GameObjects.
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T && !c.destroyed)
                            found.Add((T)(Object)c);
            return found.ToArray();
        }
    }

    internal struct Pose
    {
        public Vector3 position;
        public Quaternion rotation;
        public Pose(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformComponent;
        [NonSerialized] internal bool activeFlag = true;
        [NonSerialized] internal bool asleep;    // made in a build block that has not returned yet
        [NonSerialized] internal bool isPrefab;  // never wakes
        [NonSerialized] internal SceneData sceneData;
        [NonSerialized] string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform();
            Engine.Attach(this, transformComponent);
            Engine.Created(this);
        }

        public Transform transform { get { return transformComponent; } }
        /// <summary>
        /// Any string is taken as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }
        /// <summary>
        /// A plain field with no range check here; Unity's layer setter rejects values outside 0 to
        /// 31.
        /// </summary>
        public int layer;
        public Scene scene { get { return new Scene(sceneData); } }

        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { return activeFlag && (transformComponent.parentTransform == null || transformComponent.parentTransform.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed)
                    return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed)
                    found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        // Depth first, this object first; objects inactive in the hierarchy are left out unless includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
                if (c is T && !c.destroyed)
                    found.Add((T)(object)c);
            foreach (Transform child in go.transformComponent.children)
                CollectInChildren(child.gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            Engine.WakeAdded(c);
            return c;
        }

        // Calls the method with that name on every component that has it (any visibility); no receiver, no error.
        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, false, null); }
        /// <summary>
        /// Both overloads stay silent when no component has the method, while Unity's default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, true, value); }

        // Active objects only.
        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity's GameObject.Find also takes a hierarchy path of
            // names separated by slashes.
            foreach (GameObject go in Engine.LiveObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject attachedTo;

        public GameObject gameObject { get { return attachedTo; } }
        public Transform transform { get { return attachedTo.transformComponent; } }
        public string tag { get { return attachedTo.tag; } set { attachedTo.tag = value; } }
        public override string name { get { return attachedTo.name; } set { attachedTo.name = value; } }

        public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return attachedTo.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return attachedTo.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return attachedTo.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { attachedTo.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { attachedTo.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;                  // copied by Instantiate
        [NonSerialized] internal bool awoken;   // Awake has run
        [NonSerialized] internal bool live;     // OnEnable has run and OnDisable not since
        [NonSerialized] internal bool started;  // Start has run

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Calls the method by name (any visibility) after time scaled seconds; keeps going while disabled.
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 localPos;
        [NonSerialized] internal Quaternion localRot = Quaternion.identity;
        [NonSerialized] internal Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        /// <summary>
        /// Applies the accumulated lossyScale along this transform's own rotated axes, while Unity
        /// applies each ancestor's scale in that ancestor's frame, so results differ under a
        /// rotated child of a non-uniformly scaled parent; InverseTransformPoint mirrors this.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x != 0 ? local.x / s.x : 0, s.y != 0 ? local.y / s.y : 0, s.z != 0 ? local.z / s.z : 0);
        }

        // Setting parent keeps the world position, rotation and scale.
        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) { Engine.SetParent(this, p, worldPositionStays); }

        // Turns by Euler degrees about the object's own axes.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        // A direct child by name.
        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
                if (child.name == name)
                    return child;
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
