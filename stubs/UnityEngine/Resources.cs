// Stand-in for UnityEngine.Resources: assets the host registered, ScriptableObjects and TextAssets read from
// src/Resources/<path>.json (or .txt), and blank placeholders for art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string folder;

        /// <summary>The game's src/Resources folder: GAME_RESOURCES, else found above the program's folder.</summary>
        internal static string RootPath
        {
            get
            {
                if (folder != null) return folder;
                string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return folder = env;
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p)) return folder = p;
                }
                return folder = Path.Combine(AppContext.BaseDirectory, "src", "Resources");
            }
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            Object reg;
            if (registered.TryGetValue(path, out reg) && reg != null)
            {
                if (type.IsInstanceOfType(reg)) return reg;
                GameObject go = reg as GameObject;
                return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            string key = type.FullName + ":" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object loaded = Read(path, type);
            if (loaded != null)
            {
                loaded.name = Path.GetFileName(path);
                cache[key] = loaded;
            }
            return loaded;
        }

        static Object Read(string path, Type type)
        {
            string json = Path.Combine(RootPath, path + ".json"), txt = Path.Combine(RootPath, path + ".txt");
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                if (!File.Exists(json)) return null;
                ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(json), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                        Fill(so, doc.RootElement);
                }
                catch (Exception e)
                {
                    Debug.LogError("Resources.Load: cannot read " + json + ": " + e.Message);
                }
                so.Wake();
                return so;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = File.Exists(json) ? json : File.Exists(txt) ? txt : null;
                return file == null ? null : new TextAsset(File.ReadAllBytes(file));
            }
            // Art types are made blank for any path, whether or not a file exists, so they never
            // give null here; Unity's Resources.Load returns null for a path with no asset.
            if (typeof(Texture2D).IsAssignableFrom(type)) return new Texture2D(1, 1);
            if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Material) || type == typeof(Mesh) || type == typeof(Font) || type == typeof(AnimationClip))
                return (Object)Activator.CreateInstance(type);
            return null;
        }

        /// <summary>Sets the fields Unity would serialize (public or [SerializeField]) from the JSON object's properties of the same name.</summary>
        static void Fill(object target, JsonElement e)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    JsonElement v;
                    if (e.TryGetProperty(f.Name, out v)) f.SetValue(target, Value(v, f.FieldType));
                }
        }

        static object Value(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            if (t.IsPrimitive || t == typeof(decimal))
                return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            // A field holding a UnityEngine.Object is read from a JSON string taken as a Resources
            // path and loaded through Load, and any other JSON value gives null, unlike Unity's
            // serialized object references.
            if (typeof(Object).IsAssignableFrom(t)) return v.ValueKind == JsonValueKind.String ? Load(v.GetString(), t) : null;
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array a = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement x in v.EnumerateArray()) a.SetValue(Value(x, et), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Value(x, t.GetGenericArguments()[0]));
                return list;
            }
            if (t.IsAbstract || t.IsInterface || v.ValueKind != JsonValueKind.Object) return null;
            object o = Activator.CreateInstance(t, true);
            Fill(o, v);
            return o;
        }

        internal static void Clear()
        {
            registered.Clear();
            cache.Clear();
            folder = null;
        }
    }
}
