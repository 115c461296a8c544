// Stand-in for UnityEngine.Resources and TextAsset: text files from the Resources folders of src/ and of
// Application.dataPath, prefabs that the host registered, and blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }

        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static List<string> sourceFolders;

        /// <summary>The Resources folders under src/, found from the working folder or the program's folder upwards.</summary>
        static IEnumerable<string> Folders()
        {
            if (sourceFolders == null)
            {
                sourceFolders = new List<string>();
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    {
                        string src = Path.Combine(dir.FullName, "src");
                        if (!File.Exists(Path.Combine(src, "Assembly-CSharp.csproj"))) continue;
                        sourceFolders.AddRange(Directory.GetDirectories(src, "Resources", SearchOption.AllDirectories)
                            .Where(d => !d.Contains(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar)
                                     && !d.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar)));
                        break;
                    }
                    if (sourceFolders.Count > 0) break;
                }
            }
            return new[] { Path.Combine(Application.dataPath, "Resources") }.Concat(sourceFolders);
        }

        static string FindFile(string path)
        {
            string dirPart = Path.GetDirectoryName(path) ?? "";
            string namePart = Path.GetFileName(path);
            foreach (string folder in Folders())
            {
                string dir = Path.Combine(folder, dirPart);
                if (!Directory.Exists(dir)) continue;
                string hit = Directory.GetFiles(dir, namePart + ".*")
                    .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == namePart && !f.EndsWith(".cs") && !f.EndsWith(".meta"));
                if (hit != null) return hit;
            }
            return null;
        }

        static TextAsset LoadText(string path)
        {
            string file = FindFile(path);
            return file == null ? null : new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }

        /// <summary>Registers a GameObject as the prefab loaded under that path; it is deactivated and kept across level loads.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.SetActive(false);
            prefab.transform.root.gameObject.keepOnLoad = true;
            prefab.isPrefabAsset = true;
            prefabs[path] = prefab;
        }

        static GameObject Prefab(string path, bool placeholder)
        {
            GameObject go;
            if (prefabs.TryGetValue(path, out go) && go != null) return go;
            if (!placeholder) return null;
            go = new GameObject(Path.GetFileName(path));
            RegisterPrefab(path, go);
            return go;
        }

        public static Object Load(string path)
        {
            return (Object)LoadText(path) ?? Prefab(path, false);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset)) return LoadText(path);
            // A GameObject path with no registered prefab gives an empty, deactivated placeholder
            // that stays registered; Unity returns null for a missing asset.
            if (systemTypeInstance == typeof(GameObject)) return Prefab(path, true);
            if (systemTypeInstance == typeof(Object)) return Load(path);
            // Any other type also never gives null here: a blank instance named after the path's
            // last part, whether or not a file exists.
            var blank = (Object)Activator.CreateInstance(systemTypeInstance, true);
            blank.name = Path.GetFileName(path);
            return blank;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// Always empty, whatever the folder holds; Unity returns every asset under the path.
        /// </summary>
        public static Object[] LoadAll(string path) { return new Object[0]; }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        internal static void Reset() { prefabs.Clear(); }
    }
}
