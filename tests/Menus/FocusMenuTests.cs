/*
 * Checks the focus menu's transitions. Hiding fades the menu out, turns off the blur camera and
 * the input mask, and parks the login panel; showing reverses each step. The second test follows
 * panel navigation: a new panel slides in while the old one is destroyed, logout brings back the
 * sign-in panel, and destroying the window and then toggling the menu reopens home.
 */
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
        Started();
        Add("UI Root/Buttons/Hide", "BoxCollider");
        Add("UI Root/Buttons/Hide", "HideFocusMenuOnClick");
        Add("UI Root/Buttons/Show", "BoxCollider");
        Add("UI Root/Buttons/Show", "ShowFocusMenuOnClick");
        Add("UI Root/BlurCamera", "Camera");
        Add("UI Root/BlurCamera", "BlurEffect");
        Add("UI Root/BlurCamera", "FocusMenuBlur");
        Add("UI Root/InputMask", "BoxCollider");
        Add("UI Root/InputMask", "FocusMenuMask");
        Run("frames 1");
        string login = Menu + "/LoginPanel(Clone)";
        Assert.Equal(FocusMenuManager.State.shown, FocusMenuManager.use.state);

        Run("send \"UI Root/Buttons/Hide\" OnClick", "frames 1");
        // One frame in, the menu is already fading but not yet hidden.
        Assert.Equal(FocusMenuManager.State.fadingToHidden, FocusMenuManager.use.state);
        Run("wait 1");
        Assert.Equal(FocusMenuManager.State.hidden, FocusMenuManager.use.state);
        Assert.Equal(0f, Get<UIPanel>(Menu).alpha);
        Assert.False(Get<Camera>("UI Root/BlurCamera").enabled);
        Assert.False(Get<BoxCollider>("UI Root/InputMask").enabled);
        Assert.False(Find(login).activeSelf);
        // The hidden login panel is parked 400 units above the center.
        Assert.Equal(new Vector3(0, 400, 0), Find(login).transform.localPosition);

        Run("send \"UI Root/Buttons/Show\" OnClick", "wait 0.25");
        // A quarter second into showing, the alpha is partway, yet the blur and mask are already
        // on, so they switch on at the start of the fade rather than its end.
        Assert.True(Get<UIPanel>(Menu).alpha > 0f && Get<UIPanel>(Menu).alpha < 1f);
        Assert.True(Get<Camera>("UI Root/BlurCamera").enabled);
        Assert.True(Get<BoxCollider>("UI Root/InputMask").enabled);
        Run("wait 1");
        Assert.Equal(1f, Get<UIPanel>(Menu).alpha);
        Assert.Equal(2, Get<BlurEffect>("UI Root/BlurCamera").iterations);
        Assert.True(Find(login).activeSelf);
        Assert.Equal(Vector3.zero, Find(login).transform.localPosition);
    }

    [Fact]
    public void ANewPanelSlidesInTheOldOneIsDestroyedAndSignOutReturnsToTheSignInPage()
    {
        if (Isolated()) return;
        Started();
        Add("UI Root/Buttons/Home", "BoxCollider");
        // With fadeDirection right, the new panel starts 400 units to the left and slides into
        // place.
        Add("UI Root/Buttons/Home", "GoToNewPanel", "goToPanel=#Prefabs/HomePanel", "fadeDirection=right");
        Run("frames 1");

        Run("send \"UI Root/Buttons/Home\" OnClick", "frames 2");
        Assert.Equal(Find(Menu + "/HomePanel(Clone)"), FocusMenuManager.use.currentPanel);
        // The tolerant comparer accepts any position within 1 unit of -400.
        Assert.Equal(new Vector3(-400, 0, 0), Find(Menu + "/HomePanel(Clone)").transform.localPosition, new Vector3Comparer());
        Run("wait 1");
        Assert.Null(GameObject.Find(Menu + "/LoginPanel(Clone)"));
        Assert.Equal(Vector3.zero, Find(Menu + "/HomePanel(Clone)").transform.localPosition);
        Assert.Equal(1f, Get<UIPanel>(Menu + "/HomePanel(Clone)").alpha);

        NotificationCenter.DefaultCenter().PostNotification(null, "ClickLogout");
        Run("wait 1");
        // Logout replaces home with the sign-in panel.
        Assert.NotNull(Find(Menu).GetComponentInChildren<LoginUserPanel>());
        Assert.Null(GameObject.Find(Menu + "/HomePanel(Clone)"));

        // hiding and destroying the window leaves the menu without a panel; showing it again opens home
        NotificationCenter.DefaultCenter().PostNotification(null, "HideFocusPanelAndDestroyWindow");
        Run("wait 1");
        // Passing true also searches inactive children, so the sign-in panel is truly gone, not
        // just hidden.
        Assert.Null(Find(Menu).GetComponentInChildren<LoginUserPanel>(true));
        NotificationCenter.DefaultCenter().PostNotification(null, "ToggleFocusPanel");
        Run("wait 1");
        Assert.Equal(FocusMenuManager.State.shown, FocusMenuManager.use.state);
        Assert.NotNull(GameObject.Find(Menu + "/HomePanel(Clone)"));
    }

    class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        /// <summary>
        /// Vectors within 1 unit of each other count as equal.
        /// </summary>
        public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 1f; }
        /// <summary>
        /// A constant hash keeps hashing consistent with the tolerant Equals, since vectors close
        /// enough to be equal could otherwise hash differently.
        /// </summary>
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
