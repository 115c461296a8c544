using PelteTo;
using UnityEngine;
using Xunit;

public class StereoRigTests : StereoTest
{
    [Fact]
    public void Explore()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene();
        VREyes();
        Run("frames 2");
        VRController.use.enableStereoscopic = true;
        Run("frames 3", "tree");
        var l = Get<Camera>("FocusRoot/FocusCamera/ZSLeftCamera");
        var r = Get<Camera>("FocusRoot/FocusCamera/ZSRightCamera");
        var f = Get<Camera>("FocusRoot/FocusCamera");
        System.IO.File.WriteAllText("/tmp/i12/out.txt", log + "\nL " + l.enabled + " " + l.transform.localPosition + "\n" + l.projectionMatrix + "\nR " + r.transform.localPosition + "\n" + r.projectionMatrix + "\nF\n" + f.projectionMatrix + " fov " + f.fieldOfView + " near " + f.nearClipPlane+ " vs " + VRController.use.viewerScale + " eff " + VRController.use.stereoEffect);
    }
}
