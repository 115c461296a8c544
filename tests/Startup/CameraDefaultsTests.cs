using PelteTo;
using UnityEngine;
using Xunit;

// J14 the CyberScience camera defaults: once the initial scene is loaded, CSSceneSetup sets the camera distances,
// clip planes, callout and landmark sizes and zoom speeds of the scene (not for the zSpace brain product).
public class CameraDefaultsTests : StartupScene
{
    /// <summary>The start with the CyberScience setup placed beside the CA scene.</summary>
    void StartWithSetup()
    {
        StartPlayer();
        Run("new CSSetup", "add CSSetup CSSceneSetup");
    }

    [Fact]
    public void TheInitialSceneGetsTheCyberScienceSettings()
    {
        if (Isolated()) return;
        StartWithSetup();
        Run("wait 3");

        FocusCamera camera = Get<FocusCamera>("FocusRoot/FocusCamera");
        Assert.Equal(35f, camera.resetDistance);
        Assert.Equal(0.5f, camera.minDistance);
        Assert.Equal(80f, camera.maxDistance);
        Assert.Equal(200f, Get<Camera>("FocusRoot/FocusCamera").farClipPlane);
        Assert.Equal(0.1f, Get<Camera>("FocusRoot/FocusCamera").nearClipPlane);
        Assert.Equal(20f, Get<CalloutController>("Callouts").maxCalloutSize);
        Assert.Equal(150f, Get<LandmarksController>("Landmarks").maxSize);
        Assert.Equal(20f, Get<FCam_FocusOnClick>("CameraTools/FocusOnClick").moveSpeed);
        Assert.Equal(0.1f, Get<FCam_MouseZoom>("CameraTools/Zoom").sensitivity);
        Assert.Equal(0.1f, Get<Zoom>("CameraTools/Peel").sensitivity);
        Assert.Equal(-100f, Get<FCam_StylusZoom>("CameraTools/StylusZoom").zoomSensitivity);
    }

    [Fact]
    public void TheZSpaceBrainKeepsItsOwnCamera()
    {
        if (Isolated()) return;
        StartWithSetup();
        Run("set Settings ProductManager.product ZSBrain");
        Run("wait 3");

        Assert.DoesNotContain("Doing CS specific scene setup", log);
        Assert.NotEqual(80f, Get<FocusCamera>("FocusRoot/FocusCamera").maxDistance);
        Assert.NotEqual(-100f, Get<FCam_StylusZoom>("CameraTools/StylusZoom").zoomSensitivity);
    }
}
