// Stand-in for the Unity engine: GameObject (components, activity, messages, placeholder prefabs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        bool m_ActiveSelf = true;
        internal bool m_IsAsset;          // a prefab/asset: never in the scene, no Awake/Start/Update
        internal bool m_Placeholder;      // stands for a prefab part that is not there: missing components/children appear on demand
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares strings. Unity
        /// differs: it throws when a tag not defined in the project is assigned.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string t) { return m_Tag == t; }
        public bool isStatic { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                Transform p = m_Transform.m_Parent;
                if (p == null) return !m_IsAsset;
                return p.m_GameObject.activeInHierarchy;
            }
        }

        internal bool IsAssetHierarchy { get { return m_Transform.root.m_GameObject.m_IsAsset; } }

        internal bool IsPlaceholder { get { return m_Placeholder; } }

        internal void SetActiveQuiet(bool value) { m_ActiveSelf = value; }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.HierarchyActiveChanged(this, now);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in m_Transform.Children()) t.m_GameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        // ---- components

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return AddComponentInternal(componentType, -1); }

        // fillDepth >= 0: made as from serialized data, null serializable fields filled (Cloner.FillSerializedFields)
        internal Component AddComponentInternal(Type type, int fillDepth)
        {
            if (m_Destroyed) return null;
            if (type == typeof(Transform)) return m_Transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (fillDepth >= 0) Cloner.FillSerializedFields(c, fillDepth);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponentInternal(rt, fillDepth);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            // Unity gives null when no component of the type is present. Here, a placeholder
            // object (m_Placeholder, set by CreatePlaceholder) instead adds a new component with
            // its serialized fields filled and returns it. Other objects still get null.
            // GetComponents<T>, GetComponentInChildren, GetComponentsInChildren<T> and
            // GetComponentInParent fall back the same way.
            return PlaceholderComponent(type);
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (c.GetType().Name == type && !c.m_Destroyed) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        // A placeholder (an object standing for a prefab part that is not present) holds whatever component it is asked for.
        internal Component PlaceholderComponent(Type type)
        {
            if (!m_Placeholder || m_Destroyed) return null;
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || type.ContainsGenericParameters) return null;
            // an effect's prefab is a particle system with another under it
            if (type == typeof(ParticleSystem))
            {
                GameObject sub = CreatePlaceholder(name + "1");
                sub.transform.SetParent(m_Transform, false);
                sub.AddComponentInternal(type, 0);
            }
            return AddComponentInternal(type, 0);
        }

        public T[] GetComponents<T>()
        {
            List<T> r = new List<T>();
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) r.Add((T)(object)c);
            if (r.Count == 0)
            {
                Component p = PlaceholderComponent(typeof(T));
                if (p != null) r.Add((T)(object)p);
            }
            return r.ToArray();
        }

        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component[] GetComponents(Type type)
        {
            List<Component> r = new List<Component>();
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) r.Add(c);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = FindInChildren(type, includeInactive);
            if (c != null) return c;
            return PlaceholderComponent(type);
        }

        Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf) return null;
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            foreach (Transform t in m_Transform.Children())
            {
                Component r = t.m_GameObject.FindInChildren(type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> r = new List<T>();
            CollectInChildren(typeof(T), includeInactive, r);
            if (r.Count == 0)
            {
                Component p = PlaceholderComponent(typeof(T));
                if (p != null) r.Add((T)(object)p);
            }
            return r.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> r = new List<Component>();
            CollectInChildren(type, includeInactive, r);
            return r.ToArray();
        }

        void CollectInChildren<T>(Type type, bool includeInactive, List<T> r)
        {
            if (!includeInactive && !m_ActiveSelf) return;
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) r.Add((T)(object)c);
            foreach (Transform t in m_Transform.Children())
                t.m_GameObject.CollectInChildren(type, includeInactive, r);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy && !IsAssetHierarchy) continue;
                foreach (Component c in t.m_GameObject.m_Components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            }
            return PlaceholderComponent(type);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> r = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (Component c in t.m_GameObject.m_Components)
                    if (c is T && !c.m_Destroyed) r.Add((T)(object)c);
            }
            return r.ToArray();
        }

        // ---- messages

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                any |= Engine.SendMessageTo(t.m_GameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy) return false;
            bool any = Engine.SendMessageTo(this, methodName, parameter);
            foreach (Transform t in m_Transform.Children())
                any |= t.m_GameObject.Broadcast(methodName, parameter);
            return any;
        }

        // ---- find

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') >= 0)
            {
                bool rooted = name[0] == '/';
                string path = rooted ? name.Substring(1) : name;
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (go.name != first || !go.activeInHierarchy) continue;
                    if (rooted && go.m_Transform.m_Parent != null) continue;
                    if (slash < 0) return go;
                    Transform t = go.m_Transform.FindExisting(path.Substring(slash + 1));
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.SceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that matches no object gives null here, and FindGameObjectsWithTag gives an empty
        /// array. Unity throws for a tag that is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every primitive here gets only a MeshRenderer and a BoxCollider, whatever its type.
            // Unity also adds a MeshFilter holding the built-in mesh and a collider matching the
            // shape: a SphereCollider for a sphere, a CapsuleCollider for a capsule or cylinder,
            // and a MeshCollider for a plane or quad.
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }

        // ---- destruction

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            Engine.DestroyGameObject(this);
        }

        internal void MarkDestroyed() { m_Destroyed = true; }

        // ---- placeholders (public helpers for other stand-ins; not part of Unity's own surface)

        /// <summary>A blank placeholder prefab (an asset, not in the scene) named <paramref name="name"/>.
        /// It and its instances answer GetComponent&lt;T&gt;() for any component T by adding T with its serialized fields filled,
        /// and Transform.Find/GetChild by adding placeholder children.</summary>
        public static GameObject CreatePlaceholder(string name)
        {
            GameObject go = new GameObject(name, true);
            go.m_Placeholder = true;
            return go;
        }

        /// <summary>True for a placeholder made by CreatePlaceholder, its instances and the children made on demand.</summary>
        public static bool IsPlaceholderObject(GameObject go) { return IsAlive(go) && go.m_Placeholder; }

        /// <summary>Gives every serializable field of <paramref name="c"/> that is still null what deserialization would give it:
        /// "" for a string, an empty list/array of plain values, a placeholder child GameObject for a GameObject field,
        /// a placeholder child holding the component for a Component field, ten such children for a list/array of them.</summary>
        public static void FillSerializedFields(Component c) { Cloner.FillSerializedFields(c, 0); }

        /// <summary>The components that <paramref name="go"/> holds now, without a placeholder adding any.</summary>
        public static List<T> HeldComponents<T>(GameObject go)
        {
            List<T> r = new List<T>();
            foreach (Component c in go.m_Components)
                if (c is T && !c.m_Destroyed) r.Add((T)(object)c);
            return r;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }
}
