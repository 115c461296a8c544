// Shared build-up of the settings and menu tests: the Player started past its splash (the sign-in page in the focus
// menu), the web-service stand-in serving files put with WebFile, and content put in the data path's Resources.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

public abstract class SettingsTest : PlayerTest, IDisposable
{
    WebService.Server web;

    /// <summary>The web-service stand-in on a free loopback port; the program's web requests go to it.</summary>
    protected void Web()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        web = new WebService.Server { log = TextWriter.Null };
        web.Start(port, Path.Combine(dataFolder, "web"));
        Environment.SetEnvironmentVariable(WWW.WebServiceSetting, "http://127.0.0.1:" + port);
    }

    /// <summary>The server goes away: requests to it are refused.</summary>
    protected void WebDown() { web.Stop(); }

    /// <summary>A file the web serves at http://HOST/PATH.</summary>
    protected void WebFile(string hostAndPath, string text)
    {
        string file = Path.Combine(dataFolder, "web", hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    /// <summary>A file under Application.dataPath/Resources, where content the code loads is put.</summary>
    protected void WriteResource(string path, string text)
    {
        string file = Path.Combine(dataFolder, "Data", "Resources", path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text, Encoding.UTF8);
    }

    /// <summary>A term table with French, Italian and Chinese texts for some terms (tests/Settings/Data/I2Languages.csv).</summary>
    protected void TranslatedTerms() { WriteResource("I2Languages.csv", File.ReadAllText(Path.Combine(Path.GetDirectoryName(Me()), "Data", "I2Languages.csv"))); }

    static string Me([CallerFilePath] string me = null) { return me; }

    /// <summary>The Player started and past its splash: the focus menu shows the sign-in page.</summary>
    protected void StartMenu()
    {
        StartPlayer();
        Run("wait 15");
    }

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

    public new void Dispose()
    {
        if (web != null)
        {
            web.Stop();
            Environment.SetEnvironmentVariable(WWW.WebServiceSetting, null);
        }
        base.Dispose();
    }
}
