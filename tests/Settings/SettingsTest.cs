// Shared build-up of the settings and menu tests: the web-service stand-in and a signed-in user (WebServiceTest), the
// dock and the panels it opens, a translated term table (content), and objects built with their members set.
using System.IO;
using System.Runtime.CompilerServices;

public abstract class SettingsTest : WebServiceTest
{
    protected const string Dock = "UI Root/Dock/Dock(Clone)";
    protected const string Home = "UI Root/FocusMenu/HomePanel(Clone)";
    protected const string Panel = "UI Root/FocusMenu/SettingsPanel(Clone)";

    /// <summary>A term table with French, Italian and Chinese texts for some terms (tests/Settings/Data/I2Languages.csv).</summary>
    protected void TranslatedTerms() { WriteResource("I2Languages.csv", File.ReadAllText(Path.Combine(Path.GetDirectoryName(Me()), "Data", "I2Languages.csv"))); }

    static string Me([CallerFilePath] string me = null) { return me; }

    /// <summary>Clicks a control where the mouse finds it (Click) and lets the frames run.</summary>
    protected void Press(string path, string then = "frames 1") { Click(path); Run(then); }

    /// <summary>The signed-in user clicks the dock's settings icon.</summary>
    protected void OpenSettings() { Press(Dock + "/Settings", "wait 1"); }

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
}
