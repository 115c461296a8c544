// The scenes the stereo jobs run in, built as the Unity editor holds them: the settings, the focus camera under its focus
// point with the VR eye cameras, the display plane, the focus menu, and the prefabs the code loads (the ZCore rig, the
// stylus, the 3-D mouse, zView). The devices' part (graphics able to do stereo, Windows) is named by the test.
using System.IO;
using PelteTo;
using UnityEngine;

public abstract class StereoTest : PlayerTest
{
    /// <summary>The product and player settings, and the collection manifest the start-up reads (content: an empty one).</summary>
    protected void Settings()
    {
        string resources = Path.Combine(Application.dataPath, "Resources");
        Directory.CreateDirectory(resources);
        File.WriteAllText(Path.Combine(resources, "DefaultCollectionManifest_CA.xml"), "<ArrayOfCollectionMeta />");
        Run("new Settings",
            "add Settings ProductManager",
            "set Settings ProductManager.product ObvoRa",
            "add Settings AdditionalPlayerConfig");
    }

    /// <summary>The settings, the focus camera with the VR eye cameras, the display plane, the focus menu and the "ZCore"
    /// prefab (its display present or not).</summary>
    protected void Scene(bool displayPresent = true)
    {
        Settings();
        Run("new FocusRoot/FocusCamera",
            "add FocusRoot/FocusCamera Camera",
            "add FocusRoot/FocusCamera PelteTo.FocusCamera",
            "add FocusRoot/FocusCamera UICamera",
            "set FocusRoot/FocusCamera Transform.localPosition 0,0,-5");
        foreach (string eye in new[] { "Left", "Right" })
            Run("new FocusRoot/FocusCamera/ZS" + eye + "Camera",
                "add FocusRoot/FocusCamera/ZS" + eye + "Camera Camera",
                "add FocusRoot/FocusCamera/ZS" + eye + "Camera CAVR_Eye",
                "set FocusRoot/FocusCamera/ZS" + eye + "Camera CAVR_Eye.myEye " + eye);
        Run("new DisplayPlane",
            "add DisplayPlane CADisplayPlane",
            "set DisplayPlane CADisplayPlane.focus #FocusRoot",
            "new FocusMenu",
            "add FocusMenu FocusPanelLogic.FocusMenuManager",
            "new Prefabs/ZCore",
            "add Prefabs/ZCore zSpace.Core.ZCore",
            "set Prefabs/ZCore zSpace.Core.ZCore.displayHardwarePresent " + displayPresent,
            "prefab Prefabs/ZCore ZCore");
    }

    /// <summary>The licence model with no keys, as the security start-up leaves it, and the authorisation flags read from it.</summary>
    protected void NoLicence()
    {
        Run("new Licence", "add Licence VELLANEX.Security.KeyModel",
            "set Licence VELLANEX.Security.KeyModel.use #Licence:KeyModel",
            "add Licence ObvoRa.AuthorizeApplication");
    }

    /// <summary>The "zSpaceStylus" prefab: the NGUI stylus input with the tracked stylus under it.</summary>
    protected void StylusPrefab()
    {
        Run("new Prefabs/zSpaceStylus/Stylus",
            "add Prefabs/zSpaceStylus StylusCustomInput",
            "add Prefabs/zSpaceStylus/Stylus zSpaceStylus",
            "prefab Prefabs/zSpaceStylus zSpaceStylus");
    }

    /// <summary>The "Mouse3D" prefab: the 3-D cursor with its NGUI input and its constant-size pointer.</summary>
    protected void Mouse3DPrefab()
    {
        Run("new Prefabs/Mouse3D/Pointer",
            "add Prefabs/Mouse3D Mouse3D",
            "add Prefabs/Mouse3D Mouse3D_CustomInput",
            "add Prefabs/Mouse3D/Pointer ConstantSize",
            "set Prefabs/Mouse3D/Pointer ConstantSize.size 20",
            "prefab Prefabs/Mouse3D Mouse3D");
    }

    /// <summary>The "zView" prefab: the zView plugin with its augmented-reality camera.</summary>
    protected void ZViewPrefab()
    {
        Run("new Prefabs/zView/AugmentedCamera",
            "add Prefabs/zView zSpace.zView.ZView",
            "add Prefabs/zView/AugmentedCamera Camera",
            "add Prefabs/zView/AugmentedCamera zSpace.zView.VirtualCameraAR",
            "prefab Prefabs/zView zView");
    }

    /// <summary>Stereo on in VR: the platform the start-up takes where the graphics can do stereo, the rig enabled for it.</summary>
    protected void VROn()
    {
        GraphicsCanDoStereo();
        Scene();
        Run("frames 2");
        VRController.use.enableStereoscopic = true;
        Run("frames 2");
    }

    /// <summary>Stereo on the zSpace display: the rig, tracking and the stylus, as ApplyPlatformHardwareSettings does for zSpace.</summary>
    protected void ZSpaceOn()
    {
        GraphicsCanDoStereo();
        Scene();
        StylusPrefab();
        Run("frames 2");
        VRController.use.enableStereoscopic = true;
        zSpaceController.isUsingZSpace = true;
        Run("frames 1");
    }

    /// <summary>The zSpace platform chosen (as the platform setting's own notification does) and the focus menu hidden.</summary>
    protected void ZSpacePlatformMenuHidden()
    {
        Run("send _ControllerRoot SetPlatformToZSpace",
            "set FocusMenu FocusPanelLogic.FocusMenuManager.state hidden",
            "frames 10");
    }

    /// <summary>An NGUI button (sprite, hover and pressed sprites, a toggle that a click flips) at a world position.</summary>
    protected void NGUIButton(string path, Vector3 p)
    {
        Run("new " + path,
            "add " + path + " BoxCollider",
            "add " + path + " UISprite",
            "set " + path + " UISprite.spriteName btn",
            "add " + path + " UIButton",
            "set " + path + " UIButton.hoverSprite btn_hover",
            "set " + path + " UIButton.pressedSprite btn_down",
            "add " + path + " UIToggle",
            "set " + path + " Transform.position " + p.x + "," + p.y + "," + p.z);
    }

    protected static zSpace.Core.ZCore Core { get { return VRController.use.zCore; } }

    /// <summary>The graphics check the code makes at start (Windows with OpenGL); the stand-in is neither, so the test gives the answer.</summary>
    protected static void GraphicsCanDoStereo() { VRController.canDoVR = true; }

    /// <summary>The zSpace runs on Windows; the stand-in player is Linux, so the test names the platform the code checks.</summary>
    protected static void OnWindows() { ApplicationVariables.use.osPlatform = ApplicationVariables.OSPlatform.PC; }
}
