using PelteTo;
using UnityEngine;
using Xunit;

public class FocusOnClickTests : AnatomyScene
{
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    [Fact]
    public void ARightClickOnAnObjectGlidesTheFocusToThePointClicked()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        Tool("Orbit");

        // a plain click selects and leaves the camera where it is
        Click(OnScreen(Bone2));
        Run("wait 1");
        Assert.Equal(Vector3.zero, cam.focusPoint);

        Click(OnScreen(Bone2), 1);
        Run("wait 1");
        Assert.InRange(cam.focusPoint.x, 0.1f, 0.8f);
        Run("wait 1.2");
        // the front face of the box, where the ray from the camera through its centre meets it
        Assert.True(Vector3.Distance(new Vector3(0.9f, 0f, -0.5f), cam.focusPoint) < 0.001f, cam.focusPoint.ToString());
    }
}
