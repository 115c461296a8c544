using System.Linq;
using UnityEngine;
using Xunit;

// Debug tools no scene or code of the program names (the session probe, the fake cloud, the in-view probe, the list
// test items): library parts, built here.
public class DebugHelpersTests : SceneTest
{
    [Fact]
    public void TheSessionToolCountsActiveAndVisibleObjectsPerAssetAndTheOtherProbesReport()
    {
        if (Isolated()) return;
        // the CA scene (its focus camera and anatomy root), a model (content) and the debug tools
        CAScene();
        Run("new AnatomyRoot/Heart/Aorta/Callout(Clone)",
            "add AnatomyRoot/Heart AssetName",
            "set AnatomyRoot/Heart AssetName.assetName Heart",
            "add AnatomyRoot/Heart/Aorta MeshRenderer",
            "add AnatomyRoot/Heart/Aorta IsInView",
            "new AnatomyRoot/Heart/Valve",
            "add AnatomyRoot/Heart/Valve MeshRenderer",
            "set AnatomyRoot/Heart/Valve Transform.localPosition 0,0,-20",
            "new AnatomyRoot/Heart/Ventricle",
            "add AnatomyRoot/Heart/Ventricle MeshRenderer",
            "new Tools",
            "add Tools SessionTool",
            "add Tools FakeAWSContent");
        Find("AnatomyRoot/Heart/Ventricle").SetActive(false);   // hidden in the scene
        Run("wait 1.1");

        // Aorta in view with a callout, Valve behind the camera, Ventricle hidden
        Assert.Contains("Active: " + (2f / 3f).ToString("P1") + " ... Visible: " + 0.5f.ToString("P1") + " ... Heart - CALLOUT", GUI.shownTexts);
        Assert.Contains("[Log] yep", log);
        Get<MeshRenderer>("AnatomyRoot/Heart/Aorta").enabled = false;
        Run("frames 1");
        Assert.EndsWith("[Log] nope", log.Trim().Split('\n').Last(l => l.Contains("yep") || l.Contains("nope")).Trim());

        // the fake cloud: five folders of five files
        Assert.Equal(5, FakeAWSContent.awsSession.Content.Folders.Count);
        Assert.Equal("file4_folder2", FakeAWSContent.awsSession.Content.Folders[2].Files[4].Title);
    }

    [Fact]
    public void TheListTestItemsGrowAndTheTestListsStackAndToggle()
    {
        if (Isolated()) return;
        // the item prefab: a 20-pixel widget that toggles big and little on click
        Run("new Prefabs/Item/Label",
            "add Prefabs UIWidget",
            "add Prefabs ExpandoList_Container",
            "add Prefabs/Item/Label UILabel",
            "add Prefabs/Item UIWidget",
            "set Prefabs/Item UIWidget.height 20",
            "add Prefabs/Item ExpandoList_Item",
            "add Prefabs/Item ExpandoList_TestClickItem",
            "set Prefabs/Item ExpandoList_TestClickItem.myLabel #Prefabs/Item/Label",
            "new Test/List1",
            "add Test/List1 UIWidget",
            "add Test/List1 ExpandoList_Container",
            "new Test/List2",
            "add Test/List2 UIWidget",
            "add Test/List2 ExpandoList_Container",
            "add Test UIWidget",
            "add Test ExpandoList_TestShowHideList",
            "set Test ExpandoList_TestShowHideList.list1 #Test/List1:ExpandoList_Container",
            "set Test ExpandoList_TestShowHideList.list2 #Test/List2:ExpandoList_Container",
            "set Test ExpandoList_TestShowHideList.listItemPrefab #Prefabs/Item",
            "set Test ExpandoList_TestShowHideList.list1Count 2",
            "set Test ExpandoList_TestShowHideList.list2Count 3",
            "frames 2");
        Assert.Equal(43, Get<UIWidget>("Test/List1").height);
        Assert.Equal(-57f, Find("Test/List2").transform.localPosition.y);
        Assert.Equal(60 + 43 + 66, Get<UIWidget>("Test").height);

        GameObject first = Find("Test/List1").transform.GetChild(0).gameObject;
        first.SendMessage("OnClick");
        Assert.Equal("Big", first.GetComponentInChildren<UILabel>().text);
        Assert.Equal(-77f, Find("Test/List2").transform.localPosition.y);

        Run("send Test ToggleList1");
        Assert.Equal(-14f, Find("Test/List2").transform.localPosition.y);

        // a folded-list test slide shows its index and grows on click
        Run("new Slides",
            "add Slides UIWidget",
            "set Slides UIWidget.height 400",
            "add Slides FoldedListContainer",
            "new Slides/Slide/Label",
            "add Slides/Slide/Label UILabel",
            "add Slides/Slide UIWidget",
            "set Slides/Slide UIWidget.height 50",
            "add Slides/Slide FoldedListItem",
            "add Slides/Slide FoldedList_DebugSetListIndex",
            "frames 2");
        Assert.Equal("0", Get<UILabel>("Slides/Slide/Label").text);
        Run("send Slides/Slide OnClick", "frames 40");
        Assert.Equal(100, Get<UIWidget>("Slides/Slide").height);
    }
}
