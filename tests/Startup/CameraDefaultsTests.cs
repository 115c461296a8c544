using PelteTo;
using UnityEngine;
using Xunit;

// J14 the CyberScience camera defaults: once the initial scene is loaded, CSSceneSetup sets the camera distances,
// clip planes, callout and landmark sizes and zoom speeds of the scene (not for the zSpace brain product).
public class CameraDefaultsTests : StartupScene
{
    void CameraTools()
    {
        CAScene();
        Run("add FocusRoot/FocusCamera FCam_FocusOnClick",
            "add FocusRoot/FocusCamera FCam_MouseZoom",
            "add FocusRoot/FocusCamera FCam_StylusZoom",
            "new Tools/Zoom", "add Tools/Zoom Zoom",
            "new Annotations", "add Annotations CalloutController", "add Annotations LandmarksController",
            "new CSSetup", "add CSSetup CSSceneSetup");
    }

    [Fact]
    public void TheInitialSceneGetsTheCyberScienceSettings()
    {
        if (Isolated()) return;
        StartPlayer();
        CameraTools();
        Run("wait 3");

        FocusCamera camera = Get<FocusCamera>("FocusRoot/FocusCamera");
        Assert.Equal(35f, camera.resetDistance);
        Assert.Equal(0.5f, camera.minDistance);
        Assert.Equal(80f, camera.maxDistance);
        Assert.Equal(200f, Get<Camera>("FocusRoot/FocusCamera").farClipPlane);
        Assert.Equal(0.1f, Get<Camera>("FocusRoot/FocusCamera").nearClipPlane);
        Assert.Equal(20f, Get<CalloutController>("Annotations").maxCalloutSize);
        Assert.Equal(150f, Get<LandmarksController>("Annotations").maxSize);
        Assert.Equal(20f, Get<FCam_FocusOnClick>("FocusRoot/FocusCamera").moveSpeed);
        Assert.Equal(0.1f, Get<FCam_MouseZoom>("FocusRoot/FocusCamera").sensitivity);
        Assert.Equal(0.1f, Get<Zoom>("Tools/Zoom").sensitivity);
        Assert.Equal(-100f, Get<FCam_StylusZoom>("FocusRoot/FocusCamera").zoomSensitivity);
    }

    [Fact]
    public void TheZSpaceBrainKeepsItsOwnCamera()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("set Settings ProductManager.product ZSBrain");
        CameraTools();
        Run("wait 3");

        Assert.DoesNotContain("Doing CS specific scene setup", log);
        Assert.NotEqual(80f, Get<FocusCamera>("FocusRoot/FocusCamera").maxDistance);
        Assert.NotEqual(-100f, Get<FCam_StylusZoom>("FocusRoot/FocusCamera").zoomSensitivity);
    }
}
