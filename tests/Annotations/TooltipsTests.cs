using System.Collections.Generic;
using PelteTo;
using UnityEngine;
using Xunit;

public class TooltipsTests : PlayerTest
{
    // The scene's part: the anatomy object "Skull" with its label, and the 2-D tooltip layer with its prefab.
    void Scene()
    {
        Run(AnnotationScene.All(AnnotationScene.Start, AnnotationScene.Camera, AnnotationScene.Appearance,
            AnnotationScene.Landmarks, AnnotationScene.Anatomy("Skull", "Skull bone")));
        Run("add FocusMenu FocusMenuManager",
            "new Tip/Label",
            "add Tip UIPanel",
            "add Tip ManageSimpleTooltip",
            "add Tip/Label UILabel",
            "prefab Tip Tooltips/Tip2D",
            "new \"UI Root/Tooltips\"",
            "add \"UI Root/Tooltips\" AnatomyTooltip_2d",
            "set \"UI Root/Tooltips\" AnatomyTooltip_2d.tooltip #Tip",
            "add \"UI Root/Tooltips\" LandmarkTooltip_2d",
            "set \"UI Root/Tooltips\" LandmarkTooltip_2d.tooltip #Tip",
            "frames 2");
    }

    // The stylus (no device here: it stays where it is put) and the 3-D tooltips shown along its ray.
    void Stylus()
    {
        Run("new Tip3D/Label",
            "add Tip3D UIPanel",
            "add Tip3D Manage3DTooltip",
            "add Tip3D/Label UILabel",
            "prefab Tip3D Tooltips/Tip3D",
            "new Stylus",
            "add Stylus zSpaceStylus",
            "set Stylus zSpaceStylus.enabled false",
            "set Stylus Transform.position 0,0,-5",
            "new Display",
            "set Display Transform.position 0,0,2",
            "new Tooltips3D",
            "add Tooltips3D AnatomyTooltop_3d",
            "set Tooltips3D AnatomyTooltop_3d.tooltip #Tip3D",
            "set Tooltips3D AnatomyTooltop_3d.displayRoot #Display",
            "set Tooltips3D AnatomyTooltop_3d.setback 0.5",
            "add Tooltips3D LandmarkTooltip_3d",
            "set Tooltips3D LandmarkTooltip_3d.tooltip #Tip3D",
            "set Tooltips3D LandmarkTooltip_3d.displayRoot #Display",
            "set Tooltips3D LandmarkTooltip_3d.setback 0.5",
            "frames 1");
    }

    static List<string> Shown(string path)
    {
        var texts = new List<string>();
        foreach (UILabel label in Find(path).GetComponentsInChildren<UILabel>()) texts.Add(label.text);
        return texts;
    }

    [Fact]
    public void HoveringAnObjectShowsItsNameAtThePointerUntilThePointerLeaves()
    {
        if (Isolated()) return;
        Scene();

        Run("mouse 960 540", "wait 1.5");
        Assert.Equal(new List<string> { "Skull bone" }, Shown("UI Root/Tooltips"));
        Transform tip = Find("UI Root/Tooltips").transform.GetChild(0);
        Assert.Equal(new Vector3(960, 540, 0), tip.localPosition);

        Run("mouse 1900 1000", "frames 2");
        Assert.Empty(Shown("UI Root/Tooltips"));

        Run("set _ControllerRoot ApplicationVariables.hardwarePlatform zSpace", "mouse 960 540", "wait 1.5");
        Assert.Empty(Shown("UI Root/Tooltips"));
        Run("set _ControllerRoot ApplicationVariables.hardwarePlatform Desktop", "mouse 1900 1000", "frames 2");

        LabelController.Instance.allowLabels = false;
        Run("mouse 960 540", "wait 1.5");
        Assert.Empty(Shown("UI Root/Tooltips"));
    }

    [Fact]
    public void HoveringAPinShowsItsLabel()
    {
        if (Isolated()) return;
        Scene();
        var data = new LandmarkData { parentObjectID = "Skull", frame = 1, label = "Nasion" };
        NotificationCenter.DefaultCenter().PostNotification(null, "RestoreLandmarks", new List<LandmarkData> { data });
        Run("wait 1");

        Run("send Anatomy/Bundle/Skull/Pin(Clone) OnTooltip true", "frames 1");
        Assert.Equal(new List<string> { "Nasion" }, Shown("UI Root/Tooltips"));
        Run("send Anatomy/Bundle/Skull/Pin(Clone) OnTooltip false", "frames 1");
        Assert.Empty(Shown("UI Root/Tooltips"));
    }

    [Fact]
    public void WithTheMoveToolTooltipsFollowTheStylusRay()
    {
        if (Isolated()) return;
        Scene();
        Stylus();

        Run("mouse 960 540", "wait 1.5", "mouse 1900 1000", "frames 2");
        Assert.Empty(Shown("Stylus"));

        Run(AnnotationScene.Tool("Move"));
        Run("mouse 960 540", "wait 1.5");
        Assert.Equal(new List<string> { "Skull bone" }, Shown("Stylus"));
        Assert.True(Vector3.Distance(new Vector3(0, 0, -0.55f), Find("Stylus").transform.GetChild(0).position) < 0.001f);

        Run("mouse 1900 1000", "frames 2");
        Assert.Empty(Shown("Stylus"));

        var data = new LandmarkData { parentObjectID = "Skull", frame = 1, label = "Nasion" };
        NotificationCenter.DefaultCenter().PostNotification(null, "RestoreLandmarks", new List<LandmarkData> { data });
        Run("wait 1", "send Anatomy/Bundle/Skull/Pin(Clone) OnTooltip true", "frames 1");
        Assert.Equal(new List<string> { "Nasion" }, Shown("Stylus"));
    }
}
