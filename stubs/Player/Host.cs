// The host: does the Unity editor's part (building objects, setting inspector values, registering prefabs) and the
// user's part (keys, mouse, IMGUI entries, NGUI messages), and runs frames; one typed command a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    public class Host
    {
        readonly TextWriter output;
        public bool finished { get; private set; }

        public Host(TextWriter output)
        {
            this.output = output;
            Application.buildLevel = BuildLevel;
        }

        /// <summary>Whether the level being built was loaded by itself, not additively (its `alone` lines run).</summary>
        bool alone;

        /// <summary>A level that loads is built from Scenes/LEVEL.txt beside the host, when there is one; its objects wake
        /// as the load ends.</summary>
        void BuildLevel(string level, bool additive)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Scenes", level + ".txt");
            if (!File.Exists(file)) return;
            alone = !additive;
            try
            {
                RunScene(file);
            }
            finally
            {
                alone = false;
            }
            Engine.holdAwake = false;
        }

        /// <summary>The scene files built so far; a file built again finds the roots kept over the load (the prefabs, which
        /// are assets, and what the code keeps) as they are, and its lines for them are not run twice.</summary>
        readonly HashSet<string> built = new HashSet<string>();
        HashSet<string> kept;

        void RunScene(string file)
        {
            HashSet<string> outer = kept;
            kept = built.Add(Path.GetFullPath(file)) ? null : new HashSet<string>(Engine.Roots().Select(r => r.name));
            try
            {
                RunFile(file);
            }
            finally
            {
                kept = outer;
            }
        }

        /// <summary>Starts with a level other than the launch (the TOC, the CAVE): it loads as the player's first scene.</summary>
        public void StartLevel(string level)
        {
            Application.LoadLevel(level);
            Engine.Step();
        }

        /// <summary>The folder of the command file running, where a relative @file is looked for first.</summary>
        static string folder;

        public void RunFile(string path)
        {
            string outer = folder;
            folder = Path.GetDirectoryName(Path.GetFullPath(path));
            try
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    if (finished) return;
                    Run(line);
                }
            }
            finally
            {
                folder = outer;
            }
        }

        /// <summary>Runs one command line; an error is printed and the host goes on.</summary>
        public void Run(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0 || words[0].StartsWith("#")) return;
            try
            {
                Do(words[0], words.Skip(1).ToList());
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                output.WriteLine("error: " + line.Trim() + ": " + inner.Message);
            }
        }

        static readonly string[] editorCommands = { "new", "add", "set", "get", "prefab", "bundle", "tree" };

        void Do(string command, List<string> a)
        {
            // a scene file's parts: another command file (beside this one), and lines only a level loaded by itself runs
            if (command == "include")
            {
                RunScene(Path.Combine(folder, a[0]));
                return;
            }
            if (command == "alone")
            {
                if (alone) Do(a[0], a.Skip(1).ToList());
                return;
            }
            if (kept != null && Array.IndexOf(editorCommands, command) >= 0 && kept.Contains(a[0].Trim('/').Split('/')[0])) return;
            Engine.holdAwake = Array.IndexOf(editorCommands, command) >= 0;
            switch (command)
            {
                case "new": Make(a[0]); break;
                case "add":
                    {
                        Type t = ComponentType(a[1]);
                        Make(a[0]).AddComponent(t);
                        break;
                    }
                case "set":
                    {
                        GameObject go = Find(a[0]);
                        object target; MemberInfo member;
                        Member(go, a[1], out target, out member);
                        SetMember(target, member, Parse(a.Count > 2 ? string.Join(" ", a.Skip(2)) : "", MemberType(member)));
                        break;
                    }
                case "get":
                    {
                        GameObject go = Find(a[0]);
                        object target; MemberInfo member;
                        Member(go, a[1], out target, out member);
                        object v = member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
                        output.WriteLine(a[0] + " " + a[1] + " = " + Show(v));
                        break;
                    }
                case "prefab": Resources.RegisterPrefab(a[1], Find(a[0])); break;
                case "bundle": Bundle(a[0], a[1]); break;
                case "send": Send(Find(a[0]), a[1], a.Count > 2 ? string.Join(" ", a.Skip(2)) : null); break;
                case "key":
                    {
                        KeyCode[] keys = a[0].Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
                        if (a.Count > 1) foreach (KeyCode k in keys) Input.Hold(k, a[1] == "down");
                        else Input.Press(keys);
                        break;
                    }
                case "mouse": Mouse(a); break;
                case "type": Input.Type(string.Join(" ", a)); break;
                case "gui": GUI.Enter(a[0], a.Count > 1 ? string.Join(" ", a.Skip(1)) : null); break;
                case "frames": Engine.Frames(int.Parse(a[0], CultureInfo.InvariantCulture)); break;
                case "wait": Engine.RunFor(float.Parse(a[0], CultureInfo.InvariantCulture)); break;
                case "tree": foreach (GameObject root in Engine.Roots()) Tree(root, 0); break;
                case "quit":
                    Application.Quit();
                    finished = Engine.quitRequested;
                    break;
                default: throw new ArgumentException("unknown command (new, add, set, get, prefab, bundle, include, alone, send, key, mouse, type, gui, frames, wait, tree, quit)");
            }
            if (Engine.quitRequested) finished = true;
        }

        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                    continue;
                }
                word.Append(c);
                any = true;
            }
            if (any) words.Add(word.ToString());
            return words;
        }

        // ---- objects ----

        /// <summary>The object at a slash path of names from a root, inactive ones included.</summary>
        public static GameObject Find(string path)
        {
            GameObject found = TryFind(path);
            if (found == null) throw new ArgumentException("no object at " + path);
            return found;
        }

        /// <summary>
        /// Unity's GameObject.Find returns only active objects, but this search matches roots by
        /// name and then uses Transform.Find below each one, so inactive objects are found too;
        /// when several roots share the first name, the first root that holds the rest of the path
        /// wins.
        /// </summary>
        static GameObject TryFind(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots().Where(r => r.name == parts[0]))
            {
                if (parts.Length == 1) return root;
                Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        static GameObject Make(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject current = null;
            for (int i = 0; i < parts.Length; i++)
            {
                GameObject next = TryFind(string.Join("/", parts.Take(i + 1)));
                if (next == null)
                {
                    next = new GameObject(parts[i]);
                    if (current != null)
                    {
                        next.transform.SetParent(current.transform, false);
                        next.layer = current.layer;
                    }
                }
                current = next;
            }
            return current;
        }

        static List<Type> componentTypes;

        /// <summary>The component types of the program and the engine, read once.</summary>
        static List<Type> ComponentTypes()
        {
            return componentTypes ?? (componentTypes = AllTypes().Where(t => typeof(Component).IsAssignableFrom(t)).ToList());
        }

        static IEnumerable<Type> AllTypes()
        {
            foreach (string name in new[] { "Assembly-CSharp", "Assembly-CSharp-firstpass", "UnityEngine" })
            {
                Assembly asm;
                try { asm = Assembly.Load(name); } catch { continue; }
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types) yield return t;
            }
        }

        public static Type ComponentType(string name)
        {
            var matches = ComponentTypes().Where(t => t.FullName == name || t.Name == name).ToList();
            Type exact = matches.FirstOrDefault(t => t.FullName == name);
            if (exact != null) return exact;
            if (matches.Count == 1) return matches[0];
            if (matches.Count == 0) throw new ArgumentException("no component type " + name);
            throw new ArgumentException(name + " is ambiguous: " + string.Join(", ", matches.Select(t => t.FullName)));
        }

        static Component GetComponent(GameObject go, string typeName)
        {
            Component c = go.GetComponent(ComponentType(typeName));
            if (c == null) throw new ArgumentException(go.name + " has no " + typeName);
            return c;
        }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Component.member, where the component's name may hold dots (PelteTo.FocusCamera.distance) and the member may
        /// go on through objects (MeshRenderer.material.color).</summary>
        static void Member(GameObject go, string spec, out object target, out MemberInfo member)
        {
            string[] parts = spec.Split('.');
            if (parts.Length < 2) throw new ArgumentException("write Component.member");
            int split = parts.Length - 1;
            while (split > 1 && string.Join(".", parts.Take(split)) != "GameObject"
                   && !ComponentTypes().Any(t => t.FullName == string.Join(".", parts.Take(split)) || t.Name == string.Join(".", parts.Take(split))))
                split--;
            string typeName = string.Join(".", parts.Take(split));
            target = typeName == "GameObject" ? (object)go : GetComponent(go, typeName);
            member = null;
            for (int i = split; i < parts.Length; i++)
            {
                if (member != null) target = member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
                member = null;
                for (Type t = target.GetType(); t != null && member == null; t = t.BaseType)
                    member = (MemberInfo)t.GetField(parts[i], Any | BindingFlags.DeclaredOnly) ?? t.GetProperty(parts[i], Any | BindingFlags.DeclaredOnly);
                if (member == null) throw new ArgumentException(target.GetType().Name + " has no member " + parts[i]);
            }
        }

        static Type MemberType(MemberInfo m) { return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType; }

        static void SetMember(object target, MemberInfo m, object value)
        {
            if (m is FieldInfo) ((FieldInfo)m).SetValue(target, value);
            else ((PropertyInfo)m).SetValue(target, value);
        }

        // ---- asset bundles ----

        readonly Dictionary<string, List<Object>> bundles = new Dictionary<string, List<Object>>();

        /// <summary>The object at PATH becomes an asset, by its name, of the bundle that URL serves (its bytes fetched as
        /// the program fetches them); more objects for one URL join the same bundle.</summary>
        void Bundle(string path, string url)
        {
            GameObject go = Find(path);
            var www = new WWW(url);
            for (int waited = 0; !www.isDone && waited < 10000; waited += 5) System.Threading.Thread.Sleep(5);
            if (!www.isDone || !string.IsNullOrEmpty(www.error)) throw new ArgumentException(url + ": " + (www.error ?? "no answer"));
            List<Object> assets;
            if (!bundles.TryGetValue(url, out assets)) bundles[url] = assets = new List<Object>();
            assets.Add(go);
            AssetBundle.Register(www.bytes, assets.ToArray());
        }

        // ---- values ----

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>A typed value: number, bool, text, enum name, x,y[,z[,w]], #PATH or #PATH:Component, @file, @file.obj for a mesh, @file.png for a texture,
        /// name:length for an animation clip, a;b;c for lists, time:value;time:value for a curve, 16 numbers row by row for a
        /// matrix, a shader name for a new material, #PATH:Component.Method (a;b for several) for a UnityEvent's persistent calls or an
        /// NGUI EventDelegate list.</summary>
        public static object Parse(string text, Type type)
        {
            if (text == "null" && !type.IsValueType) return null;
            if (type == typeof(string)) return text;
            if (type == typeof(object)) return ParseLoose(text);
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            float[] n = type.IsValueType ? text.Split(',').Select(F).ToArray() : null;
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
            if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
            if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
            if (type == typeof(LayerMask)) return (LayerMask)(int)n[0];
            if (type == typeof(Matrix4x4))
            {
                var m = new Matrix4x4();
                for (int i = 0; i < 16; i++) m[i / 4, i % 4] = n[i];
                return m;
            }
            if (type == typeof(AnimationCurve))
            {
                var curve = new AnimationCurve();
                foreach (string key in text.Split(';')) curve.AddKey(F(key.Split(':')[0]), F(key.Split(':')[1]));
                return curve;
            }
            if (type == typeof(Material)) return new Material(Shader.Find(text)) { name = text };
            string file = text.StartsWith("@") ? text.Substring(1) : null;
            if (file != null && folder != null && File.Exists(Path.Combine(folder, file))) file = Path.Combine(folder, file);
            if (type == typeof(TextAsset) && file != null)
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            if (type == typeof(Mesh) && file != null)
            {
                string[][] lines = File.ReadAllLines(file).Select(l => l.Split(new char[0], StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 2).ToArray();
                var mesh = new Mesh { name = Path.GetFileNameWithoutExtension(file) };
                mesh.vertices = lines.Where(w => w[0] == "v").Select(w => new Vector3(F(w[1]), F(w[2]), F(w[3]))).ToArray();
                mesh.uv = lines.Where(w => w[0] == "vt").Select(w => new Vector2(F(w[1]), F(w[2]))).ToArray();
                mesh.triangles = lines.Where(w => w[0] == "f").SelectMany(w => Enumerable.Range(2, w.Length - 3).SelectMany(i => new[] { w[1], w[i], w[i + 1] }))
                    .Select(v => int.Parse(v.Split('/')[0], CultureInfo.InvariantCulture) - 1).ToArray();
                return mesh;
            }
            if (typeof(Texture).IsAssignableFrom(type) && file != null)
            {
                var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
                texture.LoadImage(File.ReadAllBytes(file));
                return texture;
            }
            if (type == typeof(AnimationClip)) return new AnimationClip { name = text.Split(':')[0], length = F(text.Split(':')[1]) };
            if (typeof(Object).IsAssignableFrom(type) && text.StartsWith("#"))
            {
                string[] p = text.Substring(1).Split(':');
                GameObject go = Find(p[0]);
                if (p.Length > 1) return GetComponent(go, p[1]);
                if (type == typeof(GameObject) || type == typeof(Object)) return go;
                return go.GetComponent(type);
            }
            if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type))
            {
                var calls = (UnityEngine.Events.UnityEventBase)Activator.CreateInstance(type);
                foreach (string call in text.Split(';'))
                    calls.AddPersistentListener((Object)Parse(call.Substring(0, call.LastIndexOf('.')), typeof(Object)), call.Substring(call.LastIndexOf('.') + 1));
                return calls;
            }
            if (type == typeof(EventDelegate))
            {
                var target = (Object)Parse(text.Substring(0, text.LastIndexOf('.')), typeof(Object));
                return new EventDelegate((EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), target, text.Substring(text.LastIndexOf('.') + 1)));
            }
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                var items = text.Length == 0 ? new object[0] : text.Split(';').Select(s => Parse(s.Trim(), element)).ToArray();
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object o in items) list.Add(o);
                return list;
            }
            throw new ArgumentException("cannot write a " + type.Name + " as text");
        }

        static object ParseLoose(string text)
        {
            if (text == "true" || text == "false") return text == "true";
            int i;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            float f;
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
            return text;
        }

        static string Show(object v)
        {
            if (v == null || (v is Object && !(Object)v)) return "null";
            if (v is string) return "\"" + v + "\"";
            if (v is GameObject) return "#" + PathOf(((GameObject)v).transform);
            if (v is Component) return "#" + PathOf(((Component)v).transform) + ":" + v.GetType().Name;
            if (v is IEnumerable) return "[" + string.Join("; ", ((IEnumerable)v).Cast<object>().Select(Show)) + "]";
            if (v is IFormattable) return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
            return v.ToString();
        }

        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        // ---- the user's part ----

        /// <summary>Sends an event as NGUI delivers a left-button one (UICamera.currentTouchID -1), unless another
        /// input's touch (a stylus, 10 and up) is the current one.</summary>
        static void Send(GameObject go, string message, string value)
        {
            int touch = UICamera.currentTouchID;
            if (touch < 0) UICamera.currentTouchID = -1;
            try
            {
                SendNow(go, message, value);
            }
            finally
            {
                UICamera.currentTouchID = touch;
            }
        }

        static void SendNow(GameObject go, string message, string value)
        {
            if (value == null)
            {
                go.SendMessage(message, SendMessageOptions.RequireReceiver);
                return;
            }
            Type pt = go.GetComponents<MonoBehaviour>()
                .SelectMany(c => c.GetType().GetMethods(Any).Where(m => m.Name == message && m.GetParameters().Length == 1))
                .Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault();
            go.SendMessage(message, pt == null ? ParseLoose(value) : Parse(value, pt), SendMessageOptions.RequireReceiver);
        }

        static void Mouse(List<string> a)
        {
            Input.MoveMouse(new Vector3(F(a[0]), F(a[1]), 0f));
            if (a.Count < 3) return;
            if (a[2] == "scroll")
            {
                Input.Scroll(F(a[3]));
                return;
            }
            KeyCode button = KeyCode.Mouse0 + int.Parse(a[2], CultureInfo.InvariantCulture);
            if (a.Count > 3) Input.Hold(button, a[3] == "down");
            else Input.Press(button);
        }

        void Tree(GameObject go, int depth)
        {
            string comps = string.Join(", ", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
            output.WriteLine(new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " [inactive]") + (comps.Length > 0 ? " : " + comps : ""));
            foreach (Transform child in go.transform) Tree(child.gameObject, depth + 1);
        }
    }
}
