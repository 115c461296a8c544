using PelteTo;
using UnityEngine;
using Xunit;

public class MouseCameraToolTests : AnatomyScene
{
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    // The camera tools of the scene: orbit on the right button, pan on the middle one, zoom with its own tool only.
    void Tools(string selected)
    {
        Scene();
        Run("set CameraTools/Zoom FCam_MouseZoom.sensitivity 0.01",
            "frames 40");
        Tool(selected);
    }

    static readonly Vector3 background = new Vector3(960f, 950f);

    // world units per pixel on the plane through the focus point, 5 units in front of the desktop camera (23.5°) on a
    // 1080-pixel screen
    static readonly float unitsPerPixel = 2f * 5f * Mathf.Tan(11.75f * Mathf.Deg2Rad) / 1080f;

    [Fact]
    public void DraggingTheBackgroundOrbitsPansOrZoomsWithTheChosenTool()
    {
        if (Isolated()) return;
        Tools("Orbit");

        Drag(background, 100f, 0f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 10f, 0f), cam.focusRotation) < 0.01f, cam.focusRotation.eulerAngles.ToString());
        Drag(background, 0f, 50f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(-5f, 10f, 0f), cam.focusRotation) < 0.01f, cam.focusRotation.eulerAngles.ToString());

        Tool("Pan");
        cam.focusRotation = Quaternion.identity;
        Drag(background, 100f, 0f);
        Assert.True(Vector3.Distance(new Vector3(-100f * unitsPerPixel, 0f, 0f), cam.focusPoint) < 0.001f, cam.focusPoint.ToString());

        Tool("Zoom");
        Drag(background, 0f, 100f);
        Assert.Equal(6f, cam.distance, 3);
        // a scroll step zooms by a quarter of the way to the nearest distance
        Wheel(background, 0.1f);
        Assert.Equal(4.75f, cam.distance, 3);
        Wheel(background, -0.1f);
        Assert.Equal(5.6875f, cam.distance, 3);
    }

    [Fact]
    public void OtherButtonsUseTheirToolAnywhereButThePrimaryOnlyTheChosenOne()
    {
        if (Isolated()) return;
        Tools("Zoom");

        // the right button orbits around the point pressed on an object
        Drag(OnScreen(Bone2), 100f, 0f, 1);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 10f, 0f), cam.focusRotation) < 0.01f);
        Assert.NotEqual(Vector3.zero, cam.focusPoint);
        Assert.Equal(5f, cam.distance, 3);

        // the primary button on an object neither orbits nor pans nor zooms the camera
        Quaternion turned = cam.focusRotation;
        Vector3 focus = cam.focusPoint;
        Drag(OnScreen(Bone1), 100f, 100f);
        Assert.Equal(turned, cam.focusRotation);
        Assert.Equal(focus, cam.focusPoint);
        Assert.Equal(5f, cam.distance, 3);
    }
}
