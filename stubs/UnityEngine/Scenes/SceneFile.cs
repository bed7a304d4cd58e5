// Engine stand-in: reads scene, prefab and resource files (JSON) into objects, in place of Unity's
// serialised scene and prefab data. The form (comments and trailing commas allowed):
//
// { "objects": [ { "id": "cam", "name": "Main Camera", "tag": "MainCamera", "layer": 0 /* or a name */,
//                  "active": true, "parent": "someId", "position": [0,0,0] /* local, as all three */,
//                  "rotation": [0,0,0] /* euler degrees, or [x,y,z,w] */, "scale": [1,1,1],
//                  "components": [ { "type": "SplashLogoControl", "id": "optional", "enabled": true,
//                                    "fields": { "platformShowTime": 1.5, "Splash": { "ref": "splashId" } } } ] } ],
//   "prefabs": [ objects of the same form, kept out of the scene: cloned by Instantiate ],
//   "assets":  [ { "id": "boom", "asset": "AudioClip", "name": "boom", "length": 1.2 } ] }
//
// In a resource file the "objects" are a prefab (its first root object is the resource), or the whole
// file is one asset placeholder ({ "asset": "Material", "name": ... }).
// Fields are set by reflection as Unity serialises them: public fields and [SerializeField] fields, on
// the type and its base classes ([NonSerialized], static and readonly fields are left alone); an engine
// type's public settable properties may be set too (a renderer's "sharedMaterials", a curve's "keys").
// Values: numbers, strings, bools; enums by name (or number); Vector2/3/4, Quaternion (euler or xyzw),
// Color (rgb or rgba), Rect and Keyframe as arrays of numbers; LayerMask as a number or a list of layer
// names; arrays and List<T> as arrays; any other class or struct (nested [Serializable] classes, an
// AnimationCurve's {"keys": [[t, v, in, out]], "postWrapMode": "Loop"}) as an object of its fields.
// Engine objects: {"ref": id} names an object, a component or an asset of the same file (a GameObject
// field takes the object; a component field takes that component, or the first one of its type on the
// object); {"resource": "path"} loads from the resources folder; {"asset": "AudioClip", "name": ...,
// fields...} is a placeholder asset (AudioClip, AnimationClip with length, wrapMode and events
// [{ "time": 0.5, "functionName": "Fire" }], Material, Texture, Font, Mesh, Shader): nothing is drawn.
// Component types are looked up by name across the loaded assemblies (game types in the global
// namespace, engine types in UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class SceneFile
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        readonly Dictionary<string, Object> ids = new Dictionary<string, Object>();
        readonly List<(Component, JsonElement)> components = new List<(Component, JsonElement)>();

        internal static JsonElement Parse(string path)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), options)) return doc.RootElement.Clone();
        }

        /// <summary>Builds a file's objects with activation held back; hands back the "objects" entries in
        /// file order (as prefabs when asPrefab, else as live scene objects).</summary>
        internal static List<GameObject> Build(JsonElement root, bool asPrefab)
        {
            SceneFile file = new SceneFile();
            List<(GameObject go, JsonElement e)> built = new List<(GameObject, JsonElement)>();
            Engine.suspendActivation++;
            try
            {
                if (root.TryGetProperty("objects", out JsonElement objects))
                    foreach (JsonElement e in objects.EnumerateArray()) built.Add((file.Create(e, asPrefab), e));
                int count = built.Count;
                if (root.TryGetProperty("prefabs", out JsonElement prefabs))
                    foreach (JsonElement e in prefabs.EnumerateArray()) built.Add((file.Create(e, true), e));
                foreach ((GameObject go, JsonElement e) in built) file.Place(go, e);
                if (root.TryGetProperty("assets", out JsonElement assets))
                    foreach (JsonElement a in assets.EnumerateArray()) file.MakeAsset(a);
                foreach ((Component c, JsonElement e) in file.components)
                {
                    if (e.TryGetProperty("enabled", out JsonElement en)) Cloner.SetEnabled(c, en.GetBoolean());
                    if (e.TryGetProperty("fields", out JsonElement fields)) file.Fill(c, fields, false);
                    Cloner.Normalise(c);
                }
                return built.GetRange(0, count).Select(b => b.go).ToList();
            }
            finally { Engine.suspendActivation--; }
        }

        GameObject Create(JsonElement e, bool prefab)
        {
            GameObject go = new GameObject(Str(e, "name") ?? "GameObject", prefab);
            if (Str(e, "id") is string id) ids[id] = go;
            if (Str(e, "tag") is string tag) go.tag = tag;
            if (e.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.String ? ProjectSettings.NameToLayer(layer.GetString()) : layer.GetInt32();
            if (e.TryGetProperty("active", out JsonElement active)) go.activeSelfFlag = active.GetBoolean();
            if (!e.TryGetProperty("components", out JsonElement comps)) return go;
            foreach (JsonElement c in comps.EnumerateArray())
            {
                Type type = FindType(Str(c, "type"));
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogError("The referenced script (" + Str(c, "type") + ") on " + go.name + " is missing!");
                    continue;
                }
                Component comp = Cloner.Attach(go, type);
                components.Add((comp, c));
                if (Str(c, "id") is string cid) ids[cid] = comp;
            }
            return go;
        }

        void Place(GameObject go, JsonElement e)
        {
            if (Str(e, "parent") is string parent)
            {
                if (ids.TryGetValue(parent, out Object p) && p is GameObject pg && pg.isPrefab == go.isPrefab) go.transform.SetParent(pg.transform, false);
                else Debug.LogError("Scene file: " + go.name + " has no parent object with id " + parent);
            }
            Transform t = go.transform;
            if (e.TryGetProperty("position", out JsonElement pos)) t.localPosition = (Vector3)Read(pos, typeof(Vector3));
            if (e.TryGetProperty("rotation", out JsonElement rot)) t.localRotation = (Quaternion)Read(rot, typeof(Quaternion));
            if (e.TryGetProperty("scale", out JsonElement scale)) t.localScale = (Vector3)Read(scale, typeof(Vector3));
        }

        void Fill(object target, JsonElement fields, bool asset)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                if (asset && (p.Name == "asset" || p.Name == "id")) continue;
                FieldInfo f = Cloner.Fields(type).FirstOrDefault(x => x.Name == p.Name);
                PropertyInfo prop = f == null && type.Assembly == typeof(Object).Assembly ? type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance) : null;
                if (f != null) f.SetValue(target, Read(p.Value, f.FieldType));
                else if (prop != null && prop.SetMethod != null && prop.SetMethod.IsPublic) prop.SetValue(target, Read(p.Value, prop.PropertyType));
                else Debug.LogError("Scene file: " + type.Name + " has no serialised field " + p.Name);
            }
        }

        object Read(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t)) return Adapt(ReadObject(v), t);
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(LayerMask))
            {
                if (v.ValueKind == JsonValueKind.Number) return (LayerMask)v.GetInt32();
                int mask = 0;
                foreach (JsonElement n in v.EnumerateArray())
                {
                    int layer = ProjectSettings.NameToLayer(n.GetString());
                    if (layer < 0) Debug.LogError("Scene file: no layer named " + n.GetString());
                    else mask |= 1 << layer;
                }
                return (LayerMask)mask;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly && v.ValueKind == JsonValueKind.Array)
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                Func<int, float> at = i => i < f.Length ? f[i] : 0f;
                if (t == typeof(Vector2)) return new Vector2(at(0), at(1));
                if (t == typeof(Vector3)) return new Vector3(at(0), at(1), at(2));
                if (t == typeof(Vector4)) return new Vector4(at(0), at(1), at(2), at(3));
                if (t == typeof(Quaternion)) return f.Length == 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(at(0), at(1), at(2));
                if (t == typeof(Color)) return new Color(at(0), at(1), at(2), f.Length > 3 ? f[3] : 1f);
                if (t == typeof(Rect)) return new Rect(at(0), at(1), at(2), at(3));
                if (t == typeof(Keyframe)) return new Keyframe(at(0), at(1), at(2), at(3));
            }
            if (t.IsArray)
            {
                Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
                int i = 0;
                foreach (JsonElement x in v.EnumerateArray()) a.SetValue(Read(x, t.GetElementType()), i++);
                return a;
            }
            if (Cloner.IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Read(x, t.GetGenericArguments()[0]));
                return list;
            }
            object o = Cloner.New(t);
            Fill(o, v, false);
            return o;
        }

        Object ReadObject(JsonElement v)
        {
            bool isObject = v.ValueKind == JsonValueKind.Object;
            if (isObject && v.TryGetProperty("ref", out JsonElement r))
            {
                if (ids.TryGetValue(r.GetString(), out Object o)) return o;
                Debug.LogError("Scene file: nothing has the id " + r.GetString());
                return null;
            }
            if (isObject && v.TryGetProperty("resource", out JsonElement path)) return Resources.Load(path.GetString());
            if (isObject && v.TryGetProperty("asset", out _)) return MakeAsset(v);
            Debug.LogError("Scene file: an object reference needs ref, resource or asset: " + v);
            return null;
        }

        static Object Adapt(Object o, Type t)
        {
            if (o == null || t.IsInstanceOfType(o)) return o;
            GameObject go = o as GameObject ?? (o as Component)?.gameObjectRef;
            Object found = go == null ? null : t == typeof(GameObject) ? go : typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
            if (found == null) Debug.LogError("Scene file: " + o.name + " has no " + t.Name);
            return found;
        }

        internal Object MakeAsset(JsonElement e)
        {
            Type type = FindType(Str(e, "asset"));
            if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                Debug.LogError("Scene file: no asset type " + Str(e, "asset"));
                return null;
            }
            Object a = (Object)Activator.CreateInstance(type, true);
            a.name = "";
            Fill(a, e, true);
            if (Str(e, "id") is string id) ids[id] = a;
            return a;
        }

        static string Str(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        /// <summary>A type by name: the game's (global namespace) or the engine's.</summary>
        internal static Type FindType(string name)
        {
            if (name == null) return null;
            if (types.TryGetValue(name, out Type found)) return found;
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                if (pass == 1)
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                        foreach (AssemblyName r in a.GetReferencedAssemblies())
                            try { Assembly.Load(r); } catch (Exception) { }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    found = found ?? a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI." + name);
            }
            return types[name] = found;
        }
    }
}
