using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class PeelTests : AnatomyScene
{
    void PeelTool()
    {
        Run("new PeelTool",
            "add PeelTool FollowTransform_Anatomy",
            "add PeelTool Zoom",
            "set PeelTool Zoom.mainCamera #" + Cam,
            "set PeelTool Zoom.followMe_anatomy #PeelTool",
            "set PeelTool Zoom.sensitivity 0.01");
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + " but was " + actual);
    }

    [Fact]
    public void WithZoomOnDraggingAnObjectPullsItAlongTheLineOfSight()
    {
        if (Isolated()) return;
        Scene();
        Tool("Orbit", true);
        Tool("Zoom");
        PeelTool();
        Run("frames 40", "send ActionPanel/Zoom OnClick", "frames 1");
        Vector3 start = Find("Model/Bone2").transform.position;
        Vector3 line = (start - Find(Cam).transform.position).normalized;

        Drag(Screen("Model/Bone2"), 0f, 100f);

        Near(start + line, Find("Model/Bone2").transform.position);
        Near(new Vector3(-1f, 0f, 0f), Find("Model/Bone1").transform.position);
        Assert.Equal(new[] { Find("Model/Bone2") }, CASelection.use.selection);
        Assert.True(PositionandOrientationController.use.IsMoved(Find("Model/Bone2")));

        Drag(Screen("Model/Bone2"), 0f, -50f);
        Near(start + 0.5f * line, Find("Model/Bone2").transform.position);
    }

    [Fact]
    public void WithoutZoomOrWithAnotherButtonNothingIsPeeled()
    {
        if (Isolated()) return;
        Scene();
        Tool("Orbit", true);
        Tool("Zoom");
        PeelTool();
        Run("frames 40");

        Drag(Screen("Model/Bone2"), 0f, 100f);
        Near(new Vector3(1f, 0f, 0f), Find("Model/Bone2").transform.position);

        Run("send ActionPanel/Zoom OnClick", "frames 1");
        Drag(Screen("Model/Bone2"), 0f, 100f, 1);
        Near(new Vector3(1f, 0f, 0f), Find("Model/Bone2").transform.position);

        Run("send ActionPanel/Orbit OnClick", "frames 1");
        Drag(Screen("Model/Bone2"), 0f, 100f);
        Near(new Vector3(1f, 0f, 0f), Find("Model/Bone2").transform.position);
    }
}
