using FocusPanelLogic;
using UnityEngine;
using Xunit;

// J180 the dock bar: shown with panels that have ShowDock, switching panels with the underline, the back button.
public class DockTests : SettingsTest
{
    [Fact]
    public void TheDockSwitchesPanelsMovesItsUnderlineAndItsBackButtonHidesTheMenu()
    {
        if (Isolated()) return;
        StartSignedIn();

        // the home panel has ShowDock: the dock is shown; without session access its session icons are off
        Assert.True(Find(Dock).activeInHierarchy);
        Assert.False(Get<BoxCollider>(Dock + "/OpenSession").enabled);
        Assert.False(Get<BoxCollider>(Dock + "/NewSession").enabled);
        Assert.False(Get<UIButton>(Dock + "/NewSession").enabled);

        OpenSettings();
        Assert.NotNull(GameObject.Find(Panel));
        Assert.Null(GameObject.Find(Home));
        Assert.Equal(114, Find(Dock + "/Underline").transform.localPosition.x, 2);
        // the panel already shown: nothing changes
        OpenSettings();
        Assert.Single(Find("UI Root/FocusMenu").GetComponentsInChildren<FocusMenuTransition>());
        Press(Dock + "/Home", "wait 1");
        Assert.Equal(-195, Find(Dock + "/Underline").transform.localPosition.x, 2);
        Assert.NotNull(GameObject.Find(Home));

        Press(Dock + "/Back", "wait 1");
        Assert.Equal(FocusMenuManager.State.hidden, FocusMenuManager.use.state);
        Assert.False(Find(Dock).activeSelf);
    }
}
