// Stand-in for Unity (UnityEngine): what Object.Instantiate does. The copy has the original's
// children and components. A script (a type outside this assembly) is constructed afresh and gets
// the fields Unity would serialize; an engine component gets all its state. References into the
// copied hierarchy are pointed at the copies, also inside arrays, lists, delegates and UnityEvents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject tree for Instantiate in two passes under a raised Engine.suppress, so
    /// nothing wakes while the copy is half made: CopyTree builds the objects, transforms and empty
    /// components and fills a map from each original to its copy, then CopyState fills each
    /// component through that map, so references into the tree land on the copies. WakeTree runs
    /// only after suppress is lowered.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Assembly engine = typeof(Object).Assembly;
        private const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays,
                                     Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be copied in this stub: any other Object, such
            // as a ScriptableObject, fails this cast with InvalidCastException, while Unity copies
            // it.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root;
            Engine.suppress++;
            try
            {
                root = CopyTree(source, null, map, pairs);
                foreach (var (from, to) in pairs) CopyState(from, to, map);
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                // When a position is given, this stub ignores parent, and the root stays
                // unparented with these as its local values; Unity's overload taking position,
                // rotation and parent puts the clone under parent at that world position and
                // rotation.
                if (position.HasValue)
                {
                    t.localPosition = position.Value;
                    t.localRotation = rotation.Value;
                }
                else if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (worldPositionStays)
                    {
                        t.position = source.transform.position;
                        t.rotation = source.transform.rotation;
                    }
                }
                else
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                }
            }
            finally
            {
                Engine.suppress--;
            }
            Engine.WakeTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        // Makes the objects, transforms and (still empty) components of the copy.
        private static GameObject CopyTree(GameObject from, GameObject parent, Dictionary<object, object> map,
                                           List<(Component, Component)> pairs)
        {
            var to = new GameObject(from.name) { tag = from.tag };
            to.SetActiveRaw(from.activeSelf);
            map[from] = to;
            if (from.transform is RectTransform) to.AddComponent(typeof(RectTransform));
            to.transform.CopyLocal(from.transform);
            map[from.transform] = to.transform;
            if (parent != null)
            {
                to.transform.parentT = parent.transform;
                parent.transform.children.Add(to.transform);
            }
            foreach (Component c in from.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = to.AddComponent(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in from.transform.children) CopyTree(child.gameObject, to, map, pairs);
            return to;
        }

        private static void CopyState(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).SetEnabledRaw(b.enabled);
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (engineType) f.SetValue(to, CopyAll(f.GetValue(from), map));
                    else if (IsSerialized(f)) f.SetValue(to, CopySerialized(f.GetValue(from), map, 0));
                }
            }
        }

        // A script's field that Unity would save: public or [SerializeField], of a saveable type.
        private static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
            && IsSerializable(f.FieldType);

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsElement(t.GetGenericArguments()[0]);
            if (t.Assembly == engine) return true;  // Vector3, Color, UnityEvent ...
            return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsElement(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);

        // A script's value: only what Unity saves is carried into a [Serializable] class or struct.
        private static object CopySerialized(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return Remap(o, map);
                case string _: return value;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopySerialized(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopySerialized(item, map, depth));
                    return newList;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            if (t.Assembly == engine) return CopyAll(value, map);
            if (depth >= 10) return t.IsValueType ? value : null;
            object copy = t.IsValueType ? value  // a boxed copy: unsaved fields keep their values
                : t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Declared))
                    if (IsSerialized(f)) f.SetValue(copy, CopySerialized(f.GetValue(value), map, depth + 1));
            return copy;
        }

        // An engine component's value: everything is carried; collections are new, assets shared.
        private static object CopyAll(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return Remap(o, map);
                case string _: return value;
                case Delegate d: return RemapDelegate(d, map);
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyAll(a.GetValue(i), map), i);
                    return arr;
                case IDictionary dict:
                    var newDict = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) newDict[CopyAll(e.Key, map)] = CopyAll(e.Value, map);
                    return newDict;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyAll(item, map));
                    return newList;
            }
            Type t = value.GetType();
            if (t.IsValueType || t.Assembly != engine) return value;
            object copy = RuntimeHelpers.GetUninitializedObject(t);  // an engine class such as UnityEvent
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Declared)) f.SetValue(copy, CopyAll(f.GetValue(value), map));
            return copy;
        }

        private static Object Remap(Object o, Dictionary<object, object> map) =>
            map.TryGetValue(o, out object copy) ? (Object)copy : o;

        private static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part;
                if (part.Target != null && map.TryGetValue(part.Target, out object target))
                    p = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
