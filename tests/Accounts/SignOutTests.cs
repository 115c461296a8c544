/*
 * Signs out from the user panel and from the security panel and checks what each leaves behind:
 * the user state, the panels shown, and the kept sign-in in PlayerPrefs or in userLSD.json.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class SignOutTests : WebServiceTest
{
    [Fact]
    public void SigningOutFromTheUserPanelReturnsToTheSignInPageAndSigningInAgainReachesHome()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenUserPanel();

        Click(UserPanel + "/Logout");
        Run("wait 2");

        Assert.NotNull(Find(LoginPanel));
        Assert.Null(Find("UI Root/FocusMenu").transform.Find("UserPanel(Clone)"));
        Assert.False(User.use.userIsAuthenticated);
        Assert.Null(User.use.currentUser.Email);
        Assert.False(Find("UI Root/Dock/Dock(Clone)").activeSelf);
        // Signing out clears the Remember Me setting too.
        Assert.False(PlayerPrefs.HasKey("RememberCAUser"));

        // the user panel's key list went with it
        SignIn("ann@school.example", "secret123");
        Assert.NotNull(Find("UI Root/FocusMenu/HomePanel(Clone)"));
        Assert.True(User.use.userIsAuthenticated);
        NoExceptions();
    }

    [Fact]
    public void TheSecurityPanelsSignOutForgetsTheUserAndTheKeptSignIn()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        StartAtSecurityPanel();
        SecuritySignIn("ann@school.example", "secret123", true);
        string kept = Path.Combine(PathManager.use.userApplicationData, "userLSD.json");
        // The kept sign-in file must exist first, so its absence after Logout shows that Logout
        // removed it.
        Assert.True(File.Exists(kept));

        Press("User/Logout");
        Assert.False(UserModel.use.userIsAuthorized);
        Assert.False(File.Exists(kept));
        Assert.True(Find(Security + "/Login").activeSelf);
        Assert.False(Find(Security + "/User").activeSelf);
    }
}
