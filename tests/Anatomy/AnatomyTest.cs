// Shared build-up of the anatomy tests: the camera rig, the analytics object and a small anatomy model as the
// CA scene holds them, and content (ID lists, manifests, sessions) written to the data path's Resources folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

public abstract class AnatomyTest : PlayerTest, IDisposable
{
    WebService.Server web;

    /// <summary>The web-service stand-in on a free loopback port, serving files put with WebFile; the program's web
    /// requests go to it.</summary>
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
    protected void WebFile(string hostAndPath, byte[] bytes)
    {
        string file = Path.Combine(dataFolder, "web", hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, bytes);
    }

    protected void WebFile(string hostAndPath, string text) { WebFile(hostAndPath, Encoding.UTF8.GetBytes(text)); }

    public new void Dispose()
    {
        if (web != null)
        {
            web.Stop();
            Environment.SetEnvironmentVariable(WWW.WebServiceSetting, null);
        }
        base.Dispose();
    }

    protected static readonly string[] regions = { "Head", "Thorax", "Abdomen", "Pelvis", "LeftArm", "RightArm", "LeftLeg", "RightLeg" };
    protected static readonly string[] systems = { "Skeletal", "Muscular", "Nervous", "Circulatory", "Digestive", "Respiratory", "Urinary", "Lymphatic", "Skin" };

    /// <summary>Writes a content file under Application.dataPath/Resources.</summary>
    protected void WriteResource(string path, string text) { WriteResource(path, Encoding.UTF8.GetBytes(text)); }

    protected void WriteResource(string path, byte[] bytes)
    {
        string file = Path.Combine(dataFolder, "Data", "Resources", path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, bytes);
    }

    /// <summary>An anatomy ID list (a List&lt;string&gt; as XML) of objects of the model "Body".</summary>
    protected static string Ids(params string[] names)
    {
        return "<?xml version=\"1.0\"?><ArrayOfString>"
            + string.Concat(names.Select(n => "<string>Body\t" + n + "</string>")) + "</ArrayOfString>";
    }

    /// <summary>The product settings, the controller root with the appearance layers, the lesson panel, the focus
    /// camera rig and the analytics object of the CA scene; the viewer/editor switch exists from the start-up on.</summary>
    protected void Scene()
    {
        Run("new Settings",
            "add Settings ProductManager",
            "set Settings ProductManager.product ObvoRa",
            "add Settings AdditionalPlayerConfig",
            "new ControllerRoot",
            "set ControllerRoot Transform.tag ControllerRoot",
            "add ControllerRoot AppearanceController",
            "set ControllerRoot AppearanceController.visibleLayerName Anatomy",
            "set ControllerRoot AppearanceController.hiddenLayerName Hidden",
            "new \"UI Root/Lesson\"",
            "add \"UI Root/Lesson\" ContentInterfaceManager",
            "new Focus/Camera",
            "add Focus/Camera Camera",
            "add Focus/Camera FocusCamera",
            "new Analytics",
            "add Analytics AnalyticsData",
            "frames 1");
        ViewerEditorController.Init();
    }

    /// <summary>The model "Body": one scene object per name.</summary>
    protected void Body(params string[] names)
    {
        Run("new Body", "add Body AssetName", "set Body AssetName.assetName Body");
        foreach (string n in names) Run("new Body/" + n, "add Body/" + n + " SceneObject");
    }

    protected bool Shown(string name) { return Find("Body/" + name).activeSelf; }

    /// <summary>A toggle button that posts its notification when clicked.</summary>
    protected void Toggle(string path, string notification)
    {
        Run("new " + path, "add " + path + " BoxCollider", "add " + path + " UIButton", "add " + path + " UI_ToggleEvent",
            "set " + path + " UI_ToggleEvent.notificationName " + notification);
    }

    /// <summary>A scene button that posts "Click" + suffix (a PostInputNotification), enabled through SetAllButtonsEnabledState.</summary>
    protected void Button(string path, string suffix)
    {
        Run("new " + path, "add " + path + " BoxCollider", "add " + path + " UIButton", "add " + path + " SetAllButtonsEnabledState",
            "add " + path + " PostInputNotification", "set " + path + " PostInputNotification.appendMessageWith " + suffix);
    }

    /// <summary>The one-page anatomy builder: region and system toggles, Go and Clear, with its object controller.</summary>
    protected void OnePagePicker()
    {
        Run("new Builder", "add Builder AnatomyBuilderObjectController");
        foreach (string r in regions) Toggle("Builder/" + r, "ClickAnatomyBuilderRegion");
        foreach (string s in systems) Toggle("Builder/" + s, "ClickAnatomyBuilderSystem");
        Button("Builder/Go", "AnatomyBuilderGo");
        Button("Builder/Clear", "AnatomyClear");
        Run("add Builder AnatomyBuilderGUIController");
        foreach (string r in regions) Run("set Builder AnatomyBuilderGUIController." + r + "Region #Builder/" + r + ":UI_ToggleEvent");
        foreach (string s in systems) Run("set Builder AnatomyBuilderGUIController." + s + "System #Builder/" + s + ":UIButton");
        Run("set Builder AnatomyBuilderGUIController.GoButton #Builder/Go:UIButton", "frames 2");
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    /// <summary>No exception, apart from the presenter's starting slide: its slide strip is not part of these scenes.</summary>
    protected void NoExceptions()
    {
        var thrown = Engine.exceptions.Where(e => !e.ToString().Contains("PresenterController.MakeStartingSlide")).ToList();
        Assert.True(thrown.Count == 0, string.Join("\n", thrown));
    }
}
