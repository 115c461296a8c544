using System.Collections.Generic;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

// J23 the unlock gate of the start scene: it filters keys to the CA product's standalone types; with none held, the
// security panel shows and the lock screen stays over the program.
public class UnlockGateTests : WebServiceTest
{
    void AssertLocked()
    {
        Assert.False(SecurityModel.use.applicationIsUnlocked);
        Assert.Equal(1f, Get<CanvasGroup>("LockScreen").alpha);
        Assert.True(Get<CanvasGroup>("LockScreen").blocksRaycasts);
    }

    [Fact]
    public void WithNoKeyTheGateShowsTheUserPanelAndASignInKeepsItLocked()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        StartAtSecurityPanel();

        Assert.Equal(new List<int> { 8, 11 }, KeyModel.use.filterKeyID);
        Assert.True(SecurityModel.use.securityIsReady);
        Assert.True(Find("Security").activeSelf);
        AssertLocked();

        SecuritySignIn("ann@school.example", "secret123");
        Assert.True(Find(Security + "/User").activeSelf);
        Assert.False(Get<MaterialUI.MaterialButton>(Security + "/User/Close").interactable);
        Assert.False(Get<MaterialUI.MaterialButton>(Security + "/Login/Form/Cancel").interactable);
        AssertLocked();
    }

    [Fact]
    public void AnExpiredKeyOfTheRequiredTypeDoesNotUnlock()
    {
        if (Isolated()) return;
        StartAtSecurityPanel();

        KeyModel.use.SetHardwareKeychain(new List<KeyData> { new KeyData(ExpiredKey("K-0001", 8)) });
        AssertLocked();
        Assert.True(Find("Security").activeSelf);
    }
}
