// Stand-in for UnityEngine.Object: names, Unity's "destroyed == null", Destroy, Instantiate (deep copy), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] int instanceId = ++nextId;
        string m_Name = "";
        static int nextId;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>Destroyed at the end of the frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            // Objects that are neither GameObjects nor Components are marked destroyed at once in
            // this stub, and the delay t is ignored for them, unlike Unity, which defers every
            // Destroy until the end of the frame.
            if (obj is GameObject || obj is Component) Engine.QueueDestroy(obj, t);
            else obj.destroyed = true;
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.LiveObjects(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.LiveObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.LiveObjects(type)) return o;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
    }

    /// <summary>Instantiate: copies a GameObject tree (or a lone object) and remaps references into the copy.</summary>
    static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly StubAssembly = typeof(Object).Assembly;

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcRoot == null)
            {
                Object copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) ((ScriptableObject)copy).Wake();
                return copy;
            }
            List<KeyValuePair<Object, Object>> pairs = new List<KeyValuePair<Object, Object>>();
            GameObject root = CopyTree(srcRoot, map, pairs);
            foreach (KeyValuePair<Object, Object> p in pairs) CopyFields(p.Key, p.Value, map);
            root.name = srcRoot.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.localPosition = position.Value;
                root.transform.localRotation = rotation.Value;
            }
            if (root.activeInHierarchy) Engine.Activate(root);
            return (Object)map[original];
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Object, Object>> pairs)
        {
            GameObject dst = new GameObject(src.name, false);
            map[src] = dst;
            dst.CopyStateFrom(src);
            foreach (Component c in src.components)
            {
                Component d = c is Transform ? dst.ReplaceTransform(c.GetType()) : dst.AttachRaw(c.GetType());
                map[c] = d;
                pairs.Add(new KeyValuePair<Object, Object>(c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cd = CopyTree(child.gameObject, map, pairs);
                cd.transform.AttachTo(dst.transform);
            }
            return dst;
        }

        /// <summary>Stand-in types keep all their state; game types copy what Unity serializes (public or [SerializeField]).</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            bool all = !(src is Object) || src.GetType().Assembly == StubAssembly;
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!all && t.Assembly != StubAssembly && (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))) continue;
                    object v = Convert(f.GetValue(src), map);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object Convert(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object)
            {
                object m;
                return map.TryGetValue(v, out m) ? m : v;
            }
            if (t.IsValueType || v is string || v is Type) return v;
            object done;
            if (map.TryGetValue(v, out done)) return done;
            // Plain delegate fields are copied here, with targets inside the cloned tree remapped
            // to their copies, unlike Unity, which does not serialize System delegates, so an
            // instantiated copy would not keep them there.
            if (v is Delegate)
            {
                Delegate result = null;
                foreach (Delegate d in ((Delegate)v).GetInvocationList())
                {
                    object target;
                    Delegate nd = d.Target != null && map.TryGetValue(d.Target, out target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
                    result = Delegate.Combine(result, nd);
                }
                return result;
            }
            if (v is Array)
            {
                Array a = (Array)v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = Convert(a.GetValue(i), map);
                    if (e != Skip) na.SetValue(e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object o in (IList)v)
                {
                    object e = Convert(o, map);
                    nl.Add(e == Skip ? null : e);
                }
                return nl;
            }
            bool serializable = t.Assembly == StubAssembly || (t.IsDefined(typeof(SerializableAttribute), false) && !t.Namespace.StartsWithOrdinal("System"));
            if (!serializable) return Skip;
            object copy = New(t);
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }

        static bool StartsWithOrdinal(this string s, string prefix) { return s != null && s.StartsWith(prefix, StringComparison.Ordinal); }
    }
}
