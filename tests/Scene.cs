// The base of the tests that need the CA scene or the web: the program started past its splash (Started), in editor
// mode for the CA scene's tools (CAScene), the anatomy objects a user builds (Bone), a lesson of them opened (OpenLesson),
// the web-service stand-in (Web), content put where the code loads it, and the mouse on the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

public abstract class SceneTest : PlayerTest
{
    /// <summary>The focus camera (the main camera) and the NGUI camera of the CA scene.</summary>
    protected const string Cam = "FocusRoot/FocusCamera";
    protected const string UICam = "UI Root/Camera";
    protected const string Tools = "AuthorToolbar/ActionPanel/";

    /// <summary>The program started and past its splash (about seven seconds): the CA scene is loaded and the focus
    /// menu shows the sign-in page.</summary>
    protected void Started()
    {
        StartPlayer();
        Run("wait 8");
    }

    /// <summary>The program started and past its splash, with the CA scene the launch loads; in editor mode (the mode
    /// switch clicked) unless told otherwise. The focus menu still shows the sign-in page over the view's centre.</summary>
    protected void CAScene(bool editor = true)
    {
        Started();
        if (editor) Click("UI Root/ModeSwitch");
    }

    /// <summary>Chooses a tool of the author tool bar (Pan, Orbit, Zoom, Move, Mark, Landmark) by clicking it.</summary>
    protected void Tool(string name)
    {
        Click(Tools + name);
    }

    /// <summary>A lesson of the objects named (their IDs, none for an empty one) opened from the tool bar's Open, the
    /// camera at its start, and the pointer back in the corner: the focus menu (the sign-in page) goes, the objects show,
    /// and the presenter makes its first slide of them and starts over on it.</summary>
    protected void OpenLesson(params string[] shown)
    {
        Open("lesson.cas", SessionXml("Lesson", "<focusCamData><version>1</version><distance>5</distance></focusCamData>", shown));
        Run("mouse 0 0", "wait 3.5");
    }

    /// <summary>An anatomy object of a model under the anatomy root, as a user builds one with the commands: a box
    /// (size 1, or as given) at x with its renderer and the scene-object parts (ID "MODEL\tNAME"), its label, landmarks
    /// and tags, posting "…OnAnatomy" when clicked. Returns its path.</summary>
    protected string Bone(string name, float x = 0f, string model = "Skull", string label = null, bool forceActive = true, float size = 1f)
    {
        string path = "AnatomyRoot/" + model + "/" + name;
        label = label ?? name;
        Run("add AnatomyRoot/" + model + " AssetName",
            "set AnatomyRoot/" + model + " AssetName.assetName " + model,
            "new " + path,
            "set " + path + " Transform.localPosition " + F(x) + ",0,0",
            "add " + path + " MeshRenderer",
            // the renderer's material, as the model's asset gives it
            "get " + path + " MeshRenderer.material",
            "add " + path + " BoxCollider",
            "set " + path + " BoxCollider.size " + F(size) + "," + F(size) + "," + F(size),
            "add " + path + " SceneObject",
            "set " + path + " SceneObject.forceActive " + forceActive,
            "add " + path + " PelteTo.Appearance",
            "add " + path + " PositionAndOrientation",
            "add " + path + " Label",
            "set " + path + " Label.label \"" + label + "\"",
            "set " + path + " Label.defaultLabel \"" + label + "\"",
            "add " + path + " Landmarks",
            "add " + path + " Tags",
            "add " + path + " PostInputNotificationOnAnatomy");
        return path;
    }

    /// <summary>The anatomy object of an ID ("MODEL\tNAME").</summary>
    protected static GameObject Anatomy(string id) { return Find("AnatomyRoot/" + id.Replace('\t', '/')); }

