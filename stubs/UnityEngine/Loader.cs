// Engine stand-in: builds objects from the plain JSON format that stands in for the engine's
// prefab and scene files: one object tree a file (name, tag, active, position, scale, rotation,
// components, children). A field value is converted to the field's declared type; an object
// reference is the name of an object in the same file or "Prefab/X"; a Button's onClick lists
// persistent calls "Type.Method(argument)", aimed at the first component of that type in the file.
// In a scene file the top object stands for the scene and its children are the scene's root objects.
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class Loader
    {
        readonly string file;
        readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
        readonly List<(object target, JsonElement json)> fields = new List<(object, JsonElement)>();
        readonly List<GameObject> created = new List<GameObject>();

        Loader(string file) { this.file = file; }

        public static GameObject LoadTemplate(string file)
        {
            var loader = new Loader(file);
            GameObject root = loader.Build(Parse(file), null);
            loader.AssignFields();
            return root;
        }

        public static void LoadScene(string file)
        {
            var loader = new Loader(file);
            JsonElement scene = Parse(file);
            if (scene.TryGetProperty("children", out var roots))
                foreach (var child in roots.EnumerateArray()) loader.Build(child, null);
            loader.AssignFields();
            Engine.Activate(loader.created);
        }

        static JsonElement Parse(string file) =>
            JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;

        GameObject Build(JsonElement json, GameObject parent)
        {
            var go = new GameObject(json.GetProperty("name").GetString(), false);
            created.Add(go);
            if (!named.ContainsKey(go.name)) named[go.name] = go;
            if (json.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (json.TryGetProperty("active", out var active)) go.activeSelfValue = active.GetBoolean();
            if (json.TryGetProperty("components", out var components))
                foreach (var c in components.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Component component;
                    if (typeName == "RectTransform") { go.UseRectTransform(); component = go.transform; }
                    else if (typeName == "Transform") component = go.transform;
                    else
                    {
                        component = (Component)Activator.CreateInstance(Engine.FindType(typeName), true);
                        component.Attach(go);
                        go.components.Add(component);
                    }
                    fields.Add((component, c));
                }
            if (parent != null)
            {
                go.transform.parentTransform = parent.transform;
                parent.transform.children.Add(go.transform);
            }
            if (json.TryGetProperty("position", out var p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3));
            if (json.TryGetProperty("scale", out var s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3));
            // Rotation is read as Euler angles and passed to Quaternion.Euler, whereas Unity's own
            // scene files store the quaternion's four components.
            if (json.TryGetProperty("rotation", out var r)) go.transform.localRotation = (Quaternion)Convert(r, typeof(Quaternion));
            if (json.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Build(child, go);
            return go;
        }

        void AssignFields()
        {
            foreach (var (target, json) in fields)
                foreach (var property in json.EnumerateObject())
                    if (property.Name != "type") SetMember(target, property.Name, property.Value);
        }

        void SetMember(object target, string member, JsonElement value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo f = t.GetField(member, flags);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
                PropertyInfo p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
            }
            throw new InvalidDataException(file + ": " + target.GetType().Name + " has no field " + member);
        }

        object Convert(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Quaternion))
            {
                float[] n = v.EnumerateArray().Select(e => (float)e.GetDouble()).ToArray();
                var vector = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
                if (t == typeof(Quaternion)) return Quaternion.Euler(vector);
                return t == typeof(Vector2) ? (object)(Vector2)vector : vector;
            }
            if (t == typeof(Color)) return ParseColor(v.GetString());
            // Each sprite or clip field gets a new object built from its name, so two fields
            // naming the same asset hold separate instances, unlike Unity, which links both to the
            // one asset.
            if (t == typeof(Sprite)) return new Sprite(v.GetString());
            if (t == typeof(AudioClip)) return new AudioClip(v.GetString());
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return Reference(v.GetString(), t);
            if (typeof(UnityEvent).IsAssignableFrom(t)) return Event(v, t);
            if (t.IsArray)
            {
                var items = v.EnumerateArray().ToList();
                var array = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], t.GetElementType()), i);
                return array;
            }
            object instance = Activator.CreateInstance(t, true);
            foreach (var property in v.EnumerateObject()) SetMember(instance, property.Name, property.Value);
            return instance;
        }

        Object Reference(string name, Type t)
        {
            // References go by object name, so when two objects in a file share a name both
            // resolve to the first one built, while Unity's files refer to objects by a file-local
            // ID.
            GameObject go = name.StartsWith("Prefab/") ? Resources.Load<GameObject>(name) : named.GetValueOrDefault(name);
            if (go == null) throw new InvalidDataException(file + ": no object " + name);
            if (t == typeof(GameObject)) return go;
            return go.GetComponent(t) ?? throw new InvalidDataException(file + ": " + name + " has no " + t.Name);
        }

        object Event(JsonElement calls, Type t)
        {
            var e = (UnityEvent)Activator.CreateInstance(t);
            foreach (var call in calls.EnumerateArray())
            {
                string text = call.GetString();
                int dot = text.IndexOf('.'), open = text.IndexOf('(');
                string typeName = text.Substring(0, dot);
                string method = open < 0 ? text.Substring(dot + 1) : text.Substring(dot + 1, open - dot - 1);
                string argument = open < 0 ? null : text.Substring(open + 1, text.Length - open - 2);
                Type type = Engine.FindType(typeName);
                Object target = created.SelectMany(go => go.components).FirstOrDefault(type.IsInstanceOfType) ?? throw new InvalidDataException(file + ": no " + typeName + " for " + text);
                e.AddPersistentCall(target, method, argument);
            }
            return e;
        }

        static Color ParseColor(string hex)
        {
            hex = hex.TrimStart('#');
            float Part(int i) => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f;
            return new Color(Part(0), Part(2), Part(4), hex.Length >= 8 ? Part(6) : 1f);
        }
    }
}
