// Stand-in for the Unity engine (UnityEngine.dll): objects, game objects, components and
// scripts. A destroyed object compares equal to null, and Destroy takes effect at the end of
// the frame (see Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        int id;
        string m_name = "";
        internal bool destroyed;

        public Object() { Register(); }

        internal void Register()
        {
            if (id != 0) return;
            id = System.Threading.Interlocked.Increment(ref nextId);
            destroyed = false;
            lock (Engine.Sync) Engine.AllObjects.Add(this);
        }

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return this == (other as Object); }
        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The mark goes on the root of the hierarchy even when target is a child, whereas
            // Unity only honours DontDestroyOnLoad for root objects and warns for the others.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        /// <summary>
        /// Copies a game object (or a component's object) with its children; references inside the
        /// copied hierarchy are pointed at the copies.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy;
            lock (Engine.Sync)
            {
                copy = Engine.CloneTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform))
                        Engine.CopyFields(pair.Key, pair.Value, map);
            }
            Transform t = copy.transform;
            t.localPosition = src.transform.position;
            t.localEulerAngles = src.transform.eulerAngles;
            return original is GameObject ? (Object)copy : map[original];
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        /// <summary>
        /// Active objects only: game objects active in the hierarchy and their components.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            lock (Engine.Sync)
                return Engine.AllObjects.Where(o => !o.destroyed && type.IsInstanceOfType(o) && Engine.IsActive(o)).ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
    }

    public sealed class GameObject : Object
    {
        internal bool active = true;
        internal bool keep;
        internal List<Component> components = new List<Component>();
        /// <summary>
        /// Any string can be stored here, unlike Unity, which throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes, so no component gets OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { active = value; }
        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            Engine.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { lock (Engine.Sync) return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        /// <summary>
        /// Finds a component by its class name, with or without the namespace.
        /// </summary>
        public Component GetComponent(string type)
        {
            lock (Engine.Sync) return components.FirstOrDefault(c => !c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type));
        }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { lock (Engine.Sync) return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        /// <summary>
        /// The object first, then its children depth-first; inactive objects only when asked.
        /// </summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(transform, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(Transform t, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents(type));
            foreach (Transform child in t.children.ToArray()) Collect(child, type, includeInactive, list);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        /// <summary>
        /// An active object by name, or by a path such as "Parent/Child".
        /// </summary>
        public static GameObject Find(string name)
        {
            GameObject[] all = FindObjectsOfType<GameObject>();
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                foreach (GameObject go in all)
                    if (go.transform.parent == null && path.StartsWith(go.name + "/"))
                    {
                        Transform t = go.transform.Find(path.Substring(go.name.Length + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return all.FirstOrDefault(go => go.name == name);
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return FindObjectsOfType<GameObject>().FirstOrDefault(go => go.tag == tag); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Engine.Send(new[] { this }, methodName, value, options);
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var all = GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
            Engine.Send(all, methodName, parameter, options);
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool started;

        internal void Attach(GameObject go)
        {
            m_gameObject = go;
            lock (Engine.Sync) go.components.Add(this);
        }

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, null, options); }

        /// <summary>
        /// Lets a component copy the engine-side state that a plain field copy would share.
        /// </summary>
        internal virtual void AfterClone() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so toggling it calls no OnEnable or OnDisable, unlike Unity's
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Calls the method by name after the delay, on a later frame even for a delay of 0.
        /// </summary>
        public void Invoke(string methodName, float time) { Engine.ScheduleInvoke(this, methodName, time); }
        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>
    /// Position, rotation (as Euler angles in 0..360) and scale, local to the parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero, m_localEuler = Vector3.zero, m_localScale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        /// <summary>
        /// The world position, rotation and scale are kept unless worldPositionStays is false.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, euler = eulerAngles;
            lock (Engine.Sync)
            {
                if (m_parent != null) m_parent.children.Remove(this);
                m_parent = p;
                if (p != null) p.children.Add(this);
            }
            // Only position and rotation are restored and local scale is left as it was, so the
            // lossy scale changes under a scaled parent, whereas Unity also keeps the world scale.
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
            }
        }
        public Transform root => m_parent == null ? this : m_parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        /// <summary>
        /// A child by name, or a descendant by a path of names such as "Hips/Spine".
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles
        {
            get { return m_localEuler; }
            set { m_localEuler = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360)); }
        }
        public Quaternion localRotation { get { return Quaternion.Euler(m_localEuler); } set { m_localEuler = value.eulerAngles; } }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles
        {
            get { return m_parent == null ? m_localEuler : rotation.eulerAngles; }
            set { if (m_parent == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
            eulerAngles = new Vector3(pitch, yaw, 0);
        }
        public void LookAt(Transform target) { LookAt(target.position); }

        internal void CopyLocal(Transform from)
        {
            m_localPosition = from.m_localPosition;
            m_localEuler = from.m_localEuler;
            m_localScale = from.m_localScale;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to the process's standard error rather than to Unity's console, so a caller
        /// can capture them by swapping Console.Error.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }
}
