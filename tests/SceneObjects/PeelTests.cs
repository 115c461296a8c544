/*
 * Checks peeling with the Zoom tool. Dragging an object with the primary button slides it along
 * the line from the camera through the object, and selects it and marks it as moved. Other tools
 * and other buttons leave it where it is.
 */
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class PeelTests : AnatomyScene
{
    [Fact]
    public void WithZoomOnDraggingAnObjectPullsItAlongTheLineOfSight()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        Tool("Zoom");
        Vector3 start = Find(Bone2).transform.position;
        // This is the unit vector from the camera to Bone2, the direction the drag moves along.
        Vector3 line = (start - Find(Cam).transform.position).normalized;

        Drag(OnScreen(Bone2), 0f, 100f);

        // A drag of 100 pixels moves Bone2 one unit along the line, and Bone1 stays at (-1,0,0).
        Near(start + line, Find(Bone2).transform.position);
        Near(new Vector3(-1f, 0f, 0f), Find(Bone1).transform.position);
        Assert.Equal(new[] { Find(Bone2) }, CASelection.use.selection);
        Assert.True(PositionandOrientationController.use.IsMoved(Find(Bone2)));

        Drag(OnScreen(Bone2), 0f, -50f);
        // A drag of -50 pixels moves it back half a unit: start + line - 0.5·line = start +
        // 0.5·line.
        Near(start + 0.5f * line, Find(Bone2).transform.position);
    }

    [Fact]
    public void WithoutZoomOrWithAnotherButtonNothingIsPeeled()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        Tool("Orbit");

        Drag(OnScreen(Bone2), 0f, 100f);
        Near(new Vector3(1f, 0f, 0f), Find(Bone2).transform.position);

        Tool("Zoom");
        // Button index 1 does nothing, even with Zoom active.
        Drag(OnScreen(Bone2), 0f, 100f, 1);
        Near(new Vector3(1f, 0f, 0f), Find(Bone2).transform.position);

        Tool("Orbit");
        Drag(OnScreen(Bone2), 0f, 100f);
        Near(new Vector3(1f, 0f, 0f), Find(Bone2).transform.position);
    }
}
