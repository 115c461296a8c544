/*
 * Checks that the start-up gate keeps the application locked while no valid key exists. The lock
 * screen's CanvasGroup stays fully opaque and blocks raycasts. After a sign-in without a key, the
 * user view's close and the login form's cancel buttons are not interactable. An expired key of a
 * required type leaves it locked even with the in-editor skip switch on.
 */
using System.Collections.Generic;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class UnlockGateTests : WebServiceTest
{
    void BuildGate(bool skipInEditor = false)
    {
        BuildSecurityPanel();
        // requiredKeyTypeID takes two IDs separated by ';'. The second test seeds an expired key
        // of type 8, the first of them.
        Run("new Gate", "add Gate SecurityController_AppStartup", "set Gate SecurityController_AppStartup.requiredKeyTypeID 8;11",
            "set Gate SecurityController_AppStartup.skipSecurityInEditor " + skipInEditor,
            "new Lock", "add Lock CanvasGroup", "add Lock SecurityView_LockScreen", "frames 2");
    }

    void AssertLocked()
    {
        Assert.False(SecurityModel.use.applicationIsUnlocked);
        Assert.Equal(1f, Get<CanvasGroup>("Lock").alpha);
        Assert.True(Get<CanvasGroup>("Lock").blocksRaycasts);
    }

    [Fact]
    public void WithNoKeyTheGateShowsTheUserPanelAndASignInKeepsItLocked()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        WriteDeviceID();
        StartPlayer();
        BuildGate();

        Assert.True(SecurityModel.use.securityIsReady);
        Assert.True(Find("Security").activeSelf);
        AssertLocked();

        SecuritySignIn("ann@school.example", "secret123");
        Assert.True(Find(Security + "/User").activeSelf);
        // With no key, the user view is shown and its close button is disabled.
        Assert.False(Get<MaterialUI.MaterialButton>(Security + "/User/Close").interactable);
        Assert.False(Get<MaterialUI.MaterialButton>(Security + "/Login/Form/Cancel").interactable);
        AssertLocked();
    }

    [Fact]
    public void AnExpiredKeyOfTheRequiredTypeAndTheEditorSwitchDoNotUnlock()
    {
        if (Isolated()) return;
        WriteDeviceID();
        StartPlayer();
        BuildGate(true);

        KeyModel.use.SetHardwareKeychain(new List<KeyData> { new KeyData(ExpiredKey("K-0001", 8)) });
        AssertLocked();
        Assert.True(Find("Security").activeSelf);
    }
}
