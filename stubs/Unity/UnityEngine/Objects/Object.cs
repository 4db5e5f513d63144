// Stand-in for Unity (UnityEngine): Object with Unity's null semantics, Instantiate (deep copy), Destroy, Find. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int s_NextId;
        int m_InstanceID = --s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get => this is Component c && c.m_GameObject is GameObject g ? g.m_Name : m_Name;
            set { if (this is Component c && c.m_GameObject is GameObject g) g.m_Name = value; else m_Name = value; }
        }

        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        static Object Clone(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Serialization.CloneTree(src, map);
            copy.m_Name = src.m_Name + "(Clone)";
            Transform st = src.transform, ct = copy.transform;
            Vector3 wp = st.position, ls = st.lossyScale;
            Quaternion wr = st.rotation;
            PlayerLoop.Attach(ct, IsNull(parent) ? null : parent, -1);
            if (hasPose) { ct.position = pos; ct.rotation = rot; }
            else if (ct.m_Parent != null ? worldStays : st.m_Parent != null)
            {
                ct.position = wp; ct.rotation = wr;
                if (ct.m_Parent != null) ct.localScale = Transform.Div(ls, ct.m_Parent.lossyScale);
            }
            if (copy.IsLive) PlayerLoop.Activate(copy);
            return original is Component ? map[original] : copy;
        }

        static Object CloneAsset(Object original)
        {
            // MemberwiseClone copies every field of the original without running a constructor.
            // Fields that the loop below does not rewrite keep the original's values. Unity's
            // Instantiate fills a fresh instance with serialized fields only, so its other fields
            // start from their initializers.
            var copy = (Object)original.MemberwiseClone();
            copy.m_InstanceID = --s_NextId;
            copy.m_Name = original.name + "(Clone)";
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            foreach (var f in Serialization.Fields(original.GetType())) f.SetValue(copy, Serialization.Copy(f.GetValue(original), f.FieldType, map, 0));
            return copy;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            if (IsAssetObject(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            PlayerLoop.ScheduleDestroy(obj, t);
        }
        static bool IsAssetObject(Object o) => (o as GameObject ?? (o as Component)?.m_GameObject)?.m_IsAsset == true;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (IsNull(go)) return;
            if (go.transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_DontDestroy = true;
        }

        // ---- Find ----
        public static Object FindObjectOfType(Type type) { foreach (Object o in PlayerLoop.FindAll(type)) return o; return null; }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(PlayerLoop.FindAll(type)).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in PlayerLoop.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }
}
