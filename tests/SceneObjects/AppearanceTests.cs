using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class AppearanceTests : AnatomyScene
{
    static Material Shown(string path) { return Find(path).GetComponent<Renderer>().material; }

    static List<GameObject> Objects(params string[] paths)
    {
        var list = new List<GameObject>();
        foreach (string p in paths) list.Add(Find(p));
        return list;
    }

    static void AssertColor(Color expected, Color actual)
    {
        Assert.True(Vector4.Distance(expected, actual) < 0.002f, "expected " + expected + " but was " + actual);
    }

    [Fact]
    public void ColourAndOpacityOfTheSelectionChangeAndUndoPutsThemBack()
    {
        if (Isolated()) return;
        Scene();
        Tool("Orbit", true);
        Run("frames 40");
        Click(Screen("Model/Bone2"));

        // the inspector's swatch and alpha slider hand the selection to the controller
        AppearanceController.use.SetColor(Color.red, CASelection.use.selection);
        AssertColor(Color.red, Shown("Model/Bone2").color);
        Assert.Equal(Color.white, Find("Model/Bone1").GetComponent<Appearance>().myData.color);

        AppearanceController.use.SetAlpha(0.5f, CASelection.use.selection);
        AssertColor(new Color(1f, 0f, 0f, 0.5f), Shown("Model/Bone2").color);
        Assert.Contains("Transparent", Shown("Model/Bone2").shader.name);

        Run("send ControllerRoot Undo", "frames 1");
        AssertColor(Color.red, Shown("Model/Bone2").color);
        Assert.Equal("Standard", Shown("Model/Bone2").shader.name);
        Run("send ControllerRoot Undo", "frames 1");
        AssertColor(Color.white, Shown("Model/Bone2").color);
        Assert.Equal(0, UndoManager.use.undoCount);
    }

    [Fact]
    public void AnObjectMadeFullyTransparentIsHiddenAndCannotBeClicked()
    {
        if (Isolated()) return;
        Scene();
        Tool("Orbit", true);
        Run("frames 40");

        AppearanceController.use.SetAlpha(0.005f, Objects("Model/Bone2"));

        GameObject bone = Find("Model/Bone2");
        Assert.False(bone.GetComponent<Renderer>().enabled);
        Assert.False(bone.GetComponent<Collider>().enabled);
        Assert.Equal(LayerMask.NameToLayer("Hidden"), bone.layer);
        Click(Screen("Model/Bone2"));
        Assert.Empty(CASelection.use.selection);

        AppearanceController.use.SetAllOpaque();
        Assert.True(bone.GetComponent<Renderer>().enabled);
        Assert.Equal(LayerMask.NameToLayer("Anatomy"), bone.layer);
        Click(Screen("Model/Bone2"));
        Assert.Single(CASelection.use.selection);
    }

    [Fact]
    public void HoverTintsTheObjectUnderTheMouseUntilItLeaves()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        AppearanceController.use.SetColor(new Color(0f, 0f, 1f), Objects("Model/Bone1"));
        Vector3 p2 = Screen("Model/Bone2"), p1 = Screen("Model/Bone1");

        Run("mouse " + F(p2.x) + " " + F(p2.y), "frames 2");
        AssertColor(new Color(253f / 255f, 1f, 167f / 255f), Shown("Model/Bone2").color);

        // a coloured object keeps its hue, paler
        Run("mouse " + F(p1.x) + " " + F(p1.y), "frames 2");
        AssertColor(Color.white, Shown("Model/Bone2").color);
        AssertColor(new Color(0.5f, 0.5f, 1f), Shown("Model/Bone1").color);

        Run("mouse 960 1000", "frames 2");
        AssertColor(Color.blue, Shown("Model/Bone1").color);
    }

    [Fact]
    public void SlideColoursTweenUnlessImmediateAndFadesJump()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        var slide = new TransitionAnatomyState { transitionDuration = 1f };
        slide.finalState.appearances.Add(new AppearanceData("Skull\tBone1", Color.green));
        slide.finalState.appearances.Add(new AppearanceData("Skull\tBone2", Color.clear));

        NotificationCenter.DefaultCenter().PostNotification(null, "DoStateTransition", slide);
        AssertColor(Color.white, Shown("Model/Bone1").color);
        Assert.False(Find("Model/Bone2").GetComponent<Renderer>().enabled);
        Run("frames 30");
        Color half = Shown("Model/Bone1").color;
        Assert.True(half.r > 0.1f && half.r < 0.9f, "half way: " + half);
        Run("frames 40");
        AssertColor(Color.green, Shown("Model/Bone1").color);

        // a slide without the object sets it back to white at once when immediate
        Run("frames 1");
        NotificationCenter.DefaultCenter().PostNotification(null, "DoStateTransition", new TransitionAnatomyState { doImmediate = true });
        AssertColor(Color.white, Shown("Model/Bone1").color);
        Assert.True(Find("Model/Bone2").GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void EveryMaterialOfAnObjectGetsTheSameTintAndOpacity()
    {
        if (Isolated()) return;
        Scene();
        Find("Model/Bone1").GetComponent<Renderer>().materials = new[]
        {
            new Material(Shader.Find("Legacy Shaders/Diffuse")) { color = new Color(0.5f, 1f, 1f) },
            new Material(Shader.Find("Legacy Shaders/Diffuse")) { color = new Color(1f, 0.5f, 1f) },
            new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse")) { color = new Color(1f, 1f, 1f, 0.5f) },
        };
        Run("frames 40");

        AppearanceController.use.SetColor(new Color(0.6f, 0.6f, 0.6f), Objects("Model/Bone1"));
        AppearanceController.use.SetAlpha(0.8f, Objects("Model/Bone1"));

        Material[] shown = Find("Model/Bone1").GetComponent<Renderer>().materials;
        AssertColor(new Color(0.3f, 0.6f, 0.6f, 0.8f), shown[0].color);
        AssertColor(new Color(0.6f, 0.3f, 0.6f, 0.8f), shown[1].color);
        AssertColor(new Color(0.6f, 0.6f, 0.6f, 0.4f), shown[2].color);
        Assert.Equal("Legacy Shaders/Transparent/Diffuse", shown[0].shader.name);
    }

    [Fact]
    public void SetAllWhiteAndSetAllOpaqueChangeOnlyWhatDiffersAndUndoInOneStep()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        AppearanceController.use.SetColor(Color.red, Objects("Model/Bone1"));
        AppearanceController.use.SetColor(Color.blue, Objects("Model/Bone2"));
        AppearanceController.use.SetAlpha(0.5f, Objects("Model/Bone2"));
        Assert.Equal(2, AppearanceController.use.GetFilledCount());
        Assert.Equal(1, AppearanceController.use.GetNonOpaqueCount());
        int undos = UndoManager.use.undoCount;

        AppearanceController.use.SetAllWhite();
        AssertColor(new Color(1f, 1f, 1f, 0.5f), Shown("Model/Bone2").color);
        AppearanceController.use.SetAllOpaque();
        AssertColor(Color.white, Shown("Model/Bone2").color);
        Assert.Equal(undos + 2, UndoManager.use.undoCount);
        // nothing left to change: no undo step
        AppearanceController.use.SetAllWhite();
        Assert.Equal(undos + 2, UndoManager.use.undoCount);

        Run("send ControllerRoot Undo", "send ControllerRoot Undo", "frames 1");
        AssertColor(Color.red, Shown("Model/Bone1").color);
        AssertColor(new Color(0f, 0f, 1f, 0.5f), Shown("Model/Bone2").color);
    }

    [Fact]
    public void TheAlternativeModelHidesTheObjectItRegisteredNotItself()
    {
        if (Isolated()) return;
        Scene();
        Run("new AppearanceModel", "add AppearanceModel PelteTo.AppearanceModel", "add AppearanceModel MeshRenderer", "frames 2");
        AppearanceModel.use.Register(Find("Model/Bone1"));
        Run("frames 3");
        var slide = new TransitionAnatomyState { transitionDuration = 0.5f };
        slide.finalState.appearances.Add(new AppearanceData("Skull\tBone1", Color.clear));

        NotificationCenter.DefaultCenter().PostNotification(null, "DoStateTransition", slide);
        Run("frames 40");

        Assert.False(Find("Model/Bone1").GetComponent<Renderer>().enabled);
        Assert.False(Find("Model/Bone1").GetComponent<Collider>().enabled);
        Assert.True(Find("AppearanceModel").GetComponent<Renderer>().enabled);
    }
}
