/*
 * The tests check the tooltips shown under UI Root/Tooltips for a hovered object or landmark pin,
 * and under Stylus once the Move tool is picked. Shown collects the text of the UILabels under a
 * path, so an empty list means no tip is up. Each test rests the pointer on the skull with a Run
 * command and waits before checking. It then moves the pointer to a far corner and lets two frames
 * pass to see the tip go.
 */
using System.Collections.Generic;
using PelteTo;
using UnityEngine;
using Xunit;

public class TooltipsTests : AnnotationScene
{
    /// <summary>
    /// GetComponentsInChildren without its includeInactive flag skips inactive children, so a tip
    /// that is hidden counts as gone.
    /// </summary>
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

        // The pointer at 960,540 rests on the skull, whose tooltip reads "Skull bone".
        Run("mouse 960 540", "wait 1.5");
        Assert.Equal(new List<string> { "Skull bone" }, Shown("UI Root/Tooltips"));
        Transform tip = Find("UI Root/Tooltips").transform.GetChild(0);
        // The tip is placed at the pointer's own screen coordinates.
        Assert.Equal(new Vector3(960, 540, 0), tip.localPosition);

        Run("mouse 1900 1000", "frames 2");
        Assert.Empty(Shown("UI Root/Tooltips"));

        // With allowLabels off, no tip shows even over the skull.
        LabelController.Instance.allowLabels = false;
        Run("mouse 960 540", "wait 1.5");
        Assert.Empty(Shown("UI Root/Tooltips"));
    }

    [Fact]
    public void HoveringAPinShowsItsLabel()
    {
        if (Isolated()) return;
        Scene();
        // Posting RestoreLandmarks with this one LandmarkData puts a Pin(Clone) under the skull.
        // The wait gives it time to appear before Hover.
        var data = new LandmarkData { parentObjectID = SkullID, frame = 1, label = "Nasion", localPosition = new Vector3(0.3f, 1, -1) };
        NotificationCenter.DefaultCenter().PostNotification(null, "RestoreLandmarks", new List<LandmarkData> { data });
        Run("wait 1");

        Hover(Find(Skull + "/Pin(Clone)"));
        Assert.Equal(new List<string> { "Nasion" }, Shown("UI Root/Tooltips"));
        Run("mouse 1900 1000", "frames 2");
        Assert.Empty(Shown("UI Root/Tooltips"));
    }

    [Fact]
    public void WithTheMoveToolTooltipsFollowTheStylusRay()
    {
        if (Isolated()) return;
        Scene();
        Stylus();

        // Before Move is picked, the same hover shows nothing on the stylus.
        Run("mouse 960 540", "wait 1.5", "mouse 1900 1000", "frames 2");
        Assert.Empty(Shown("Stylus"));

        // Move is the zSpace tool: on the desktop the tool bar hides its button, and the program picks it itself
        UI_RadioButton.SetButtonActive("ActionPanel", "Move");
        Run("mouse 960 540", "wait 1.5");
        Assert.Equal(new List<string> { "Skull bone" }, Shown("Stylus"));
        // The stylus's tip object sits within a thousandth of a unit of world point 0,0,-0.55.
        Assert.True(Vector3.Distance(new Vector3(0, 0, -0.55f), Find("Stylus").transform.GetChild(0).position) < 0.001f);

        Run("mouse 1900 1000", "frames 2");
        Assert.Empty(Shown("Stylus"));

        var data = new LandmarkData { parentObjectID = SkullID, frame = 1, label = "Nasion", localPosition = new Vector3(0.3f, 1, -1) };
        NotificationCenter.DefaultCenter().PostNotification(null, "RestoreLandmarks", new List<LandmarkData> { data });
        Run("wait 1");
        Hover(Find(Skull + "/Pin(Clone)"));
        Assert.Equal(new List<string> { "Nasion" }, Shown("Stylus"));
    }
}
