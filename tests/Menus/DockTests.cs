/*
 * Builds a dock prefab piece by piece: an underline, session, settings, home, user and back
 * buttons, plus a settings panel prefab marked ShowDock. It then checks the dock that is spawned
 * as a clone under UI Root/Dock. The dock appears only once a panel that shows it opens. After
 * that, its buttons switch panels and move the underline, and its back button hides the whole
 * focus menu.
 */
using FocusPanelLogic;
using UnityEngine;
using Xunit;

// J180 the dock bar: shown with panels that have ShowDock, switching panels with the underline, the back button.
public class DockTests : SettingsTest
{
    /// <summary>
    /// Path of the spawned dock instance; the prefab it comes from stays under Prefabs.
    /// </summary>
    const string Dock = "UI Root/Dock/Dock(Clone)";

    [Fact]
    public void TheDockSwitchesPanelsMovesItsUnderlineAndItsBackButtonHidesTheMenu()
    {
        if (Isolated()) return;
        Started();
        // the dock prefab's underline, session buttons and back button
        Add("Prefabs/Dock/Underline", "UISprite");
        Add("Prefabs/Dock/Underline", "TweenPosition");
        Add("Prefabs/Dock/Underline", "DockUnderline");
        // The underline starts at x -195, the home position checked again near the end.
        Run("set Prefabs/Dock/Underline Transform.localPosition -195,113,-367.1122");
        foreach (string b in new[] { "OpenSession", "NewSession", "Settings" })
            Button("Prefabs/Dock/" + b);
        Add("Prefabs/SettingsPanel", "UIPanel");
        Add("Prefabs/SettingsPanel", "FocusMenuTransition");
        Add("Prefabs/SettingsPanel", "ShowDock");
        Run("prefab Prefabs/SettingsPanel SettingsPanel");
        // The settings button carries icon number 5; opening settings later puts the underline at
        // x 114.
        Add("Prefabs/Dock/Settings", "GoToNewDockPanel", "goToPanel=#Prefabs/SettingsPanel", "dockIconNumber=5");
        Add("Prefabs/Dock/Home", "UIButton");
        Add("Prefabs/Dock/User", "UIButton");
        Add("Prefabs/Dock", "DockGUI", "HomeButton=#Prefabs/Dock/Home:UIButton", "OpenSessionButton=#Prefabs/Dock/OpenSession:UIButton",
            "NewSessionButton=#Prefabs/Dock/NewSession:UIButton", "UserProfileButton=#Prefabs/Dock/User:UIButton", "SettingsButton=#Prefabs/Dock/Settings:UIButton");
        Add("Prefabs/Dock/Back", "BoxCollider");
        Add("Prefabs/Dock/Back", "PostInputNotification", "appendMessageWith=DockBackButton");
        Add("UI Root/Buttons/Home", "BoxCollider");
        Add("UI Root/Buttons/Home", "GoToNewPanel", "goToPanel=#Prefabs/HomePanel");
        Run("frames 1");
        // No panel with ShowDock is open yet, so no dock instance exists.
        Assert.Null(GameObject.Find(Dock));

        // the home panel has ShowDock: the dock appears; nobody signed in, so the session buttons are off
        Run("send \"UI Root/Buttons/Home\" OnClick", "wait 1");
        Assert.True(Find(Dock).activeInHierarchy);
        Assert.False(Get<BoxCollider>(Dock + "/OpenSession").enabled);
        Assert.False(Get<BoxCollider>(Dock + "/NewSession").enabled);
        Assert.False(Get<UIButton>(Dock + "/NewSession").enabled);

        Run("send \"" + Dock + "/Settings\" OnClick", "wait 1");
        Assert.NotNull(GameObject.Find("UI Root/FocusMenu/SettingsPanel(Clone)"));
        Assert.Null(GameObject.Find("UI Root/FocusMenu/HomePanel(Clone)"));
        // Precision 2 compares to two decimal places.
        Assert.Equal(114, Find(Dock + "/Underline").transform.localPosition.x, 2);
        // the panel already shown: nothing changes
        Run("send \"" + Dock + "/Settings\" OnClick", "wait 1");
        // A single FocusMenuTransition means no second settings panel was spawned.
        Assert.Single(Find("UI Root/FocusMenu").GetComponentsInChildren<FocusMenuTransition>());
        Run("send \"" + Dock + "/Home\" OnClick", "wait 1");
        Assert.Equal(-195, Find(Dock + "/Underline").transform.localPosition.x, 2);
        Assert.NotNull(GameObject.Find("UI Root/FocusMenu/HomePanel(Clone)"));

        Run("send \"" + Dock + "/Back\" OnClick", "wait 1");
        // Back both hides the focus menu and deactivates the dock object itself.
        Assert.Equal(FocusMenuManager.State.hidden, FocusMenuManager.use.state);
        Assert.False(Find(Dock).activeSelf);
    }
}
