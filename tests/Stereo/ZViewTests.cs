/*
 * Checks the zView hotkey with no zView licence: Ctrl+Z still stores the enabled preference as 1,
 * but the log reports no authorisation and the manager stays disconnected, with no GUI mode and
 * mode NA.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J204: the zView spectator camera: Ctrl+Z connects or disconnects (licence-gated).
public class ZViewTests : SceneTest
{
    [Fact]
    public void CtrlZAsksForAConnectionThatTheLicenceHoldsBack()
    {
        if (Isolated()) return;
        Started();
        Run("wait 7");
        zViewManager manager = zViewManager.use;

        Run("key LeftControl+Z", "frames 2");
        Assert.Equal(1, PlayerPrefs.GetInt("CA_ZViewEnabled"));
        Assert.Contains("not authorized to run zView yet", log);
        Assert.False(manager.isConnected);
        Assert.Equal(zViewManager.AvailableGUIMode.none, manager.availableGUI);
        Assert.Equal(zViewManager.Mode.NA, manager.mode);
    }
}
