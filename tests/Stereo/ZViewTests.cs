/*
 * Covers the zView spectator camera with no licence. Ctrl+Z stores its preference while no
 * connection is made, and mode changes need both the zSpace platform and a connection. Results are
 * read from zViewManager's static instance, the log and PlayerPrefs.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J204: the zView spectator camera: Ctrl+Z connects or disconnects, standard and augmented modes (licence-gated).
public class ZViewTests : StereoTest
{
    /// <summary>
    /// Every test here starts from this order: stereo support, no licence, the scene, then the
    /// zView prefab, with one frame so its components start.
    /// </summary>
    void ZViewScene()
    {
        GraphicsCanDoStereo();
        NoLicence();
        Scene();
        ZViewPrefab();
        Run("frames 1");
    }

    [Fact]
    public void CtrlZAsksForAConnectionThatTheLicenceHoldsBack()
    {
        if (Isolated()) return;
        ZViewScene();
        zViewManager manager = zViewManager.use;
        // The augmented camera's clear settings are only checked after this wait of just over a
        // second.
        Run("wait 1.1");
        Camera augmented = Get<Camera>("_VRRoot/zView(Clone)/AugmentedCamera");
        Assert.Equal(CameraClearFlags.SolidColor, augmented.clearFlags);
        Assert.Equal(new Color(50 / 255f, 125 / 255f, 195 / 255f), augmented.backgroundColor);

        Run("key LeftControl+Z", "frames 2");
        // The preference is written even though the licence refuses the connection.
        Assert.Equal(1, PlayerPrefs.GetInt("CA_ZViewEnabled"));
        Assert.Contains("not authorized to run zView yet", log);
        Assert.False(manager.isConnected);
        Assert.Equal(zViewManager.AvailableGUIMode.none, manager.availableGUI);
    }

    [Fact]
    public void ModesNeedTheZSpacePlatformAndAConnection()
    {
        if (Isolated()) return;
        ZViewScene();
        zViewManager manager = zViewManager.use;
        Run("frames 1");
        Assert.False(manager.zViewIsAvailable);
        Assert.Equal(zViewManager.Mode.NA, manager.mode);

        Run("send _ControllerRoot SetPlatformToZSpace", "frames 1");
        Assert.True(manager.zViewIsAvailable);
        manager.SetZViewModeAugmented();
        Assert.Contains("Trying to set Augmented Mode, but not connection found", log);
        // Toggling without a connection leaves the mode at NA.
        manager.ToggleZViewMode();
        Assert.Equal(zViewManager.Mode.NA, manager.mode);
    }
}
