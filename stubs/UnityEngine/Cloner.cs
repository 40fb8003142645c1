// Stand-in for the Unity engine: what its serializer does for Instantiate and AddComponent.
// A clone gets the serialized fields of the original's components; references inside the copied hierarchy point to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        // 게임 스크립트의 필드 중 Unity가 직렬화하는 것
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        yield return f;
        }

        static bool IsSerializable(Type t)
        {
            // In this stub, nested arrays such as int[][] and lists of lists pass this check,
            // unlike Unity, which does not serialize them.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && IsEngineType(t)) || (t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t));
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !IsList(t);
        }

        internal static void FillDefaults(object obj) { FillDefaults(obj, 0); }

        static void FillDefaults(object obj, int depth)
        {
            if (depth > 4 || IsEngineType(obj.GetType())) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                Type t = f.FieldType;
                if (v == null)
                {
                    if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (t == typeof(string)) v = "";
                    else if (IsPlainClass(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (IsPlainClass(t)) FillDefaults(v, depth + 1);
            }
        }

        internal static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (IsList(t))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map));
                return n;
            }
            // 실행 중에 AddListener로 붙인 리스너는 직렬화되지 않는다: 복사본은 빈 이벤트를 갖는다
            if (v is Events.UnityEvent) return Activator.CreateInstance(t, true);
            if (IsEngineType(t)) return v;
            object c = Activator.CreateInstance(t, true);
            CopyFields(v, c, map);
            return c;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            Type type = src.GetType();
            if (IsEngineType(type))
            {
                // 엔진 컴포넌트: 자신의 상태를 모두 복사한다
                for (Type t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Transform) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
                return;
            }
            foreach (FieldInfo f in SerializedFields(type))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serializer.CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Build(src, null, map);
            root.name = src.name + "(Clone)";
            // Of a RectTransform's own values, this stub copies only sizeDelta besides the local
            // position, rotation and scale. Unity's Instantiate copies anchors and pivot as well.
            foreach (KeyValuePair<Object, Object> p in map.ToArray())
                if (p.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, p.Value, map);
                else if (p.Key is RectTransform rt) ((RectTransform)p.Value).sizeDelta = rt.sizeDelta;

            Transform tr = root.transform;
            if (parent != null) tr.SetParent(parent, false);
            if (place)
            {
                tr.position = pos;
                tr.rotation = rot;
            }
            if (root.activeInHierarchy) EngineLoop.ActiveChanged(root, true);
            return map[original];
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            Transform s = src.transform, t = go.transform;
            map[s] = t;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                if (c is Behaviour b) ((Behaviour)n).SetEnabledQuiet(b.enabled);
                go.components.Add(n);
                map[c] = n;
            }
            for (int i = 0; i < s.childCount; i++)
                if (!s.GetChild(i).destroyed) Build(s.GetChild(i).gameObject, t, map);
            return go;
        }
    }
}
