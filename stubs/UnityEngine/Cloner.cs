// Stand-in for Unity's Instantiate: a deep copy of a GameObject tree with its components' serialized
// fields (public or [SerializeField]); references inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var c = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, c, new Dictionary<Object, Object>());
                c.name = so.name + "(Clone)";
                return c;
            }
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            EngineHost.BeginBuild();
            GameObject root;
            try
            {
                root = CopyTree(srcRoot, map, made);
                root.name = srcRoot.name + "(Clone)";
                foreach (var kv in map.ToList())
                    if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
                foreach (var g in made)
                {
                    g.isAsset = false;
                    g.dontDestroy = false;
                }
                var t = root.transform;
                if (parent != null)
                {
                    t.parentT = parent;
                    parent.children.Add(t);
                    if (parent.gameObject.isAsset) EngineHost.MakeAsset(root);
                }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally
            {
                EngineHost.EndBuild();
            }
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.activeSelfFlag = src.activeSelfFlag;
            made.Add(dst);
            map[src] = dst;
            var st = src.transform;
            if (st is RectTransform srt)
            {
                var rt = new RectTransform { anchorMin = srt.anchorMin, anchorMax = srt.anchorMax, pivot = srt.pivot, sizeDelta = srt.sizeDelta };
                rt.gameObject = dst;
                dst.components[0] = rt;
            }
            var dt = dst.transform;
            dt.localPos = st.localPos; dt.localRot = st.localRot; dt.localScl = st.localScl;
            map[st] = dt;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = dst;
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (var ch in st.children)
            {
                var cc = CopyTree(ch.gameObject, map, made);
                cc.transform.parentT = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        static readonly Assembly engine = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !(t.Assembly == engine) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == engine) yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), f.FieldType, map, f.DeclaringType.Assembly == engine);
                if (v is Skip) continue;
                f.SetValue(dst, v);
            }
        }

        sealed class Skip { internal static readonly Skip Value = new Skip(); }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, bool engineOwned)
        {
            // A null field stays null in the copy, while Unity's serializer gives a null array,
            // List or [Serializable] class field an empty array, an empty list or a new instance
            // in the clone.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var vt = v.GetType();
            // Any struct is copied whole here, while Unity copies a custom struct field only when
            // the struct is marked [Serializable].
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) return v;
            if (v is UnityEventBase ev) return ev.CloneWith(x => x != null && map.TryGetValue(x, out var mm) ? mm : x);
            if (v is Array arr)
            {
                var et = vt.GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), et, map, engineOwned), i);
                return na;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, et, map, engineOwned));
                return nl;
            }
            if (v is IDictionary d) return engineOwned ? Activator.CreateInstance(vt, d) : Skip.Value;
            // The copy takes the value's runtime type, while Unity serializes a plain
            // [Serializable] class field as its declared type, so a derived instance comes back as
            // the base type.
            if (vt.IsDefined(typeof(SerializableAttribute)) && vt.IsClass)
            {
                var copy = Activator.CreateInstance(vt, true);
                CopyFields(v, copy, map);
                return copy;
            }
            return engineOwned ? v : Skip.Value;
        }
    }
}
