// Shared build-up of the start-up and viewer/editor tests: the Player started and past its splash, the parts of the
// CA scene the jobs reach (focus camera rig, analytics, a small model), the viewer/editor switch, a web-service
// stand-in for the files the program downloads, and a listener for notifications nothing in src observes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public abstract class StartupScene : PlayerTest, IDisposable
{
    /// <summary>Counts the notifications it was told to observe, keeping the last payload of each.</summary>
    public class Listener : MonoBehaviour
    {
        public readonly Dictionary<string, int> count = new Dictionary<string, int>();
        public readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public void Observe(params string[] names)
        {
            foreach (string n in names) NotificationCenter.DefaultCenter().AddObserver(this, n);
        }

        void Heard(Notification n)
        {
            int c;
            count.TryGetValue(n.name, out c);
            count[n.name] = c + 1;
            data[n.name] = n.data;
        }

        void LaunchTOC(Notification n) { Heard(n); }
        void SetActiveFrameList(Notification n) { Heard(n); }
        void OnApplicationQuitNotification(Notification n) { Heard(n); }

        public int Heard(string name) { int c; count.TryGetValue(name, out c); return c; }
    }

    protected Listener Listen(params string[] names)
    {
        var listener = new GameObject("Listener").AddComponent<Listener>();
        UnityEngine.Object.DontDestroyOnLoad(listener.gameObject);
        listener.Observe(names);
        return listener;
    }

    /// <summary>The Player started and past its splash (the focus menu is on its sign-in page).</summary>
    protected void Started()
    {
        StartPlayer();
        Run("wait 15");
    }

    /// <summary>The focus camera under its focus point, the analytics object and the model "Body" of the CA scene.</summary>
    protected void CAScene(params string[] bodyParts)
    {
        Run("new FocusRoot/FocusCamera",
            "add FocusRoot/FocusCamera Camera",
            "add FocusRoot/FocusCamera PelteTo.FocusCamera",
            "set FocusRoot/FocusCamera Transform.localPosition 0,0,-5",
            "new Analytics",
            "add Analytics AnalyticsData",
            "new Body",
            "add Body AssetName",
            "set Body AssetName.assetName Body");
        foreach (string part in bodyParts) Run("new Body/" + part, "add Body/" + part + " SceneObject");
    }

    protected const string ModeSwitch = "\"UI Root/ModeSwitch\"";

    /// <summary>The viewer/editor button of the CA toolbar: its icon sprite (the button's tween target) and tooltip.</summary>
    protected void ModeSwitchButton()
    {
        Run("new \"UI Root/ModeSwitch/Icon\"",
            "add " + ModeSwitch + " UIWidget",
            "add " + ModeSwitch + " BoxCollider",
            "add \"UI Root/ModeSwitch/Icon\" UISprite",
            "new \"UI Root/ModeSwitch/Tooltip\"",
            "add \"UI Root/ModeSwitch/Tooltip\" UILabel",
            "add " + ModeSwitch + " UIButton",
            "set " + ModeSwitch + " UIButton.tweenTarget \"#UI Root/ModeSwitch/Icon\"",
            "add " + ModeSwitch + " ViewerEditorUI_UpdateIcon",
            "set " + ModeSwitch + " ViewerEditorUI_UpdateIcon.editorIcon Icon_Editor",
            "set " + ModeSwitch + " ViewerEditorUI_UpdateIcon.viewerIcon Icon_Viewer",
            "set " + ModeSwitch + " ViewerEditorUI_UpdateIcon.editorTooltip \"Switch to Viewer\"",
            "set " + ModeSwitch + " ViewerEditorUI_UpdateIcon.viewerTooltip \"Switch to Editor\"",
            "set " + ModeSwitch + " ViewerEditorUI_UpdateIcon.icon \"#UI Root/ModeSwitch/Icon:UISprite\"",
            "set " + ModeSwitch + " ViewerEditorUI_UpdateIcon.label \"#UI Root/ModeSwitch/Tooltip:UILabel\"");
    }

    protected string ModeIcon { get { return Get<UISprite>("UI Root/ModeSwitch/Icon").spriteName; } }

    /// <summary>A file of the Player's StreamingAssets folder.</summary>
    protected string StreamingAsset(string name)
    {
        return Path.Combine(dataFolder, "Data", "StreamingAssets", name);
    }

    protected void WriteStreamingAsset(string name, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(StreamingAsset(name)));
        File.WriteAllText(StreamingAsset(name), text);
    }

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

    /// <summary>A file the web serves at http://HOST/PATH.</summary>
    protected void WebFile(string hostAndPath, string text)
    {
        string file = Path.Combine(dataFolder, "web", hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    protected void StopWeb() { if (web != null) web.Stop(); }

    /// <summary>Exceptions, apart from the presenter's starting slide (its slide strip is not part of these scenes).</summary>
    protected static string Thrown()
    {
        return string.Join("\n", Engine.exceptions.Where(e => !e.ToString().Contains("PresenterController.")));
    }

    public new void Dispose()
    {
        if (web != null) web.Stop();
        base.Dispose();
    }
}