    protected static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }

    protected static void Post(string name, object data = null) { NotificationCenter.DefaultCenter().PostNotification(null, name, data); }

    /// <summary>Whether an object is at that path (active or not).</summary>
    protected static bool Exists(string path)
    {
        try { return Find(path) != null; }
        catch (ArgumentException) { return false; }
    }

    // ---- the mouse ----

    /// <summary>Where a world point shows on the screen of the focus camera (or of the camera at that path).</summary>
    protected static Vector3 OnScreen(Vector3 world, string camera = Cam) { return Find(camera).GetComponent<Camera>().WorldToScreenPoint(world); }

    protected static Vector3 OnScreen(string path) { return OnScreen(Find(path).transform.position); }

    /// <summary>Clicks a mouse button at a screen point (move, press, release) and lets the frames run.</summary>
    protected void Click(Vector3 at, int button = 0)
    {
        Run("mouse " + F(at.x) + " " + F(at.y) + " " + button, "frames 4");
    }

    /// <summary>Clicks an object where the focus camera shows it (an anatomy object, a pin, a slice plane).</summary>
    protected void Click3D(GameObject go) { Click(OnScreen(go.transform.position)); }

    /// <summary>Clicks a control of the scenes as a user does: the mouse at its collider's centre, where the first UI
    /// camera that sees its layer shows it; fails when the mouse there reaches another object.</summary>
    protected void Click(string path, int button = 0) { Click(Find(path), button); }

    protected void Click(GameObject go, int button = 0) { Click(Reach(go), button); }

    /// <summary>Turns the mouse wheel over a control (as Click finds it) or at a screen point, by notches of 0.1.</summary>
    protected void Wheel(string path, float amount) { Wheel(Reach(Find(path)), amount); }

    protected void Wheel(Vector3 at, float amount)
    {
        Run("mouse " + F(at.x) + " " + F(at.y) + " scroll " + F(amount), "frames 2");
    }

    /// <summary>The mouse moved to a control's collider centre; fails when it reaches another object there.</summary>
    protected Vector3 Reach(GameObject go)
    {
        Vector3 at = Place(go);
        Run("mouse " + F(at.x) + " " + F(at.y), "frames 1");
        GameObject reached = UICamera.hoveredObject;
        Assert.True(reached == go, go.name + " at " + at + ": the mouse reaches " + (reached == null ? "nothing" : reached.name));
        return at;
    }

    /// <summary>Clicks a field, then types the text into it.</summary>
    protected void Type(string field, string text)
    {
        Click(field);
        Run("type " + text, "frames 2");
    }

    /// <summary>Replaces what a field holds as a user does: clicks it, presses Backspace once a character, types the text.</summary>
    protected void Retype(string field, string text)
    {
        int length = Get<UIInput>(field).value.Length;
        Click(field);
        Run(Enumerable.Repeat("key Backspace", length).Concat(new[] { "frames " + 2 * length, "type " + text, "frames 2" }).ToArray());
    }

    /// <summary>Where the mouse finds an object: its collider's centre through the first UI camera that sees its layer.</summary>
    protected static Vector3 Place(GameObject go)
    {
        Collider collider = go.GetComponent<Collider>();
        Vector3 centre = collider != null ? collider.bounds.center : go.transform.position;
        for (int i = 0; i < UICamera.list.size; i++)
        {
            UICamera ui = UICamera.list[i];
            if (ui.enabled && ui.gameObject.activeInHierarchy && (ui.cachedCamera.cullingMask & ui.eventReceiverMask & (1 << go.layer)) != 0)
                return ui.cachedCamera.WorldToScreenPoint(centre);
        }
        throw new ArgumentException("no UI camera sees " + go.name);
    }

    /// <summary>Presses at one point, drags by (dx, dy) pixels, lets go there.</summary>
    protected void Drag(Vector3 from, float dx, float dy, int button = 0)
    {
        Run("mouse " + F(from.x) + " " + F(from.y) + " " + button + " down",
            "mouse " + F(from.x + dx) + " " + F(from.y + dy),
            "mouse " + F(from.x + dx) + " " + F(from.y + dy) + " " + button + " up",
            "frames 6");
    }

    // ---- content and the web ----

    /// <summary>Content the code loads with Resources.Load, under Application.dataPath/Resources.</summary>
    protected void WriteResource(string path, string text) { WriteResource(path, Encoding.UTF8.GetBytes(text)); }

    protected void WriteResource(string path, byte[] bytes)
    {
        string file = Path.Combine(dataFolder, "Data", "Resources", path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, bytes);
    }

    /// <summary>A small session file as the app writes one: its title and the objects shown, with any more XML of the
    /// current state (poses, colours, notes…) inside currentState.</summary>
    protected static string SessionXml(string title, string state, params string[] shown)
    {
        return "<?xml version=\"1.0\" encoding=\"utf-16\"?><AnatomySession><sessionName>" + title + "</sessionName><currentState><activeObjects>"
            + string.Concat(shown.Select(id => "<string>" + id + "</string>")) + "</activeObjects>" + state
            + "</currentState><dataVersion>5</dataVersion></AnatomySession>";
    }

    /// <summary>The user's documents, where the local file browsers start.</summary>
    protected string Documents { get { return Path.Combine(dataFolder, "home", "Documents"); } }

    /// <summary>The rows of the local file list on show (the open-session or the Save-As window's), by the name they show.</summary>
    protected Dictionary<string, GameObject> FileRows()
    {
        var rows = new Dictionary<string, GameObject>();
        foreach (Transform t in Find("UI Root/FocusMenu").GetComponentInChildren<OpenSession_UpdateDirectoryDisplay>().GetComponentInChildren<UITable>().transform)
            if (t.gameObject.activeSelf) rows[t.GetComponent<OpenSessionDirectoryItem>().label.text] = t.gameObject;
        return rows;
    }

    /// <summary>Writes the file, then the tool bar's Open and a click on the file's row.</summary>
    protected void Open(string file, string text)
    {
        File.WriteAllText(Path.Combine(Documents, file), text);
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(FileRows()[file]);
    }

    protected WebService.Server service;
    readonly StringWriter serviceLog = new StringWriter();
    string serviceUrl;

    /// <summary>The web-service stand-in on a free loopback port with its data in the test's folder; the program's web
    /// requests go to it.</summary>
    protected void Web()
    {
        if (service != null) return;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        service = new WebService.Server { log = TextWriter.Synchronized(serviceLog) };
        service.Start(port, Path.Combine(dataFolder, "web"));
        serviceUrl = "http://127.0.0.1:" + port;
        Environment.SetEnvironmentVariable(WWW.WebServiceSetting, serviceUrl);
    }

    /// <summary>The address the program's requests go to.</summary>
    protected string webAddress { get { return serviceUrl; } }

    /// <summary>The requests the stand-in answered, one a line ("POST … action=X Field=value … -> {"Status":n,…}").</summary>
    protected string requests { get { return serviceLog.ToString(); } }

    /// <summary>A file the web serves at http://HOST/PATH.</summary>
    protected void WebFile(string hostAndPath, byte[] bytes)
    {
        string file = Path.Combine(dataFolder, "web", hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, bytes);
    }

    protected void WebFile(string hostAndPath, string text) { WebFile(hostAndPath, Encoding.UTF8.GetBytes(text)); }

    /// <summary>The server goes away: requests to it are refused.</summary>
    protected void WebDown() { service.Stop(); }

    // ---- checks ----

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.001f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }

    protected static void NearColor(Color expected, Color actual, float tolerance = 0.002f)
    {
        Assert.True(Vector4.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }

    /// <summary>Nothing the program did threw, but at the places named (in the exception's trace).</summary>
    protected static void NoExceptions(params string[] except)
    {
        var thrown = Engine.exceptions.Where(e => !except.Any(x => e.ToString().Contains(x))).ToList();
        Assert.True(thrown.Count == 0, string.Join("\n", thrown));
    }

    public override void Dispose()
    {
        if (service != null) service.Stop();
        base.Dispose();
    }
}
