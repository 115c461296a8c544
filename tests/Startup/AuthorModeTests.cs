using ObvoRa;
using UnityEngine;
using Xunit;

// J19 author mode and big UI: ObvoRaSimState keeps both in PlayerPrefs, restores them when someone signs in (local
// keys restore them only with a valid hardware key), and leaves author mode on sign-out.
public class AuthorModeTests : StartupScene
{
    [Fact]
    public void SigningInRestoresTheStoredStateAndSigningOutLeavesAuthorMode()
    {
        if (Isolated()) return;
        PlayerPrefs.SetInt("CA_EditorMode", 1);
        PlayerPrefs.SetInt("CA_BigUI", 1);
        Started();
        Assert.False(ObvoRaSimState.use.isAuthoring);

        // User's answer to a sign-in
        Post("LoginIsSeccessful");
        Run("wait 1");
        Assert.True(ObvoRaSimState.use.isAuthoring);
        Assert.True(ObvoRaSimState.use.useBigUI);
        Assert.Equal("Icon_Editor", ModeIcon);

        // the user panel's sign-out button
        Post("ClickLogout");
        Run("wait 1");
        Assert.False(ObvoRaSimState.use.isAuthoring);
        Assert.Equal("Icon_Viewer", ModeIcon);
        Assert.Equal(0, PlayerPrefs.GetInt("CA_EditorMode"));
        Assert.Equal(1, PlayerPrefs.GetInt("CA_BigUI"));
    }

    [Fact]
    public void LocalKeysWithoutAHardwareKeyChangeNothingAndASignInDefaultsToAuthorMode()
    {
        if (Isolated()) return;
        Started();

        Post("LocalKeysReadIn");
        Assert.False(ObvoRaSimState.use.isAuthoring);

        Post("LoginIsSeccessful");
        Assert.True(ObvoRaSimState.use.isAuthoring);
        Assert.False(ObvoRaSimState.use.useBigUI);
        Assert.Equal(1, PlayerPrefs.GetInt("CA_EditorMode"));
    }
}
