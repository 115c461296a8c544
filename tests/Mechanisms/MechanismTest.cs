// The scene a mechanism lesson runs in: the CA scene (its lesson-control panel "UI Root/ContentInterface" with the
// gauge, button, text-box and animation prefabs), and the model under the anatomy root (AssetName "Model"), content,
// whose part holds the mechanism's _c and _v scripts, the DHMechanism prefab asset the _c script builds from (the
// model's, as no code of the program loads it) and the mechanism XML (a small one written here, as whoever runs a
// lesson supplies it).
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public abstract class MechanismTest : SceneTest
{
    protected const string Part = "AnatomyRoot/Model/Part";

    /// <summary>The CA scene, with its lesson-control panel under the NGUI root, past its start-up (the presenter's
    /// starting slide).</summary>
    protected void ContentInterface()
    {
        CAScene(false);
        Run("wait 3");
    }

    /// <summary>Mechanism XML (List of DHMechanismData). Each mechanism is "Name:Link,Link,…"; a link
    /// "Name~" slides (translation), "Name=a" has DH length a, "Parent>Child" nests a sub-link.</summary>
    protected string MechanismXml(params string[] mechanisms)
    {
        var xml = new StringBuilder("<?xml version=\"1.0\"?>\n<ArrayOfDHMechanismData>\n");
        foreach (string m in mechanisms)
        {
            string[] parts = m.Split(':');
            xml.Append("<DHMechanismData><mechanismName>" + parts[0] + "</mechanismName>"
                + "<rootPosition>0,0,0</rootPosition><rootOrientation>0,0,0,1</rootOrientation><links>");
            foreach (string link in parts[1].Split(','))
                xml.Append(LinkXml(link));
            xml.Append("</links></DHMechanismData>\n");
        }
        xml.Append("</ArrayOfDHMechanismData>\n");
        string path = Path.Combine(dataFolder, "mechanism" + Directory.GetFiles(dataFolder).Length + ".xml");
        File.WriteAllText(path, xml.ToString());
        return path;
    }

    static string LinkXml(string link)
    {
        string[] nested = link.Split(new[] { '>' }, 2);
        string name = nested[0], a = "0";
        bool rotation = !name.EndsWith("~");
        name = name.TrimEnd('~');
        if (name.Contains("="))
        {
            a = name.Substring(name.IndexOf('=') + 1);
            name = name.Substring(0, name.IndexOf('='));
        }
        string sub = nested.Length > 1 ? "<subLinks>" + LinkXml(nested[1]) + "</subLinks>" : "";
        return "<DHLinkData><myName>" + name + "</myName><isRotation>" + rotation.ToString().ToLower() + "</isRotation><a>" + a
            + "</a><alpha>0</alpha><theta>0</theta><d>0</d>" + sub + "</DHLinkData>";
    }

    /// <summary>The panel; the model part with its controller and view scripts reading the XML, and its prefab.</summary>
    protected void Mechanism(string controller, string view, string xmlPath)
    {
        ContentInterface();
        Run("new MechPrefab",
            "add MechPrefab DHMechanism",
            "prefab MechPrefab DHMechanism",
            "new " + Part,
            "add AnatomyRoot/Model AssetName",
            "set AnatomyRoot/Model AssetName.assetName Model",
            "add " + Part + " " + controller);
        if (view != null) Run("add " + Part + " " + view);
        Run("set " + Part + " " + controller + ".mechanismData @" + xmlPath,
            "set " + Part + " " + controller + ".mechPrefab #MechPrefab:DHMechanism");
    }

    /// <summary>A child of the part with a component the controller needs (a particle system, a renderer…), set in its field.</summary>
    protected void Child(string controller, string field, string name, string component = null)
    {
        Run("new " + Part + "/" + name);
        if (component != null) Run("add " + Part + "/" + name + " " + component);
        if (field != null) Run("set " + Part + " " + controller + "." + field + " #" + Part + "/" + name);
    }

    /// <summary>The gauge the view added under that name.</summary>
    protected CSGauge Gauge(string gaugeName)
    {
        return Find("UI Root/ContentInterface").GetComponentsInChildren<CSGauge>(true).First(g => g.gaugeName == gaugeName);
    }

    /// <summary>The button the view added with that label.</summary>
    protected CSTextButton_Toggle Button(string label)
    {
        return Find("UI Root/ContentInterface").GetComponentsInChildren<CSTextButton_Toggle>(true).First(b => b.myLabel.text == label);
    }

    /// <summary>Drags a gauge by dx pixels with the mouse, from where it shows (its track is 116 px wide).</summary>
    protected void Drag(string gaugeName, float dx)
    {
        Drag(Reach(Gauge(gaugeName).gameObject), dx, 0f);
    }

    /// <summary>Drags a gauge to a value from its minimum: in one drag, past the track's left end, then back.</summary>
    protected void DragTo(string gaugeName, float value)
    {
        CSGauge g = Gauge(gaugeName);
        Vector3 at = Reach(g.gameObject);
        float x = at.x - 150f + (value - g.minVal) / (g.maxVal - g.minVal) * 116f;
        Run("mouse " + F(at.x) + " " + F(at.y) + " 0 down",
            "mouse " + F(at.x - 150f) + " " + F(at.y),
            "mouse " + F(x) + " " + F(at.y),
            "mouse " + F(x) + " " + F(at.y) + " 0 up",
            "frames 6");
    }

    /// <summary>Clicks a button the view added, where the mouse finds it.</summary>
    protected void Click(string label)
    {
        Click(Button(label).gameObject);
    }

    /// <summary>Every gauge of the panel is where the mouse reaches it, and every button is clicked where it shows.</summary>
    protected void ClickEveryButton()
    {
        foreach (CSGauge g in Find("UI Root/ContentInterface").GetComponentsInChildren<CSGauge>())
        {
            Vector3 at = Reach(g.gameObject);
            Assert.True(at.x >= 0f && at.x < 1920f && at.y >= 0f && at.y < 1080f, g.name + " is off the screen at " + at);
        }
        foreach (CSTextButton_Toggle b in Find("UI Root/ContentInterface").GetComponentsInChildren<CSTextButton_Toggle>())
        {
            Click(b.gameObject);
            Run("wait 0.5");
        }
    }

    /// <summary>The joint value of a link of the mechanism(s) built under the part.</summary>
    protected float Q(string link, string mechanism = null)
    {
        Transform root = mechanism == null ? Find(Part).transform : Find(Part + "/" + mechanism).transform;
        return root.GetComponentsInChildren<DHLink>().First(l => l.name == link).movement;
    }

    /// <summary>The angle a rotation moved, unwrapped to the range (-180, 180].</summary>
    protected static float Turn(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d <= -180f) d += 360f;
        return d;
    }

    protected void Slide(string variables)
    {
        NotificationCenter.DefaultCenter().PostNotification(null, "ApplyVariablesFromPresentationSlide", variables);
    }

    protected static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
    }
}
