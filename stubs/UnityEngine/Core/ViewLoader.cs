// Stand-in for Unity's prefab assets: builds a GameObject tree from a "<path>.prefab.json" view description (engine stand-in; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class ViewLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static void ClearCache() => s_Prefabs.Clear();

        internal static GameObject Load(string path)
        {
            if (s_Prefabs.TryGetValue(path, out var cached)) return cached;
            var file = Resources.CandidateFiles(path + ".prefab").FirstOrDefault(f => f.EndsWith(Resources.PrefabSuffix, StringComparison.OrdinalIgnoreCase));
            if (file == null) return null;
            JObject json;
            try
            {
                json = JObject.Parse(File.ReadAllText(file));
            }
            catch (Exception e)
            {
                Debug.LogError("View description " + file + " is not valid JSON: " + e.Message);
                return null;
            }
            var nodes = new List<KeyValuePair<JObject, GameObject>>();
            var root = CreateNode(json, null, nodes);
            s_Prefabs[path] = root;
            var bindings = new List<KeyValuePair<Component, JObject>>();
            foreach (var node in nodes)
            {
                if (!(node.Key["components"] is JObject components)) continue;
                foreach (var entry in components.Properties())
                {
                    var type = FindType(entry.Name);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("View " + path + ": unknown component type " + entry.Name);
                        continue;
                    }
                    var c = node.Value.AddComponentInternal(type, false);
                    if (c != null && entry.Value is JObject values) bindings.Add(new KeyValuePair<Component, JObject>(c, values));
                }
            }
            foreach (var b in bindings)
                foreach (var p in b.Value.Properties())
                {
                    try
                    {
                        if (!SetMember(b.Key, p.Name, p.Value, root))
                            Debug.LogWarning("View " + path + ": " + b.Key.GetType().Name + " has no field or property '" + p.Name + "'");
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("View " + path + ": cannot set " + b.Key.GetType().Name + "." + p.Name + ": " + (e.InnerException ?? e).Message);
                    }
                }
            return root;
        }

        static GameObject CreateNode(JObject json, Transform parent, List<KeyValuePair<JObject, GameObject>> nodes)
        {
            // Every node is given a RectTransform whatever its description holds, whereas in a
            // Unity prefab an object without a RectTransform keeps a plain Transform.
            var go = new GameObject((string)json["name"] ?? "GameObject", true, typeof(RectTransform));
            go.m_ActiveSelf = (bool?)json["active"] ?? true;
            if (json["tag"] != null) go.tag = (string)json["tag"];
            if (json["layer"] != null) go.layer = (int)json["layer"];
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            nodes.Add(new KeyValuePair<JObject, GameObject>(json, go));
            if (json["children"] is JArray children)
                foreach (var child in children.OfType<JObject>()) CreateNode(child, go.transform, nodes);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out var found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if ((found = asm.GetType(name, false)) != null) break;
            return s_Types[name] = found;
        }

        static bool SetMember(object target, string name, JToken value, GameObject root)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Members);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return true;
                }
                var p = t.GetProperty(name, Members);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root));
                    return true;
                }
            }
            return false;
        }

        static object Convert(JToken value, Type type, GameObject root)
        {
            if (value == null || value.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (value.Type == JTokenType.String && type != typeof(string))
            {
                var s = (string)value;
                if (s.StartsWith("@")) return Reference(s.Substring(1), type, root);
                if (s.StartsWith("$res:")) return Resources.Load(s.Substring(5), type);
            }
            if (value is JArray calls && typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type))
                return PersistentCalls(calls, type, root);
            if (value is JArray array && (type.IsArray || IsList(type)))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = array.Select(v => Convert(v, elementType, root)).ToArray();
                if (type.IsArray)
                {
                    var result = Array.CreateInstance(elementType, items.Length);
                    for (int i = 0; i < items.Length; i++) result.SetValue(items[i], i);
                    return result;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (value is JObject obj && !typeof(Object).IsAssignableFrom(type) && !typeof(IDictionary).IsAssignableFrom(type)
                && (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null))
            {
                var instance = Activator.CreateInstance(type);
                foreach (var p in obj.Properties()) SetMember(instance, p.Name, p.Value, root);
                return instance;
            }
            if (typeof(Object).IsAssignableFrom(type)) return null;
            return value.ToObject(type);
        }

        // The calls the inspector wires into an event: [{ "target": "@path", "method": "Namespace.Component.Method", "arg": fixed argument (optional) }].
        static object PersistentCalls(JArray calls, Type type, GameObject root)
        {
            var unityEvent = (UnityEngine.Events.UnityEventBase)Activator.CreateInstance(type, true);
            foreach (var call in calls.OfType<JObject>())
            {
                var method = (string)call["method"];
                var dot = method.LastIndexOf('.');
                var componentType = FindType(method.Substring(0, dot));
                var target = componentType == null ? null : Reference(((string)call["target"] ?? "@").Substring(1), componentType, root) as Object;
                if (target == null)
                {
                    Debug.LogWarning("View " + root.name + ": no " + method.Substring(0, dot) + " at " + call["target"] + " for a persistent call");
                    continue;
                }
                var name = method.Substring(dot + 1);
                object argument = null;
                if (call["arg"] != null)
                {
                    var parameter = componentType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 1)?.GetParameters()[0].ParameterType;
                    argument = Convert(call["arg"], parameter ?? typeof(object), root);
                }
                unityEvent.AddPersistentCall(target, name, call["arg"] != null, argument);
            }
            return unityEvent;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object Reference(string path, Type type, GameObject root)
        {
            var t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null)
            {
                Debug.LogWarning("View " + root.name + ": no object at '@" + path + "'");
                return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object) || type == typeof(object)) return t.gameObject;
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface) return t.gameObject.GetComponent(type);
            return null;
        }
    }
}
