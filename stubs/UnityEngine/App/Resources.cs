// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset (Unity engine, not available here): text assets read from <app dir>/Resources, other assets are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                // Strip a UTF-8 byte order mark, as Unity does.
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
        private static readonly string[] preferred = { ".txt", ".json", ".csv", ".bytes" };

        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((type, path), out var hit) && hit) return hit;
            Object result;
            // Only text assets are read from disk. Any other loadable type gets a new blank
            // instance for any path, where Unity returns null when no asset exists there.
            if (type == typeof(TextAsset))
            {
                string file = FindFile(path);
                if (file == null) return null;
                result = new TextAsset(File.ReadAllBytes(file));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                result = ScriptableObject.CreateInstance(type);
            else if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            else
                result = (Object)Activator.CreateInstance(type, true);
            result.name = Path.GetFileName(path);
            cache[(type, path)] = result;
            return result;
        }

        private static string FindFile(string path)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            string stem = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f, StringComparer.Ordinal).ToList();
            foreach (var ext in preferred)
            {
                var f = files.FirstOrDefault(x => string.Equals(Path.GetExtension(x), ext, StringComparison.OrdinalIgnoreCase));
                if (f != null) return f;
            }
            return files.FirstOrDefault();
        }
    }
}
