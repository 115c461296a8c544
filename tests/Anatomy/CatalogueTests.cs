using System.Linq;
using System.Text;
using PelteTo;
using UnityEngine;
using Xunit;

// J223 content catalogue: an item clicked loads its collection into the CA scene (the listing: TOCPanelsTests).
public class CatalogueTests : AnatomyTest
{
    static string Item(string name, string title, string category, string tags, bool isPublic = true)
    {
        return "<CSData_ManifestItem><dataName>" + name + "</dataName><majorVersion>1</majorVersion><minorVersion>0</minorVersion>"
            + "<isPublic>" + (isPublic ? "true" : "false") + "</isPublic><title>" + title + "</title><disc>About " + title + "</disc>"
            + "<catagory>" + category + "</catagory><modelName>" + name + "</modelName><tagList>" + tags + "</tagList></CSData_ManifestItem>";
    }

    /// <summary>The catalogue manifests (content) and the catalogue page: search box, list, item prefabs, category checks.</summary>
    void Catalogue()
    {
        WriteResource("csDataManifest.xml", "<ArrayOfCSData_ManifestItem>" + Item("heart", "Human Heart", "Human Anatomy", "cardio organ")
            + Item("frog", "Frog", "Zoology", "amphibian") + Item("draft", "Draft", "Zoology", "amphibian", false) + "</ArrayOfCSData_ManifestItem>");
        WriteResource("csModelManifest.xml", "<models></models>");
        Scene();
        foreach (string p in new[] { "Prefabs/Item", "Prefabs/Empty" })
        {
            Run("new " + p, "add " + p + " BoxCollider", "add " + p + " CSListItem", "add " + p + " UIDragScrollView");
            foreach (string l in new[] { "Title", "Description", "Category" })
                Run("new " + p + "/" + l, "add " + p + "/" + l + " UILabel", "set " + p + " CSListItem." + l + " #" + p + "/" + l + ":UILabel");
            Run("new " + p + "/Icon", "add " + p + "/Icon UITexture", "set " + p + " CSListItem.IconTexture #" + p + "/Icon:UITexture",
                "new " + p + "/Back", "add " + p + "/Back UISprite", "set " + p + " CSListItem.IconBackground #" + p + "/Back:UISprite",
                "prefab " + p + " " + p);
        }
        Run("new Loader", "add Loader LoadCSModel",
            "new TOC/Scroll/Grid", "add TOC UIWidget", "add TOC NewSessionData", "add TOC/Scroll UIScrollView", "add TOC/Scroll/Grid UIWrapContent",
            "new TOC/Search", "add TOC/Search UIInput", "new TOC/NoResults", "add TOC/NoResults UILabel",
            "add TOC QuareRaTOCController",
            "set TOC QuareRaTOCController.TOCWindow #TOC:UIWidget", "set TOC QuareRaTOCController.TOCScrollView #TOC/Scroll:UIScrollView",
            "set TOC QuareRaTOCController.WrapContentRoot #TOC/Scroll/Grid:UIWrapContent", "set TOC QuareRaTOCController.SearchInput #TOC/Search:UIInput",
            "set TOC QuareRaTOCController.CSListItemPrefab #Prefabs/Item", "set TOC QuareRaTOCController.CSListItemEmptyPrefab #Prefabs/Empty",
            "set TOC QuareRaTOCController.newSessionData #TOC:NewSessionData", "set TOC QuareRaTOCController.noResultsMessage #TOC/NoResults:UILabel");
        string[] checks = { "All", "HumanAnatomy", "Zoology", "Paleongtology", "Mechanical", "Chemistry", "Microbiology", "EarthScience", "Botany", "Astronomy" };
        Run("new Categories", "add Categories CSCategories");
        foreach (string c in checks)
            Run("new Categories/" + c, "add Categories/" + c + " UISprite", "set Categories CSCategories." + c + "Check #Categories/" + c + ":UISprite",
                "add Categories/" + c + " BoxCollider", "add Categories/" + c + " UIButtonMessage",
                "set Categories/" + c + " UIButtonMessage.target #Categories", "set Categories/" + c + " UIButtonMessage.functionName ClickOn" + c);
        Run("set Categories/Paleongtology UIButtonMessage.functionName ClickOnPaleontology", "frames 5");
    }

    [Fact]
    public void ClickingAnItemLoadsItsCollectionInTheEditorAndFramesIt()
    {
        if (Isolated()) return;
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta>"
            + "<collectionName>heart</collectionName><dataFileName>heart.1.csData</dataFileName><modelVersion>1</modelVersion>"
            + "<focusPosition>1,2,3</focusPosition><cameraPosition>0,0,4</cameraPosition>"
            + "<lodAssetBundles><CollectionLODAsset><lodLevel>0</lodLevel><rootObjectName>heart</rootObjectName></CollectionLODAsset></lodAssetBundles>"
            + "</CollectionMeta></ArrayOfCollectionMeta>");
        Web();
        WebFile("media.example/data/heart.1.csData", "<CollectionDataFile><objectData>"
            + "<CAData><defaultLabel>Atrium</defaultLabel><goName>atrium</goName></CAData>"
            + "<CAData><defaultLabel>Ventricle</defaultLabel><goName>ventricle</goName></CAData></objectData></CollectionDataFile>");
        byte[] bytes = Encoding.UTF8.GetBytes("heart");
        WebFile("media.example/models/heart.1.0.csmodel", bytes);
        Run("new Art/heart", "new Art/heart/atrium", "add Art/heart/atrium MeshRenderer", "set Art/heart/atrium Transform.localPosition 0,4,0",
            "new Art/heart/ventricle", "add Art/heart/ventricle MeshRenderer", "set Art/heart/ventricle Transform.localPosition 0,2,0");
        AssetBundle.Register(bytes, Find("Art/heart"));
        Catalogue();
        var start = CollectionManager.use;
        Run("frames 1");
        GameObject item = Find("TOC/Scroll/Grid").GetComponentsInChildren<CSListItem>().Single(i => i.Title.text == "Human Heart").gameObject;

        item.SendMessage("OnClick");
        Run("frames 1");
        Near(new Vector3(1f, 2f, 3f), FocusCamera.use.focusPoint, 1e-4f);
        Assert.Equal(12f, FocusCamera.use.desiredDistance);

        Run("wait 4");
        Assert.True(GameObject.Find("AnatomyRoot/heart(Clone)/atrium").activeSelf);
        Assert.True(GameObject.Find("AnatomyRoot/heart(Clone)/ventricle").activeSelf);
        // framed: the camera's reset view (the new session's first slide then takes it back)
        Near(new Vector3(0f, 3f, 0f), FocusCamera.use.currentResetPosition, 1e-4f);
        Assert.Equal(ViewerEditorController.Mode.Editor, ViewerEditorController.use.mode);
        Assert.Equal("Human Heart", SessionManager.use.currentSessionTitle);
        NoExceptions();
    }
}
