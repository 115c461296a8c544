// The scene the stereo jobs run in, built as the Unity editor holds it: the focus camera under its focus point, the
// display plane, the focus menu, and the zSpace prefabs the code loads (the ZCore rig, the stylus, the 3-D mouse, zView).
using PelteTo;
using UnityEngine;

public abstract class StereoTest : PlayerTest
{
    /// <summary>The focus camera, the display plane, the focus menu and the "ZCore" prefab (display present or not).</summary>
    protected void Scene(bool displayPresent = true)
    {
        Run("new Settings",
            "add Settings ProductManager",
            "set Settings ProductManager.product ObvoRa",
            "add Settings AdditionalPlayerConfig",
            "new FocusRoot/FocusCamera",
            "add FocusRoot/FocusCamera Camera",
            "add FocusRoot/FocusCamera PelteTo.FocusCamera",
            "add FocusRoot/FocusCamera UICamera",
            "set FocusRoot/FocusCamera Transform.localPosition 0,0,-5",
            "new DisplayPlane",
            "add DisplayPlane CADisplayPlane",
            "set DisplayPlane CADisplayPlane.focus #FocusRoot",
            "new FocusMenu",
            "add FocusMenu FocusPanelLogic.FocusMenuManager",
            "new Prefabs/ZCore",
            "add Prefabs/ZCore zSpace.Core.ZCore",
            "set Prefabs/ZCore zSpace.Core.ZCore.displayHardwarePresent " + displayPresent,
            "prefab Prefabs/ZCore ZCore");
    }

    /// <summary>The eye cameras of the VR (non-zSpace) rig under the focus camera, as the scene holds them.</summary>
    protected void VREyes()
    {
        foreach (string eye in new[] { "Left", "Right" })
            Run("new FocusRoot/FocusCamera/ZS" + eye + "Camera",
                "add FocusRoot/FocusCamera/ZS" + eye + "Camera Camera",
                "add FocusRoot/FocusCamera/ZS" + eye + "Camera CAVR_Eye",
                "set FocusRoot/FocusCamera/ZS" + eye + "Camera CAVR_Eye.myEye " + eye);
    }

    /// <summary>The graphics check the code makes at start (Windows with OpenGL); the stand-in is neither, so the test gives the answer.</summary>
    protected static void GraphicsCanDoStereo() { VRController.canDoVR = true; }
}
