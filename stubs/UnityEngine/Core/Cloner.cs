// Stand-in for the engine's Instantiate: copies an object tree and its fields, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies a GameObject tree in two passes. CreateTree first builds matching objects
    /// and components and maps each original to its copy, and CopyFields then copies field values.
    /// References into the copied tree therefore point at the copies, while references outside it
    /// keep the originals.
    /// </summary>
    internal static class Cloner
    {
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                object copy = CopyValue(original, map, true, out _);
                ((Object)copy).name = original.name + "(Clone)";
                return (Object)copy;
            }
            GameObject clone = Engine.Build(() =>
            {
                GameObject c = src.builder != null ? src.builder() : Copy(src, map);
                c.name = src.name + "(Clone)";
                Transform t = c.transform, o = src.transform;
                if (pos.HasValue) { t.SetParent(parent, false); t.position = pos.Value; t.rotation = rot.Value; }
                else if (parent == null) { if (o.parent != null) { t.position = o.position; t.rotation = o.rotation; t.localScale = o.lossyScale; } }
                else if (worldSpace) { t.position = o.position; t.rotation = o.rotation; t.localScale = o.lossyScale; t.SetParent(parent, true); }
                else t.SetParent(parent, false);
                return c;
            });
            if (original is GameObject) return clone;
            return map.TryGetValue(original, out object m) ? (Object)m : clone.GetComponent(original.GetType());
        }

        static GameObject Copy(GameObject src, Dictionary<object, object> map)
        {
            var pairs = new List<(Component, Component)>();
            GameObject root = CreateTree(src, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return root;
        }

        static GameObject CreateTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.active = src.active;
            go.tag = src.tag;
            go.layer = src.layer;
            Transform t = go.transform, o = src.transform;
            t.localPosition = o.localPosition; t.localRotation = o.localRotation; t.localScale = o.localScale;
            map[src] = go;
            map[o] = t;
            pairs.Add((o, t));
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = go.Attach(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).isEnabled = b.isEnabled;
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in o.children) CreateTree(child.gameObject, t, map, pairs);
            return go;
        }

        static bool Mine(Type t) => t.Assembly == typeof(Object).Assembly;

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            // Types from the engine's own assembly have every field copied, serialized or not,
            // whereas other types follow the engine's rule: [SerializeField], or public, not
            // [NonSerialized] and not readonly.
            for (Type t = type; t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Mine(t) || f.IsDefined(typeof(SerializeField)) || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), map, false, out bool ok);
                if (ok) f.SetValue(to, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool force, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            Type type = v.GetType();
            if (!force && v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (type.IsPrimitive || type.IsEnum || v is string) return v;
            // Delegates are copied with their targets in the cloned tree swapped for the copies,
            // whereas the engine does not copy delegate fields at all.
            if (v is Delegate d) return Rewire(d, map);
            // A reference object reached twice maps to one copy, so shared references and cycles
            // are kept, whereas the engine's serializer, without SerializeReference, duplicates
            // shared plain objects.
            if (!type.IsValueType && map.TryGetValue(v, out object seen)) return seen;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length && ok; i++) copy.SetValue(CopyValue(a.GetValue(i), map, false, out ok), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (object item in (IList)v) if (ok) copy.Add(CopyValue(item, map, false, out ok));
                return copy;
            }
            if (type.IsValueType && Fields(type).All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string))) return v;
            if (force || Mine(type) || v is UnityEventBase || type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            ok = false;
            return null;
        }

        static Delegate Rewire(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part.Target != null && map.TryGetValue(part.Target, out object target)
                    ? Delegate.CreateDelegate(part.GetType(), target, part.Method) : part;
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
