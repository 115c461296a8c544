// Shared build-up of the anatomy tests: the CA scene, a small anatomy model, its toggles and buttons, and content (ID
// lists, manifests, sessions) written to the data path's Resources folder.
using System.Linq;
using UnityEngine;

public abstract class AnatomyTest : SceneTest
{
    protected static readonly string[] regions = { "Head", "Thorax", "Abdomen", "Pelvis", "LeftArm", "RightArm", "LeftLeg", "RightLeg" };
    protected static readonly string[] systems = { "Skeletal", "Muscular", "Nervous", "Circulatory", "Digestive", "Respiratory", "Urinary", "Lymphatic", "Skin" };

    /// <summary>An anatomy ID list (a List&lt;string&gt; as XML) of objects of the model "Body".</summary>
    protected static string Ids(params string[] names)
    {
        return "<?xml version=\"1.0\"?><ArrayOfString>"
            + string.Concat(names.Select(n => "<string>Body\t" + n + "</string>")) + "</ArrayOfString>";
    }

    /// <summary>The CA scene (viewer mode); the viewer/editor switch exists from the start-up on.</summary>
    protected void Scene()
    {
        CAScene(false);
        Run("frames 1");
        ViewerEditorController.Init();
    }

    /// <summary>The model "Body": one scene object per name.</summary>
    protected void Body(params string[] names)
    {
        Run("new AnatomyRoot/Body", "add AnatomyRoot/Body AssetName", "set AnatomyRoot/Body AssetName.assetName Body");
        foreach (string n in names) Run("new AnatomyRoot/Body/" + n, "add AnatomyRoot/Body/" + n + " SceneObject");
    }

    protected bool Shown(string name) { return Find("AnatomyRoot/Body/" + name).activeSelf; }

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
}
