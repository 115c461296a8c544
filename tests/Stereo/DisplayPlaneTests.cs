using PelteTo;
using UnityEngine;
using Xunit;

// J200: the display plane spans the screen at the focus; HUD objects (the author tool bar) are pinned to its edges and
// corners, and the tool bar's widget fills the screen (CADisplay_FillScreen).
public class DisplayPlaneTests : SceneTest
{
    [Fact]
    public void ThePlaneSpansTheScreenAtTheFocusAndTheHUDIsPinnedToIt()
    {
        if (Isolated()) return;
        // in viewer mode, where the author tool bar is parked at the bottom right; the view orbited 30 degrees with the
        // mouse's right button
        CAScene(editor: false);
        Run("wait 3");
        Drag(new Vector3(960f, 950f), 300f, 0f, 1);
        Run("wait 2");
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
        // the author tool bar, parked at the bottom right
        Assert.True(Vector3.Distance(turn * new Vector3(0.5f * plane.localScale.x, -0.5f * height, 0f), Find("AuthorToolbar").transform.position) < 1e-3f);
        Assert.Equal(30f, Find("AuthorToolbar").transform.eulerAngles.y, 3);
        Assert.Equal(plane.localScale.x / 1920f, Find("HUD").transform.localScale.x, 5);
        Assert.Equal(1920, Get<UIWidget>("AuthorToolbar").width);
        Assert.Equal(1080, Get<UIWidget>("AuthorToolbar").height);
    }
}
