/*
 * The tests check the FocusCamera tools that NGUI's generic event handler drives. Tools builds the
 * CA scene with one bone and switches off the scene's CameraTools. It adds orbit, pan and zoom
 * controllers with alternate buttons, plus two zoom buttons that post notifications, then picks a
 * tool. The tests drag on the background or the bone, or click the zoom buttons, and read
 * FocusCamera.use's rotation, focus point and distance. Frames are run so the zoom has time to
 * glide.
 */
using PelteTo;
using UnityEngine;
using Xunit;

public class GenericEventCameraToolTests : AnatomyScene
{
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    // The camera tools that listen to NGUI's generic event handler in place of the scene's mouse tools (put away), and
    // the zoom buttons (posting "ClickZoomIn/Out").
    void Tools(string selected)
    {
        CAScene();
        Bone("Bone1", -1f);
        // With CameraTools inactive, only these generic controllers answer. Orbit takes the
        // secondary button as its alternate, and both pan and zoom take the tertiary.
        Run("set CameraTools GameObject.active false",
            "add GenericTools/Orbit FocusCamera_OrbitController",
            "set GenericTools/Orbit FocusCamera_OrbitController.alternateButton secondary",
            "add GenericTools/Pan FocusCamera_PanController",
            "set GenericTools/Pan FocusCamera_PanController.alternateButton tertiary",
            "add GenericTools/Zoom FocusCamera_ZoomController",
            "set GenericTools/Zoom FocusCamera_ZoomController.alternateButton tertiary");
        // Each zoom button gets a collider so clicks reach it. Its PostInputNotification appends
        // ZoomIn or ZoomOut to the message it posts.
        foreach (string zoom in new[] { "ZoomIn", "ZoomOut" })
            Run("new ZoomButtons/" + zoom,
                "set ZoomButtons Transform.position 0,-100,0",
                "add ZoomButtons/" + zoom + " BoxCollider",
                "add ZoomButtons/" + zoom + " PostInputNotification",
                "set ZoomButtons/" + zoom + " PostInputNotification.appendMessageWith " + zoom);
        Settle();
        Tool(selected);
    }

    /// <summary>
    /// A screen point used as empty background in both tests.
    /// </summary>
    static readonly Vector3 background = new Vector3(960f, 950f);

    [Fact]
    public void DragsAnywhereOrbitOrPanAndTheZoomButtonsGlideTheCameraInAndOut()
    {
        if (Isolated()) return;
        Tools("Orbit");

        // A 100-pixel drag across turns the camera 10 degrees about y.
        Drag(background, 100f, 0f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 10f, 0f), cam.focusRotation) < 0.01f, cam.focusRotation.eulerAngles.ToString());
        // the generic handler hears presses on objects too
        Drag(OnScreen(Bone1), -100f, 0f);
        Assert.True(Quaternion.Angle(Quaternion.identity, cam.focusRotation) < 0.01f, cam.focusRotation.eulerAngles.ToString());

        // Two frames in, the distance lies strictly between its start and its target, so the
        // change glides rather than jumps.
        Run("send ZoomButtons/ZoomIn OnClick", "frames 2");
        Assert.InRange(cam.distance, 1.2f, 4.9f);
        Run("frames 60");
        // a tenth of the distance range per click
        Assert.Equal(1.1f, cam.distance, 3);
        // From 5, one ZoomIn took off 3.9 to reach 1.1. The two ZoomOuts add 3.9 each: 1.1 + 7.8 =
        // 8.9.
        Run("send ZoomButtons/ZoomOut OnClick", "send ZoomButtons/ZoomOut OnClick", "frames 90");
        Assert.Equal(8.9f, cam.distance, 3);

        Tool("Pan");
        Vector3 before = cam.focusPoint;
        Drag(background, 100f, 0f);
        // With Pan, dragging right moves the focus left along x and leaves y unchanged.
        Assert.True(cam.focusPoint.x < before.x - 0.1f, cam.focusPoint.ToString());
        Assert.Equal(before.y, cam.focusPoint.y, 3);
    }

    [Fact]
    public void ScrollingZoomsWithinTheDistanceLimitsAndTheSecondaryButtonAlwaysOrbits()
    {
        if (Isolated()) return;
        Tools("Pan");

        // A drag with button 1 orbits even though Pan is chosen, and the focus point stays at the
        // origin.
        Drag(background, 100f, 0f, 1);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 10f, 0f), cam.focusRotation) < 0.01f);
        Assert.Equal(Vector3.zero, cam.focusPoint);

        // A large wheel step out drives the distance to its 40 limit. The next step in, 0.5, takes
        // 0.5 × 3.9 = 1.95 off, giving 38.05.
        Wheel(background, -20f);
        Run("frames 120");
        Assert.Equal(40f, cam.distance, 3);
        Wheel(background, 0.5f);
        Run("frames 120");
        Assert.Equal(40f - 0.5f * 3.9f, cam.distance, 3);
    }
}
