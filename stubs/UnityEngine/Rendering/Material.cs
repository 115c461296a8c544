// Stand-in for UnityEngine.Material and Shader: a property bag keyed by name, keyword flags, and shaders found by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        Shader() { }

        /// <summary>Every shader name resolves (no shader files here); the same name gives the same Shader.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!byName.TryGetValue(name, out s) || !s)
            {
                s = new Shader { name = name };
                byName[name] = s;
            }
            return s;
        }

        /// <summary>Transparent shaders draw in the Transparent queue (3000), the rest in Geometry (2000).</summary>
        public int renderQueue { get { return name.Contains("Transparent") ? 3000 : 2000; } }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        HashSet<string> keywords = new HashSet<string>();
        Shader shaderUsed;
        int queue = -1;

        // Used by Resources.Load for a material that isn't there.
        Material() : this(Shader.Find("Standard")) { }

        public Material(Shader shader)
        {
            shaderUsed = shader;
            name = "";
            // Every material starts with this same fixed set of properties whatever its shader,
            // whereas a Unity material has the properties its shader declares.
            colors["_Color"] = Color.white;
            colors["_SpecColor"] = new Color(0.5f, 0.5f, 0.5f, 1f);
            colors["_Emission"] = new Color(0f, 0f, 0f, 0f);
            colors["_OutlineColor"] = Color.black;
            floats["_Shininess"] = 0.078125f;
            floats["_Mode"] = 0f;
            floats["_SrcBlend"] = 1f;
            floats["_DstBlend"] = 0f;
            floats["_ZWrite"] = 1f;
            floats["_Cutoff"] = 0.5f;
            floats["_Glossiness"] = 0.5f;
            floats["_Metallic"] = 0f;
            textures["_MainTex"] = null;
            textures["_BumpMap"] = null;
        }

        public Material(Material source)
        {
            name = source.name;
            CopyFrom(source);
        }

        void CopyFrom(Material source)
        {
            shaderUsed = source.shaderUsed;
            queue = source.queue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            keywords = new HashSet<string>(source.keywords);
        }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.CopyFrom(this);
            return copy;
        }

        public Shader shader { get { return shaderUsed; } set { shaderUsed = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>-1 (the default) means the shader's queue.</summary>
        public int renderQueue
        {
            get { return queue >= 0 || shaderUsed == null ? queue : shaderUsed.renderQueue; }
            set { queue = value; }
        }

        public bool HasProperty(string propertyName)
        {
            // True here for any name a Set call has stored, even one the shader lacks, whereas
            // Unity answers from the properties the material's shader declares.
            return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            if (colors.TryGetValue(propertyName, out c)) return c;
            Debug.LogError("Material doesn't have a color property '" + propertyName + "'");
            return new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

        public float GetFloat(string propertyName)
        {
            float f;
            if (floats.TryGetValue(propertyName, out f)) return f;
            Debug.LogError("Material doesn't have a float or range property '" + propertyName + "'");
            return 0f;
        }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }

        public void SetInt(string propertyName, int value) { floats[propertyName] = value; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            if (textures.TryGetValue(propertyName, out t)) return t;
            Debug.LogError("Material doesn't have a texture property '" + propertyName + "'");
            return null;
        }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

        /// <summary>
        /// Keywords are only recorded here and select no shader variant as they do in Unity;
        /// nothing in this class reads them except CopyFrom.
        /// </summary>
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
    }
}
