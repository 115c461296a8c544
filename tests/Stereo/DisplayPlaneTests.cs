using PelteTo;
using UnityEngine;
using Xunit;

// J200: the display plane spans the screen at the focus; HUD objects are pinned to its edges and corners.
public class DisplayPlaneTests : SceneTest
{
    [Fact]
    public void ThePlaneSpansTheScreenAtTheFocusAndTheHUDIsPinnedToIt()
    {
        if (Isolated()) return;
        CAScene();
        Run("frames 2", "set FocusRoot Transform.rotation 0,30,0",
            "new Anchors/Bottom", "add Anchors/Bottom CADisplayAnchor", "set Anchors/Bottom CADisplayAnchor.myAnchorPivot Bottom",
            "new Anchors/Fill", "add Anchors/Fill UIWidget", "add Anchors/Fill CADisplay_FillScreen",
            "frames 2");
        Transform corner = HUD.use.GetAnchorTransform(UIWidget.Pivot.TopLeft);
        Run("frames 1");

        Transform plane = Find("DisplayPlane").transform;
        Camera focus = Get<Camera>("FocusRoot/FocusCamera");
        float height = 2f * 5f * Mathf.Tan(focus.fieldOfView * 0.5f * Mathf.Deg2Rad);
        Assert.Equal(height, plane.localScale.y, 3);
        Assert.Equal(height * 1920f / 1080f, plane.localScale.x, 3);
        Assert.Equal(Vector3.zero, plane.position);
        Assert.Equal(30f, plane.eulerAngles.y, 3);

        Quaternion turn = Quaternion.Euler(0f, 30f, 0f);
        Assert.True(Vector3.Distance(turn * new Vector3(-0.5f * plane.localScale.x, 0.5f * height, 0f), corner.position) < 1e-3f);
        Assert.True(Vector3.Distance(turn * new Vector3(0f, -0.5f * height, 0f), Find("Anchors/Bottom").transform.position) < 1e-3f);
        Assert.Equal(30f, Find("Anchors/Bottom").transform.eulerAngles.y, 3);
        Assert.Equal(plane.localScale.x / 1920f, Find("HUD").transform.localScale.x, 5);
        Assert.Equal(1920, Get<UIWidget>("Anchors/Fill").width);
        Assert.Equal(1080, Get<UIWidget>("Anchors/Fill").height);
    }
}
