/*
 * Checks how a DICOM state kept in a slide's anatomy state is applied when DoStateTransition is
 * posted from the focused slide. The slice, level and window tween back over the given time. A
 * state without DICOM hides the widget in the viewer but only closes the set in the editor, and a
 * state for another set switches planes. OpenHead writes any extra sets beside the Head plane so
 * the mouse can still reach them, then opens Head.
 */
using MelreVan;
using UnityEngine;
using Xunit;

public class DicomStateTests : DicomTest
{
    void OpenHead(params string[] sets)
    {
        Set("Head");
        foreach (string set in sets) Set(set, cdm: Beside);
        Scene();
        Run("key LeftAlt+D", "frames 3");
        Open("Head");
        Settle();
    }

    [Fact]
    public void ASlideKeepsTheSetSliceWindowAndLevelAndGoingToItTweensBackToThem()
    {
        if (Isolated()) return;
        OpenHead();
        DicomStateData first = dicom.GetCurrentState();
        Wheel(W + "/Texture", 0.2f);
        // the image dragged out to the right and up (kept there), then back to where the drag began
        Vector3 centre = Press(W + "/Texture");
        MoveTo(centre + new Vector3(1000, 500));
        // Captured while the mouse is still held at the drag's far point, so it holds level 0.6
        // and window 0.0825 on slice 2.
        DicomStateData kept = dicom.GetCurrentState();
        Assert.True(kept.dicomIsShown);
        Assert.Equal(dicom.currentMelreVanMeta.guid, kept.melreVanMeta.guid);
        Assert.Equal(2, kept.slice);

        // Dragging back to the start and wheeling to slice 0 returns to the defaults, so the
        // transition has real distance to cover.
        MoveTo(centre);
        LetGo(centre);
        Wheel(W + "/Texture", -0.2f);
        Transition(Kept(kept), 2f);
        Run("wait 1");

        // Halfway through the 2-second tween, the level sits between the start 0.5 and the kept
        // 0.6.
        Assert.InRange(dicom.luminance, 0.51f, 0.59f);

        Run("wait 1.2");

        Assert.Equal(2, dicom.slice);
        Assert.Equal(kept.contrast, dicom.contrast);
        Assert.Equal(kept.luminance, dicom.luminance);
        AssertImage(2, kept.contrast, kept.luminance);

        // A zero duration applies the state at once, with no wait.
        Transition(Kept(first), 0f);

        Assert.Equal(0, dicom.slice);
        AssertImage(0, first.contrast, first.luminance);
        NoFaults();
    }

    [Fact]
    public void InTheViewerASlideWithoutDicomHidesTheWidgetAndOneWithDicomOrAltDBringsItBack()
    {
        if (Isolated()) return;
        OpenHead();
        Wheel(W + "/Texture", 0.1f);
        DicomStateData kept = dicom.GetCurrentState();

        // An empty DicomStateData holds no DICOM, so in the viewer the widget is hidden one frame
        // later.
        Transition(Kept(new DicomStateData()), 2f);
        Run("frames 1");

        Assert.False(dicom.showUI);
        Assert.False(dicom.hasDicom);

        Transition(Kept(kept), 2f);
        Run("wait 0.5");

        Assert.True(dicom.showUI);
        Assert.Equal(1, dicom.slice);
        AssertImage(1, 0.0325f, 0.5f);

        // With the focused slide holding the kept state, reopening with Alt+D restores it: Head
        // selected, on slice 1.
        focusedSlide.myState = Kept(kept);
        Run("key LeftAlt+D", "frames 2");
        Assert.False(dicom.showUI);
        Run("key LeftAlt+D", "wait 0.5");

        Assert.True(dicom.showUI);
        Assert.Equal(DicomSliceRig.State.selected, Rig("Head").currentState);
        AssertImage(1, 0.0325f, 0.5f);
        NoFaults();
    }

    [Fact]
    public void InTheEditorASlideWithoutDicomOnlyClosesTheSet()
    {
        if (Isolated()) return;
        OpenHead();
        ViewerEditorController.use.mode = ViewerEditorController.Mode.Editor;

        Transition(Kept(new DicomStateData()), 2f);
        Run("frames 1");

        Assert.True(dicom.showUI);
        Assert.False(dicom.hasDicom);
        Assert.Equal(DicomSliceRig.State.shown, Rig("Head").currentState);
        NoFaults();
    }

    [Fact]
    public void ASlideOnAnotherSetSwitchesToItsPlaneAndSlice()
    {
        if (Isolated()) return;
        OpenHead("Knee");
        Click(W + "/Close");
        Open("Knee");
        Settle();
        Wheel(W + "/Texture", 0.1f);
        DicomStateData knee = dicom.GetCurrentState();
        Click(W + "/Close");
        Open("Head");
        Settle();
        Wheel(W + "/Texture", 0.2f);

        // The set switches within one frame; the slice and plane states finish by the end of the
        // 2-second transition.
        Transition(Kept(knee), 2f);
        Run("frames 1");

        Assert.Equal("Knee", dicom.currentMelreVanMeta.localFolderName);

        Run("wait 2.2");

        Assert.Equal(1, dicom.slice);
        Assert.Equal(DicomSliceRig.State.selected, Rig("Knee").currentState);
        Assert.Equal(DicomSliceRig.State.hidden, Rig("Head").currentState);
        NoFaults();
    }
}
