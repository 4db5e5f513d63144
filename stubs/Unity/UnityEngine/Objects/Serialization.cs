// Stand-in for Unity (UnityEngine): the serialization rule behind Instantiate's deep copy. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // the NotSerialized / Serializable flags are what Unity's serializer reads

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Fields Unity serializes: public or [SerializeField], not [NonSerialized], not static/readonly/const, of a serializable type.
        internal static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Declared))
                        if (!f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                            list.Add(f);
                return s_Fields[type] = list.ToArray();
            }
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray && t.GetArrayRank() != 1) return false;
            if (ElementType(t) is Type e) return ElementType(e) == null && IsSerializable(e);
            if (t.IsPointer || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)) return false;
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.")) return false;
            // Any value type in a UnityEngine namespace passes here, whereas Unity serializes only
            // certain built-in structs such as Vector3, Color and Rect. Other engine structs are
            // therefore copied by this stub where Unity would skip them.
            return (t.Attributes & TypeAttributes.Serializable) != 0 || t.IsValueType && ns.StartsWith("UnityEngine");
        }

        // A serialized value copied as Unity's clone does: Object refs re-pointed through map, arrays/lists and
        // [Serializable] classes copied (null ones come out empty or new), strings never null.
        internal static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return map != null && map.TryGetValue(o, out Object c) ? c : o;
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                int len = v is Array a0 ? a0.Length : 0;
                Array r = Array.CreateInstance(e, len);
                for (int i = 0; i < len; i++) r.SetValue(Copy(((Array)v).GetValue(i), e, map, depth + 1), i);
                return r;
            }
            if (IsList(t))
            {
                Type e = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                if (v is IList l) foreach (object x in l) r.Add(Copy(x, e, map, depth + 1));
                return r;
            }
            if (t == typeof(string)) return v ?? "";
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) return v;
            // Class values reached past depth 7 of this count come out null here, while Unity's
            // serializer stops at a nesting limit of ten levels.
            if (depth > 7) return null;
            object copy;
            try { copy = Activator.CreateInstance(t, true); } catch (MissingMethodException) { return v; }
            if (v != null) foreach (FieldInfo f in Fields(t)) f.SetValue(copy, Copy(f.GetValue(v), f.FieldType, map, depth + 1));
            return copy;
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyObjects(src, null, map, pairs);
            foreach ((Component s, Component d) in pairs)
                foreach (FieldInfo f in Fields(s.GetType())) f.SetValue(d, Copy(f.GetValue(s), f.FieldType, map, 0));
            return root;
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform st = src.transform;
            var go = new GameObject(src.m_Name, false, st is RectTransform) { m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag, hideFlags = src.hideFlags };
            Transform dt = go.transform;
            map[src] = go;
            map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.m_AnchorMin = sr.m_AnchorMin; dr.m_AnchorMax = sr.m_AnchorMax; dr.m_Pivot = sr.m_Pivot;
                dr.m_SizeDelta = sr.m_SizeDelta; dr.m_AnchoredPosition = sr.m_AnchoredPosition;
            }
            if (parent != null) PlayerLoop.Attach(dt, parent, -1);
            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component d = PlayerLoop.CreateComponent(c.GetType(), go);
                if (d == null) continue;
                go.m_Components.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform ch in st.m_Children.ToArray()) CopyObjects(ch.m_GameObject, dt, map, pairs);
            return go;
        }
    }
}
