// Stand-in for the Unity engine's Resources: assets under <app>/Resources. A prefab is a JSON file
// (<path>.json, format in the team notes) built into a GameObject that is in no scene; an image
// (<path>.png/.jpg) becomes a Texture2D or Sprite that only carries its name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            Object asset = IsImage(type) ? Image(path, type) : Prefab(path) ?? (type == typeof(Object) ? Image(path, StubType("Texture2D")) : null);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(Root, f))
                .Select(f => Path.ChangeExtension(f, null).Replace('\\', '/')).Distinct()
                .Select(f => Load(f, type)).Where(a => a != null).ToArray();
        }
        /// <summary>
        /// Finishes at once and frees nothing here, while Unity unloads assets that are no longer
        /// referenced and finishes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        /// <summary>
        /// Does nothing here, so the cache keeps the asset and later loads return the same object,
        /// while Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        static Type StubType(string name) { return typeof(Object).Assembly.GetType("UnityEngine." + name); }
        static bool IsImage(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType) if (t.Name == "Texture" || t.Name == "Sprite") return true;
            return false;
        }
        /// <summary>
        /// Any image file loads as a Sprite when a Sprite is asked for, with only its name set;
        /// Unity returns a Sprite only for an image imported as one.
        /// </summary>
        static Object Image(string path, Type type)
        {
            if (type == null || !imageExtensions.Any(e => File.Exists(Path.Combine(Root, path + e)))) return null;
            if (type.Name == "Texture" || type.IsAbstract) type = StubType("Texture2D");
            string key = path + "|" + type.Name;
            if (cache.TryGetValue(key, out Object cached) && cached != null) return cached;
            var image = (Object)Object.New(type);
            image.name = Path.GetFileName(path);
            return cache[key] = image;
        }

        static Object Prefab(string path)
        {
            string file = Path.Combine(Root, path + ".json");
            if (cache.TryGetValue(path, out Object cached) && cached != null) return cached;
            if (!File.Exists(file)) return null;
            using (JsonDocument doc = JsonDocument.Parse(Json(path).ToJsonString()))
            {
                var fields = new List<(object, JsonElement)>();
                GameObject root = Engine.Suspended(() => Build(doc.RootElement, null, fields));
                cache[path] = root;
                foreach (var (target, values) in fields) SetFields(target, values, root, path);
                return root;
            }
        }

        // A prefab variant names its "base" prefab: its keys replace the base's, its "children" are
        // added, and its "components" add their fields to the base's component of the same type.
        static JsonObject Json(string path)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            JsonObject o = JsonNode.Parse(File.ReadAllText(Path.Combine(Root, path + ".json")), null, options).AsObject();
            if (!o.TryGetPropertyValue("base", out JsonNode b)) return o;
            JsonObject m = Json((string)b);
            foreach (var p in o)
            {
                if (p.Key == "children") foreach (JsonNode c in p.Value.AsArray()) Items(m, "children").Add(c.DeepClone());
                else if (p.Key == "components")
                    foreach (JsonNode c in p.Value.AsArray())
                    {
                        JsonNode same = Items(m, "components").FirstOrDefault(x => (string)x["type"] == (string)c["type"]);
                        if (same == null) Items(m, "components").Add(c.DeepClone());
                        else foreach (var f in c["fields"].AsObject()) (same["fields"] ??= new JsonObject())[f.Key] = f.Value?.DeepClone();
                    }
                else if (p.Key != "base") m[p.Key] = p.Value?.DeepClone();
            }
            return m;
        }
        static JsonArray Items(JsonObject o, string key) { return (JsonArray)(o[key] ??= new JsonArray()); }

        static GameObject Build(JsonElement e, Transform parent, List<(object, JsonElement)> fields)
        {
            bool rect = e.TryGetProperty("rectTransform", out JsonElement r) && r.ValueKind == JsonValueKind.True;
            var go = new GameObject(Str(e, "name") ?? "GameObject", rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            if (parent != null) go.transform.SetParent(parent, false, false);
            if (e.TryGetProperty("active", out JsonElement a)) go.activeSelfValue = a.GetBoolean();
            if (e.TryGetProperty("layer", out JsonElement l)) go.layer = l.ValueKind == JsonValueKind.Number ? l.GetInt32() : LayerMask.NameToLayer(l.GetString());
            go.tag = Str(e, "tag") ?? go.tag;
            Transform t = go.transform;
            if (e.TryGetProperty("position", out JsonElement p)) t.localPosition = (Vector3)Value(p, typeof(Vector3), null, null);
            if (e.TryGetProperty("rotation", out JsonElement q)) t.localRotation = (Quaternion)Value(q, typeof(Quaternion), null, null);
            if (e.TryGetProperty("scale", out JsonElement s)) t.localScale = (Vector3)Value(s, typeof(Vector3), null, null);
            var claimed = new HashSet<Component>();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type type = FindType(Str(c, "type"));
                    if (type == null) { Debug.LogError("Prefab component type not found: " + Str(c, "type")); continue; }
                    Component comp = go.components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                    claimed.Add(comp);
                    if (c.TryGetProperty("enabled", out JsonElement en))
                    {
                        if (comp is Behaviour b) b.enabled = en.GetBoolean();
                        else if (comp is Collider col) col.enabled = en.GetBoolean();
                    }
                    if (c.TryGetProperty("fields", out JsonElement f)) fields.Add((comp, f));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Build(c, t, fields);
            return go;
        }

        static string Str(JsonElement e, string name) { return e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null; }

        static Type FindType(string name)
        {
            if (name == null) return null;
            if (types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
                found = all.FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
                if (found != null) break;
            }
            return types[name] = found;
        }

        static void SetFields(object target, JsonElement values, GameObject root, string path)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in values.EnumerateObject())
            {
                FieldInfo f = null;
                PropertyInfo prop = null;
                for (Type t = type; t != null && f == null && prop == null; t = t.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    f = t.GetField(p.Name, flags) ?? t.GetFields(flags).FirstOrDefault(x => x.GetCustomAttributes<FormerlySerializedAsAttribute>().Any(o => o.oldName == p.Name));
                    if (f == null) { prop = t.GetProperty(p.Name, flags); if (prop != null && !prop.CanWrite) prop = null; }
                }
                if (f == null && prop == null) { Debug.LogWarning("Prefab " + path + ": " + type.Name + " has no field " + p.Name); continue; }
                try
                {
                    object v = Value(p.Value, f != null ? f.FieldType : prop.PropertyType, root, path);
                    if (f != null) f.SetValue(target, v); else prop.SetValue(target, v);
                }
                catch (Exception ex) when (!(ex is OutOfMemoryException))
                {
                    Debug.LogError("Prefab " + path + ": " + type.Name + "." + p.Name + ": " + ex.Message);
                }
            }
        }

        static object Value(JsonElement v, Type t, GameObject root, string path)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(LayerMask))
            {
                if (v.ValueKind == JsonValueKind.Number) return (LayerMask)v.GetInt32();
                string[] names = v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(x => x.GetString()).ToArray() : v.GetString().Split(',');
                return (LayerMask)LayerMask.GetMask(names.Select(n => n.Trim()).ToArray());
            }
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v, t, root, path);
            if (v.ValueKind == JsonValueKind.Array && (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                object[] items = v.EnumerateArray().Select(x => Value(x, et, root, path)).ToArray();
                Array array = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                if (t.IsArray) return array;
                var list = (IList)Activator.CreateInstance(t);
                foreach (object o in array) list.Add(o);
                return list;
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                float[] n = v.EnumerateArray().Select(x => x.GetSingle()).Concat(new float[4]).ToArray();
                int count = v.GetArrayLength();
                if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                if (t == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
                if (t == typeof(Quaternion)) return count == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(n[0], n[1], n[2]);
                if (t == typeof(Color)) return new Color(n[0], n[1], n[2], count > 3 ? n[3] : 1f);
                if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
                if (t == typeof(Bounds)) return new Bounds(new Vector3(n[0], n[1], n[2]), new Vector3(n[3], n[4], n[5]));
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = Object.New(t);
                SetFields(o, v, root, path);
                return o;
            }
            throw new FormatException("cannot read " + v.ValueKind + " as " + t.Name);
        }

        // {"ref": "Child/Path"} inside the prefab (optionally "type" for the component), {"resource": "path"} another asset.
        static Object Reference(JsonElement v, Type t, GameObject root, string path)
        {
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("resource", out JsonElement res))
                return Load(res.GetString(), t);
            if (v.ValueKind != JsonValueKind.Object || !v.TryGetProperty("ref", out JsonElement refPath))
                throw new FormatException("expected {\"ref\": ...} or {\"resource\": ...}");
            string p = refPath.GetString().Trim('/');
            Transform target = p == "" || p == "." || p == root.name ? root.transform : root.transform.Find(p);
            if (target == null && p.StartsWith(root.name + "/")) target = root.transform.Find(p.Substring(root.name.Length + 1));
            if (target == null) throw new FormatException("no object at " + p);
            string typeName = Str(v, "type");
            if (typeName != null) return target.GetComponent(FindType(typeName));
            if (t == typeof(GameObject)) return target.gameObject;
            if (t == typeof(Object)) return target.gameObject;
            return target.GetComponent(t);
        }
    }
}
