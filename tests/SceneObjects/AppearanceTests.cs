/*
 * Checks the appearance controller on the two-bone scene: colour and opacity changes with undo,
 * hiding when opacity is near zero, the hover tint, slide transitions, objects with several
 * materials, the bulk reset calls, and an alternative model standing in for an object. Shown reads
 * what a renderer currently draws, and Objects builds the list argument that the controller's
 * setters take. Most tests let 40 frames run after Scene before acting. Colours are compared with
 * NearColor because the values come from computed colours.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class AppearanceTests : AnatomyScene
{
    /// <summary>
    /// Renderer.material returns the renderer's own material instance, which is the one the
    /// controller tints.
    /// </summary>
    static Material Shown(string path) { return Find(path).GetComponent<Renderer>().material; }

    static List<GameObject> Objects(params string[] paths)
    {
        var list = new List<GameObject>();
        foreach (string p in paths) list.Add(Find(p));
        return list;
    }
    [Fact]
    public void ColourAndOpacityOfTheSelectionChangeAndUndoPutsThemBack()
    {
        if (Isolated()) return;
        Scene();
        // Forty frames let the scene finish starting before the first change.
        Run("frames 40");
        Tool("Orbit");
        // With Orbit chosen, clicking Bone2 selects it, so the selection holds only Bone2.
        Click(OnScreen(Bone2));

        // the inspector's swatch and alpha slider hand the selection to the controller
        AppearanceController.use.SetColor(Color.red, CASelection.use.selection);
        NearColor(Color.red, Shown(Bone2).color);
        // Only the selection is coloured, so Bone1 keeps its white data.
        Assert.Equal(Color.white, Find(Bone1).GetComponent<Appearance>().myData.color);

        AppearanceController.use.SetAlpha(0.5f, CASelection.use.selection);
        // Setting alpha keeps the red tint and switches the shader to a transparent one.
        NearColor(new Color(1f, 0f, 0f, 0.5f), Shown(Bone2).color);
        Assert.Contains("Transparent", Shown(Bone2).shader.name);

        // The first Undo reverts the alpha change, bringing back the opaque Standard shader; the
        // second reverts the colour. A count of zero then shows these were the only two steps.
        Click("UI Root/Toolbar/Undo");
        NearColor(Color.red, Shown(Bone2).color);
        Assert.Equal("Standard", Shown(Bone2).shader.name);
        Click("UI Root/Toolbar/Undo");
        NearColor(Color.white, Shown(Bone2).color);
        Assert.Equal(0, UndoManager.use.undoCount);
    }

    [Fact]
    public void AnObjectMadeFullyTransparentIsHiddenAndCannotBeClicked()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        Tool("Orbit");

        // An alpha of 0.005 counts as fully transparent: the renderer and collider are switched
        // off and the object moves to the Hidden layer, so a click selects nothing.
        AppearanceController.use.SetAlpha(0.005f, Objects(Bone2));

        GameObject bone = Find(Bone2);
        Assert.False(bone.GetComponent<Renderer>().enabled);
        Assert.False(bone.GetComponent<Collider>().enabled);
        Assert.Equal(LayerMask.NameToLayer("Hidden"), bone.layer);
        Click(OnScreen(Bone2));
        Assert.Empty(CASelection.use.selection);

        // SetAllOpaque turns the renderer back on and returns the object to the Anatomy layer, so
        // it can be clicked again.
        AppearanceController.use.SetAllOpaque();
        Assert.True(bone.GetComponent<Renderer>().enabled);
        Assert.Equal(LayerMask.NameToLayer("Anatomy"), bone.layer);
        Click(OnScreen(Bone2));
        Assert.Single(CASelection.use.selection);
    }

    [Fact]
    public void HoverTintsTheObjectUnderTheMouseUntilItLeaves()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        AppearanceController.use.SetColor(new Color(0f, 0f, 1f), Objects(Bone1));
        Vector3 p2 = OnScreen(Bone2), p1 = OnScreen(Bone1);

        Run("mouse " + F(p2.x) + " " + F(p2.y), "frames 2");
        // A white object under the pointer takes the hover tint.
        NearColor(new Color(253f / 255f, 1f, 167f / 255f), Shown(Bone2).color);

        // a coloured object keeps its hue, paler
        Run("mouse " + F(p1.x) + " " + F(p1.y), "frames 2");
        NearColor(Color.white, Shown(Bone2).color);
        // Leaving Bone2 restores its white, and hovering blue Bone1, (0, 0, 1), shows it as (0.5,
        // 0.5, 1).
        NearColor(new Color(0.5f, 0.5f, 1f), Shown(Bone1).color);

        Run("mouse 960 1000", "frames 2");
        // With the pointer moved away from both objects, Bone1 shows its plain blue again.
        NearColor(Color.blue, Shown(Bone1).color);
    }

    [Fact]
    public void SlideColoursTweenUnlessImmediateAndFadesJump()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        // a slide holds the view it was made in
        var slide = new TransitionAnatomyState { transitionDuration = 1f };
        slide.finalState.focusCamData = PelteTo.FocusCamera.use.focusCameraData;
        slide.finalState.appearances.Add(new AppearanceData("Skull\tBone1", Color.green));
        // Color.clear fades Bone2 out; a fade does not tween, so Bone2's renderer is off as soon
        // as the post is made.
        slide.finalState.appearances.Add(new AppearanceData("Skull\tBone2", Color.clear));

        NotificationCenter.DefaultCenter().PostNotification(null, "DoStateTransition", slide);
        NearColor(Color.white, Shown(Bone1).color);
        Assert.False(Find(Bone2).GetComponent<Renderer>().enabled);
        Run("frames 30");
        Color half = Shown(Bone1).color;
        // Part way through, the red channel lies between its white value of 1 and green's 0.
        Assert.True(half.r > 0.1f && half.r < 0.9f, "half way: " + half);
        Run("frames 40");
        NearColor(Color.green, Shown(Bone1).color);

        // a slide without the object sets it back to white at once when immediate
        Run("frames 1");
        // An immediate transition with an empty final state sets any object it does not list back
        // to white at once, and Bone2 shows again.
        NotificationCenter.DefaultCenter().PostNotification(null, "DoStateTransition", new TransitionAnatomyState { doImmediate = true });
        NearColor(Color.white, Shown(Bone1).color);
        Assert.True(Find(Bone2).GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void EveryMaterialOfAnObjectGetsTheSameTintAndOpacity()
    {
        if (Isolated()) return;
        CAScene();
        Bone("Bone1", -1f);
        // The three materials are set before Settle, so the object starts with two opaque tints
        // and one transparent material at alpha 0.5.
        Find(Bone1).GetComponent<Renderer>().materials = new[]
        {
            new Material(Shader.Find("Legacy Shaders/Diffuse")) { color = new Color(0.5f, 1f, 1f) },
            new Material(Shader.Find("Legacy Shaders/Diffuse")) { color = new Color(1f, 0.5f, 1f) },
            new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse")) { color = new Color(1f, 1f, 1f, 0.5f) },
        };
        Settle();

        AppearanceController.use.SetColor(new Color(0.6f, 0.6f, 0.6f), Objects(Bone1));
        AppearanceController.use.SetAlpha(0.8f, Objects(Bone1));

        Material[] shown = Find(Bone1).GetComponent<Renderer>().materials;
        // The grey multiplies each material's own colour: 0.5 × 0.6 = 0.3 and 1 × 0.6 = 0.6. The
        // alpha does the same: 0.5 × 0.8 = 0.4 for the third material, and 0.8 for the two opaque
        // ones.
        NearColor(new Color(0.3f, 0.6f, 0.6f, 0.8f), shown[0].color);
        NearColor(new Color(0.6f, 0.3f, 0.6f, 0.8f), shown[1].color);
        NearColor(new Color(0.6f, 0.6f, 0.6f, 0.4f), shown[2].color);
        // For an alpha below 1, the opaque diffuse material is switched to its transparent
        // counterpart.
        Assert.Equal("Legacy Shaders/Transparent/Diffuse", shown[0].shader.name);
    }

    [Fact]
    public void SetAllWhiteAndSetAllOpaqueChangeOnlyWhatDiffersAndUndoInOneStep()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        AppearanceController.use.SetColor(Color.red, Objects(Bone1));
        AppearanceController.use.SetColor(Color.blue, Objects(Bone2));
        AppearanceController.use.SetAlpha(0.5f, Objects(Bone2));
        // Two objects carry a colour, and only Bone2 is not opaque.
        Assert.Equal(2, AppearanceController.use.GetFilledCount());
        Assert.Equal(1, AppearanceController.use.GetNonOpaqueCount());
        int undos = UndoManager.use.undoCount;

        AppearanceController.use.SetAllWhite();
        // SetAllWhite changes only colour, so Bone2 keeps its alpha of 0.5.
        NearColor(new Color(1f, 1f, 1f, 0.5f), Shown(Bone2).color);
        AppearanceController.use.SetAllOpaque();
        NearColor(Color.white, Shown(Bone2).color);
        // Each bulk call is one undo step, even though it changes several objects.
        Assert.Equal(undos + 2, UndoManager.use.undoCount);
        // nothing left to change: no undo step
        AppearanceController.use.SetAllWhite();
        Assert.Equal(undos + 2, UndoManager.use.undoCount);

        Click("UI Root/Toolbar/Undo");
        Click("UI Root/Toolbar/Undo");
        // The two Undos revert SetAllOpaque and then SetAllWhite, bringing back red Bone1 and
        // translucent blue Bone2.
        NearColor(Color.red, Shown(Bone1).color);
        NearColor(new Color(0f, 0f, 1f, 0.5f), Shown(Bone2).color);
    }

    [Fact]
    public void TheAlternativeModelHidesTheObjectItRegisteredNotItself()
    {
        if (Isolated()) return;
        Scene();
        // The model object gets a renderer of its own, and two frames let it start before Register
        // is called.
        Run("new AppearanceModel", "add AppearanceModel PelteTo.AppearanceModel", "add AppearanceModel MeshRenderer", "frames 2");
        AppearanceModel.use.Register(Find(Bone1));
        Run("frames 3");
        var slide = new TransitionAnatomyState { transitionDuration = 0.5f };
        slide.finalState.appearances.Add(new AppearanceData("Skull\tBone1", Color.clear));

        NotificationCenter.DefaultCenter().PostNotification(null, "DoStateTransition", slide);
        Run("frames 40");

        // The registered object, Bone1, is hidden and cannot be clicked, while the model object's
        // own renderer stays on.
        Assert.False(Find(Bone1).GetComponent<Renderer>().enabled);
        Assert.False(Find(Bone1).GetComponent<Collider>().enabled);
        Assert.True(Find("AppearanceModel").GetComponent<Renderer>().enabled);
    }
}
