// Stand-in for UnityEngine (not Unity's code): Instantiate's copy of a GameObject tree. Game components get their
// serialized fields copied (public or [SerializeField]), engine stand-ins all their fields; references to objects
// inside the copied tree point at the copies, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        internal static Dictionary<Object, Object> lastMap = new Dictionary<Object, Object>();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CloneTree(GameObject source, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            lastMap = map;
            place?.Invoke(copy.transform);
            if (copy.activeInHierarchy) FrameLoop.Activate(copy);
            return copy;
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            Transform srcT = source.transform;
            Transform t = (Transform)Activator.CreateInstance(srcT.GetType(), true);
            GameObject go = new GameObject(source.name, t);
            CopyFields(srcT, t, map, true);
            go.layer = source.layer; go.tag = source.tag; go.isStatic = source.isStatic;
            go.SetActiveFlag(source.activeSelf);
            t._localPosition = srcT._localPosition; t._localRotation = srcT._localRotation; t._localScale = srcT._localScale;
            if (parent != null) { t._parent = parent; parent.children.Add(t); }
            map[source] = go; map[srcT] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = go;
                if (c is Behaviour b) ((Behaviour)cc)._enabled = b._enabled;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in srcT.children) CopyObjects(child.gameObject, t, map);
            return go;
        }

        static bool IsStub(Type t) { return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("Xft") || t.Namespace.StartsWith("Cinemachine") || t.Namespace.StartsWith("UnityStandardAssets") || t.Namespace.StartsWith("InControl") || t.Namespace.StartsWith("DG")); }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool transformPass = false)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Behaviour) || t == typeof(MonoBehaviour) || (transformPass && t == typeof(Transform))) continue;
                bool stub = IsStub(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!stub && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!stub && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, stub));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Element types are checked one level at a time, so jagged arrays and nested lists
            // (int[][], List<int[]>) count as serialized and a clone gets copies of them; Unity
            // serializes no nested containers and leaves such fields as the new component's
            // initializers set them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (IsStub(t) && t.IsValueType) return true;
            // A field declared as object passes here, because System.Object is marked serializable
            // and is not generic, so a clone gets a copy of its value; Unity does not serialize
            // object-typed fields.
            return t.IsSerializable && !t.IsGenericType || IsStub(t) && t.IsClass;
        }

        static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, bool stub)
        {
            if (value == null) return null;
            if (value is Object uo) { Object mapped; return map.TryGetValue(uo, out mapped) ? mapped : uo; }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Delegate) return null;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), t.GetElementType(), map, stub), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, t.GetGenericArguments()[0], map, stub));
                return copy;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
                return Activator.CreateInstance(t, value);
            if (t.IsValueType && !IsStub(t) && !t.IsSerializable) return value;
            if (t.IsValueType && IsStub(t)) return value;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return stub ? value : null;
            object result = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, result, map);
            return result;
        }

        // Unity's serialization leaves no serialized string, array, list or [Serializable] object of a game
        // component null: a new component starts with empty ones, as one loaded from a scene does.
        internal static void InitSerialized(object obj, int depth = 0)
        {
            if (depth > 7) return;
            for (Type t = obj.GetType(); t != null && !IsStub(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || f.GetValue(obj) != null) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(ft) || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsClass && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        if (!ft.IsGenericType) InitSerialized(value, depth + 1);
                        f.SetValue(obj, value);
                    }
                }
        }

        // For a copied asset (Material, AudioMixer...): its lists and dictionaries get their own copies.
        internal static void CopyCollections(Object copy)
        {
            for (Type t = copy.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly) continue;
                    object v = f.GetValue(copy);
                    if (v == null) continue;
                    Type vt = v.GetType();
                    if (vt.IsGenericType && (vt.GetGenericTypeDefinition() == typeof(List<>) || vt.GetGenericTypeDefinition() == typeof(Dictionary<,>) || vt.GetGenericTypeDefinition() == typeof(HashSet<>)))
                        f.SetValue(copy, Activator.CreateInstance(vt, v));
                }
        }
    }
}
