// Stands in for the Unity engine (UnityEngine): assets and their loading from the Resources folder beside the
// program. Art and sound are blank placeholders; prefabs and ScriptableObjects are JSON files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The width, height and depth are ignored in this stub, unlike Unity, where they set the
        /// size of the texture and its depth buffer.
        /// </summary>
        public RenderTexture(int _width, int _height, int _depth)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    /// <summary>A placeholder clip: it plays for one second.</summary>
    public class AudioClip : Object
    {
        public float length => 1f;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static string Root => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        public static T Load<T>(string _path) where T : Object => (T)Load(_path, typeof(T));

        /// <summary>Null when no file of a fitting kind is there.</summary>
        public static Object Load(string _path, Type _type)
        {
            string folder = Path.Combine(Root, Path.GetDirectoryName(_path) ?? string.Empty);
            string name = Path.GetFileName(_path);
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != name) continue;
                string ext = Path.GetExtension(file);
                if (_type == typeof(TextAsset) && (ext == ".xml" || ext == ".txt" || ext == ".json"))
                {
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
                }
                if ((_type == typeof(GameObject) || typeof(Behaviour).IsAssignableFrom(_type)) && ext == ".prefab")
                {
                    var asset = new GameObject(name, false) { m_kPrefab = JsonMapper.ToObject(File.ReadAllText(file)) };
                    return _type == typeof(GameObject) ? (Object)asset : asset.Attach(_type);
                }
                if (typeof(ScriptableObject).IsAssignableFrom(_type) && ext == ".asset")
                {
                    var data = (Object)JsonMapper.ToObject(File.ReadAllText(file), _type);
                    data.name = name;
                    return data;
                }
                if (_type == typeof(Sprite) || _type == typeof(Texture2D) || _type == typeof(AudioClip))
                {
                    var placeholder = (Object)Activator.CreateInstance(_type);
                    placeholder.name = name;
                    return placeholder;
                }
            }
            return null;
        }

        /// <summary>Completes on the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string _path) where T : Object => new ResourceRequest { asset = Load(_path, typeof(T)) };

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object _asset)
        {
        }
    }

    /// <summary>
    /// Builds scene objects from prefab JSON: {"name", "active", "components": {type: {field: value}}, "children"}.
    /// A value for a field of a Unity object type is the path of an object in the same prefab.
    /// </summary>
    internal static class Prefab
    {
        private static Dictionary<string, Type> s_kTypes;

        private static Type ComponentType(string _name)
        {
            if (s_kTypes == null)
            {
                s_kTypes = new Dictionary<string, Type>();
                foreach (Type t in typeof(Behaviour).Assembly.GetTypes())
                {
                    if (typeof(Behaviour).IsAssignableFrom(t) && !t.IsAbstract) s_kTypes[t.Name] = t;
                }
            }
            if (!s_kTypes.TryGetValue(_name, out Type type)) throw new InvalidDataException("prefab names an unknown component " + _name);
            return type;
        }

        public static GameObject Build(JsonData _data)
        {
            var built = new List<KeyValuePair<GameObject, JsonData>>();
            GameObject root = Create(_data, null, built);
            foreach (var pair in built)
            {
                if (!pair.Value.ContainsKey("components")) continue;
                foreach (string typeName in pair.Value["components"].Keys)
                {
                    Behaviour c = pair.Key.GetComponent(ComponentType(typeName));
                    JsonData fields = pair.Value["components"][typeName];
                    foreach (string field in fields.Keys) Assign(c, field, fields[field], root);
                }
            }
            if (root.activeSelf) Engine.ActiveChanged(root, true);
            return root;
        }

        private static GameObject Create(JsonData _data, Transform _parent, List<KeyValuePair<GameObject, JsonData>> _built)
        {
            var go = new GameObject((string)_data["name"]);
            go.m_bActiveSelf = !_data.ContainsKey("active") || (bool)_data["active"];
            if (_parent != null)
            {
                go.transform.m_kParent = _parent;
                _parent.m_kChildren.Add(go.transform);
            }
            if (_data.ContainsKey("components"))
            {
                foreach (string typeName in _data["components"].Keys) go.Attach(ComponentType(typeName));
            }
            _built.Add(new KeyValuePair<GameObject, JsonData>(go, _data));
            if (_data.ContainsKey("children"))
            {
                foreach (JsonData child in _data["children"]) Create(child, go.transform, _built);
            }
            return go;
        }

        private static void Assign(Behaviour _target, string _name, JsonData _value, GameObject _root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = _target.GetType().GetField(_name, flags);
            PropertyInfo property = field == null ? _target.GetType().GetProperty(_name, flags) : null;
            Type type = field?.FieldType ?? property?.PropertyType ?? throw new InvalidDataException(_target.GetType().Name + " has no field " + _name);
            object value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = (string)_value;
                GameObject go = path.Length == 0 ? _root : _root.transform.Find(path)?.gameObject;
                if (go == null) throw new InvalidDataException("prefab path not found: " + path);
                value = type == typeof(GameObject) ? (object)go : go.GetComponent(type);
            }
            else if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                var v = new Vector3(Number(_value[0]), Number(_value[1]), _value.Count > 2 ? Number(_value[2]) : 0);
                value = type == typeof(Vector2) ? (object)(Vector2)v : v;
            }
            else if (_value.IsString || _value.IsBoolean)
            {
                value = _value.IsString ? (object)(string)_value : (bool)_value;
            }
            else
            {
                value = Convert.ChangeType(Number(_value), type);
            }
            if (field != null) field.SetValue(_target, value);
            else property.SetValue(_target, value);
        }

        private static float Number(JsonData _value) => _value.IsInt ? (int)_value : _value.IsLong ? (long)_value : (float)(double)_value;
    }

    /// <summary>Reads file:// URLs from disk at once; any other URL ends in an error (no network here).</summary>
    public class WWW : IDisposable
    {
        public WWW(string _url)
        {
            url = _url;
            try
            {
                if (!_url.StartsWith("file://")) throw new IOException("no network: " + _url);
                bytes = File.ReadAllBytes(_url.Substring("file://".Length));
            }
            catch (Exception e)
            {
                error = e.Message;
                bytes = new byte[0];
            }
        }

        public string url { get; }

        public byte[] bytes { get; }

        public string error { get; }

        /// <summary>
        /// Always true because the constructor reads the file at once, unlike Unity's WWW, which
        /// fetches in the background and reports false until the download finishes.
        /// </summary>
        public bool isDone => true;

        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// A blank texture named after the URL, unlike Unity, which decodes the downloaded bytes
        /// into the image.
        /// </summary>
        public Texture2D texture => new Texture2D { name = Path.GetFileNameWithoutExtension(url) };

        /// <summary>
        /// Nothing is released here, unlike Unity, where disposing aborts a download still in
        /// progress and frees its data.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
