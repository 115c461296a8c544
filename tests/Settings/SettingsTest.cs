// Shared build-up of the settings and menu tests: a translated term table, and objects built with their members set.
using System.IO;
using System.Runtime.CompilerServices;

public abstract class SettingsTest : SceneTest
{
    /// <summary>A term table with French, Italian and Chinese texts for some terms (tests/Settings/Data/I2Languages.csv).</summary>
    protected void TranslatedTerms() { WriteResource("I2Languages.csv", File.ReadAllText(Path.Combine(Path.GetDirectoryName(Me()), "Data", "I2Languages.csv"))); }

    static string Me([CallerFilePath] string me = null) { return me; }

    /// <summary>Adds a component and sets its members: "member=value" (a value starting with # names an object).</summary>
    protected void Add(string path, string component, params string[] members)
    {
        Run("new \"" + path + "\"", "add \"" + path + "\" " + component);
        foreach (string m in members)
        {
            int eq = m.IndexOf('=');
            Run("set \"" + path + "\" " + component + "." + m.Substring(0, eq) + " \"" + m.Substring(eq + 1) + "\"");
        }
    }

    /// <summary>A button: a collider and an NGUI button.</summary>
    protected void Button(string path)
    {
        Add(path, "BoxCollider");
        Add(path, "UIButton");
    }
}
