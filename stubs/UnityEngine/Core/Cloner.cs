// Stand-in for Unity's object serialization as Instantiate uses it (Unity engine): which fields are
// serialized, and the deep copy of an object or a whole hierarchy with references remapped into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_copied = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Unity's serialized fields of a script type: public or [SerializeField], instance, not
        /// [NonSerialized], static, const or readonly, of a serializable type. Used by JsonUtility and the prefab parser too.</summary>
        internal static FieldInfo[] SerializedFields(Type type) => Fields(type, false, s_serialized);

        /// <summary>A type Unity serializes: primitives, string, enums, Objects, engine structs, [Serializable]
        /// classes and structs, and one-dimensional arrays and List&lt;T&gt; of those.</summary>
        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            var item = ItemType(t);
            if (item != null || t.IsArray)
            {
                return item != null && IsItem(item);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters
                || (t.Namespace ?? "").StartsWith("System"))
            {
                return false;
            }
            return (t.IsValueType && t.Assembly == s_engine) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsItem(Type t) => !t.IsArray && ItemType(t) == null && IsSerializable(t);

        /// <summary>The item type of a one-dimensional array or a List&lt;T&gt;; null for any other type.</summary>
        internal static Type ItemType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        /// <summary>A new array or List&lt;T&gt; of the type, holding the items.</summary>
        internal static IList NewList(Type type, IList items)
        {
            var list = type.IsArray ? Array.CreateInstance(type.GetElementType(), items.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++)
            {
                if (type.IsArray)
                {
                    list[i] = items[i];
                }
                else
                {
                    list.Add(items[i]);
                }
            }
            return list;
        }

        // Fields below the engine's core classes; the engine stand-ins' own fields are all copied (Unity
        // serializes its native state), scripts' fields only when serialized.
        static FieldInfo[] Fields(Type type, bool engineAll, Dictionary<Type, FieldInfo[]> cache)
        {
            if (cache.TryGetValue(type, out var found))
            {
                return found;
            }
            var list = new List<FieldInfo>();
            for (var k = type; k != null && k != typeof(object) && !IsCore(k); k = k.BaseType)
            {
                foreach (var f in k.GetFields(Declared))
                {
                    bool all = engineAll && k.Assembly == s_engine;
                    if (!f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType)
                        && (all || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly)))
                    {
                        list.Add(f);
                    }
                }
            }
            return cache[type] = list.ToArray();
        }

        static bool IsCore(Type k) => k == typeof(Object) || k == typeof(Component) || k == typeof(Behaviour)
            || k == typeof(MonoBehaviour) || k == typeof(Transform) || k == typeof(GameObject);

        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            root.name = source.name + "(Clone)";
            var t = root.m_transform;
            t.position = placed ? position : source.m_transform.position;
            t.rotation = placed ? rotation : source.m_transform.rotation;
            if (!root.isAsset && root.activeInHierarchy)
            {
                root.Activate();
            }
            return map[original];
        }

        // A copy of the hierarchy with the same components (made without messages, fields not yet copied).
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.SetActiveQuietly(src.activeSelf);
            go.m_tag = src.m_tag;
            go.layer = src.layer;
            map[src] = go;
            if (src.m_transform is RectTransform)
            {
                go.AddComponent(typeof(RectTransform));
            }
            go.m_transform.CopyLocal(src.m_transform);
            map[src.m_transform] = go.m_transform;
            foreach (var c in src.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var k = (Component)New(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)k).m_enabled = b.m_enabled;
                }
                go.Attach(k);
                map[c] = k;
            }
            foreach (var child in src.m_transform.m_children)
            {
                var kid = CloneTree(child.m_gameObject, map);
                kid.m_transform.m_parent = go.m_transform;
                go.m_transform.m_children.Add(kid.m_transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType(), true, s_copied))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        // Objects of the copied hierarchy map to their copies, other Objects stay; containers and [Serializable] classes are copied.
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : o;
            }
            var t = v.GetType();
            if (t.IsValueType || v is string)
            {
                return v;
            }
            if (depth >= 10)
            {
                return null;
            }
            if (v is IList list)
            {
                var items = new List<object>();
                foreach (var item in list)
                {
                    items.Add(CopyValue(item, map, depth + 1));
                }
                return NewList(t, items);
            }
            var obj = New(t);
            CopyFields(v, obj, map, depth + 1);
            return obj;
        }

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                var o = RuntimeHelpers.GetUninitializedObject(t);
                if (o is Object u)
                {
                    u.m_id = Object.NextId();
                }
                return o;
            }
        }
    }
}
