// Stand-in for Unity (UnityEngine): GameObject (components, activation, tags, Find, SendMessage). Not the real engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_IsAsset, m_DontDestroy;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { PlayerLoop.Attach(transform, null, -1); }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        // Detached object (no parent, not a scene root yet): used by the prefab loader and Instantiate.
        internal GameObject(string name, bool asset, bool rect)
        {
            m_Name = name ?? "";
            m_IsAsset = asset;
            GameObject pending = Component.s_NextOwner;
            Transform t = rect ? new RectTransform() : new Transform();
            Component.s_NextOwner = pending;
            t.m_GameObject = this;
            m_Components.Add(t);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored as the layer. Unity accepts only 0 to 31: it logs an error for any
        /// other value and does not change the layer.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored, and null becomes "Untagged". Unity throws a UnityException when
        /// the tag is not defined in the tag manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        // In the scene (not a prefab asset), not destroyed, active in hierarchy: gets lifecycle calls.
        internal bool IsLive
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_IsAsset) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = IsLive;
            m_ActiveSelf = value;
            bool now = IsLive;
            if (was != now) { if (now) PlayerLoop.Activate(this); else PlayerLoop.Deactivate(this); }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed || componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + componentType + " to " + m_Name);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform)) ToRectTransform();
                return transform;
            }
            // Only m_Type0 of each RequireComponent is read, so only its first required type is
            // added. Unity also adds the second and third types, m_Type1 and m_Type2.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            Component c = PlayerLoop.CreateComponent(componentType, this);
            if (c == null) return null;
            m_Components.Add(c);
            if (c is Behaviour b && IsLive) PlayerLoop.AwakeEnable(b);
            return c;
        }

        void ToRectTransform()
        {
            Transform old = transform;
            var rt = new RectTransform { m_GameObject = this, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            List<Transform> sib = old.Siblings;
            int i = sib?.IndexOf(old) ?? -1;
            if (i >= 0) sib[i] = rt;
            rt.m_Parent = old.m_Parent;
            foreach (Transform c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            old.m_Children.Clear();
            m_Components[0] = rt;
            rt.localPosition = old.m_LocalPosition;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type) => m_Components.FindAll(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T t in InChildren<T>(this, includeInactive)) return t;
            return default;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (Component c in InChildren<Component>(this, includeInactive)) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => new List<T>(InChildren<T>(this, includeInactive)).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(InChildren<T>(this, includeInactive));
        }

        static IEnumerable<T> InChildren<T>(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            for (int i = 0; i < go.m_Components.Count; i++) if (go.m_Components[i] is T t) yield return t;
            List<Transform> ch = go.transform.m_Children;
            for (int i = 0; i < ch.Count; i++)
                if (includeInactive || ch[i].m_GameObject.m_ActiveSelf)
                    foreach (T t in InChildren<T>(ch[i].m_GameObject, includeInactive)) yield return t;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform p = transform; p != null; p = p.m_Parent)
                if (p.m_GameObject.activeInHierarchy) { T t = p.m_GameObject.GetComponent<T>(); if (t != null) return t; }
            return default;
        }
        public Component GetComponentInParent(Type type)
        {
            for (Transform p = transform; p != null; p = p.m_Parent)
                if (p.m_GameObject.activeInHierarchy && p.m_GameObject.GetComponent(type) is Component c) return c;
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            for (Transform p = transform; p != null; p = p.m_Parent)
                if (includeInactive || p.m_GameObject.activeInHierarchy) foreach (Component c in p.m_GameObject.m_Components) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (Transform r in PlayerLoop.Roots.ToArray())
                {
                    if (r.m_GameObject.m_Name != first || !r.m_GameObject.m_ActiveSelf) continue;
                    Transform t = slash < 0 ? r : r.Find(path.Substring(slash + 1));
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (GameObject go in PlayerLoop.AllActive()) if (go.m_Name == name) return go;
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                MethodInfo m = PlayerLoop.FindMethod(mb.GetType(), methodName, value);
                if (m == null) continue;
                found = true;
                PlayerLoop.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
