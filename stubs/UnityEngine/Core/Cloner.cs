// Stand-in for Unity's Object.Instantiate: deep copy of a GameObject tree and its components' fields (engine stand-in; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 8;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copies = new List<GameObject>();
            var copy = CloneTree(source, map, copies);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);

            var t = copy.transform;
            if (parent != null && !parent.gameObject.m_IsAsset)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (t is RectTransform rt && source.transform is RectTransform srt) rt.anchoredPosition = srt.anchoredPosition;
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null && worldSpace)
            {
                var s = source.transform;
                t.rotation = s.rotation;
                t.localScale = Vector3.Scale(s.lossyScale, new Vector3(Inverse(parent.lossyScale.x), Inverse(parent.lossyScale.y), Inverse(parent.lossyScale.z)));
                t.position = s.position;
            }
            Lifecycle.ActivateTree(copies);
            return original is GameObject ? copy : map[original];
        }

        static float Inverse(float v) => v == 0 ? 0 : 1f / v;

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> copies)
        {
            var go = new GameObject(src.name, false, src.transform.GetType());
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.transform.CopyLayoutFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            copies.Add(go);
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var cc = Component.Create(c.GetType(), go);
                if (cc == null) continue;
                go.m_Components.Add(cc);
                if (cc is MonoBehaviour mb) Lifecycle.RegisterBehaviour(mb);
                map[c] = cc;
            }
            foreach (var child in src.transform.m_Children)
            {
                var cg = CloneTree(child.gameObject, map, copies);
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }

        static bool IsEngineBase(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (!Serialized(f)) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map, depth));
                }
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }

        // Unity copies an engine component's whole state, but only the serialized fields of a script: public or [SerializeField], not
        // read-only, of a type it serializes; the others keep the values the clone's constructor gave them.
        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            if (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            var type = f.FieldType;
            return !type.IsGenericType || type.GetGenericTypeDefinition() == typeof(List<>) || type.Namespace != "System.Collections.Generic";
        }

        static object Map(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null here, whereas Unity's serializer gives the copy an empty array or
            // a new instance in place of a null array or a null field of a [Serializable] class.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate) return value;
            // Past this depth the clone shares the original's object; Unity's serializer stops at
            // a depth of ten and copies nothing deeper.
            if (depth >= MaxDepth) return value;
            if (IsUnityEvent(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map, depth + 1);
                return copy;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Map(item, map, depth + 1));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass && type.Assembly != typeof(object).Assembly && !(type.Namespace ?? "").StartsWith("System"))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map, depth + 1);
                return copy;
            }
            return value;
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }
    }
}
