using FocusPanelLogic;
using UnityEngine;
using Xunit;

// J179 the focus menu: fading it out and in (blur, input mask), docking its panel, panels sliding between each other.
public class FocusMenuTests : SettingsTest
{
    const string Menu = "UI Root/FocusMenu";

    [Fact]
    public void HideFadesTheMenuAndDocksItsPanelShowBringsThemBack()
    {
        if (Isolated()) return;
        StartSignedIn();
        Assert.Equal(FocusMenuManager.State.shown, FocusMenuManager.use.state);

        // the dock's back button hides the menu; the tool bar's menu button shows it again
        Press(Dock + "/Back");
        Assert.Equal(FocusMenuManager.State.fadingToHidden, FocusMenuManager.use.state);
        Run("wait 1");
        Assert.Equal(FocusMenuManager.State.hidden, FocusMenuManager.use.state);
        Assert.Equal(0f, Get<UIPanel>(Menu).alpha);
        Assert.False(Get<Camera>("UI Root/BlurCamera").enabled);
        Assert.False(Get<BoxCollider>("UI Root/InputMask").enabled);
        Assert.False(Find(Home).activeSelf);
        Assert.Equal(new Vector3(0, 400, 0), Find(Home).transform.localPosition);

        Press("UI Root/Toolbar/Menu", "wait 0.25");
        Assert.True(Get<UIPanel>(Menu).alpha > 0f && Get<UIPanel>(Menu).alpha < 1f);
        Assert.True(Get<Camera>("UI Root/BlurCamera").enabled);
        Assert.True(Get<BoxCollider>("UI Root/InputMask").enabled);
        Run("wait 1");
        Assert.Equal(1f, Get<UIPanel>(Menu).alpha);
        Assert.Equal(2, Get<BlurEffect>("UI Root/BlurCamera").iterations);
        Assert.True(Find(Home).activeSelf);
        Assert.Equal(Vector3.zero, Find(Home).transform.localPosition);

        // shown again before the docked panel is put away, the panel stays
        Press(Dock + "/Back", "wait 0.3");
        Press("UI Root/Toolbar/Menu", "wait 1.5");
        Assert.True(Find(Home).activeSelf);
    }

    [Fact]
    public void ANewPanelSlidesInTheOldOneIsDestroyedAndSignOutReturnsToTheSignInPage()
    {
        if (Isolated()) return;
        StartSignedIn();

        Press(Dock + "/Settings", "frames 2");
        Assert.Equal(Find(Panel), FocusMenuManager.use.currentPanel);
        Assert.Equal(new Vector3(400, 0, 0), Find(Panel).transform.localPosition, new Vector3Comparer());
        Run("wait 1");
        Assert.Null(GameObject.Find(Home));
        Assert.Equal(Vector3.zero, Find(Panel).transform.localPosition);
        Assert.Equal(1f, Get<UIPanel>(Panel).alpha);

        OpenUserPanel();
        Press(UserPanel + "/Logout", "wait 1");
        Assert.NotNull(Find(Menu).GetComponentInChildren<LoginUserPanel>());
        Assert.Null(GameObject.Find(Panel));

        // hiding and destroying the window leaves the menu without a panel; showing it again opens home
        NotificationCenter.DefaultCenter().PostNotification(null, "HideFocusPanelAndDestroyWindow");
        Run("wait 1");
        Assert.Null(Find(Menu).GetComponentInChildren<LoginUserPanel>(true));
        NotificationCenter.DefaultCenter().PostNotification(null, "ToggleFocusPanel");
        Run("wait 1");
        Assert.Equal(FocusMenuManager.State.shown, FocusMenuManager.use.state);
        Assert.NotNull(GameObject.Find(Home));
    }

    class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 1f; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
