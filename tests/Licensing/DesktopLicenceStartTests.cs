/*
 * Checks the desktop start-up security flow. Without a device ID, the start asks the service to
 * register the device and shows its refusal with a retry. With a device ID on file, a kept sign-in
 * is used only when the config's keepMeSignedIn is on. Each test writes its config and kept
 * sign-in before StartPlayer, because the start reads them.
 */
using System.IO;
using ObvoRa;
using UnityEngine;
using UnityEngine.UI;
using VELLANEX.Security;
using Xunit;

public class DesktopLicenceStartTests : WebServiceTest
{
    void WriteConfig(bool keepMeSignedIn)
    {
        string config = Path.Combine(Application.streamingAssetsPath, "Config");
        Directory.CreateDirectory(config);
        // bool.ToString gives "True" or "False", so the value is lower-cased to make valid JSON.
        File.WriteAllText(Path.Combine(config, "DesktopSecurityConfig.txt"), "{\"verbose\":true,\"rememberMe\":true,\"keepMeSignedIn\":" + keepMeSignedIn.ToString().ToLower() + "}");
    }

    /// <summary>The kept sign-in an earlier run wrote ("Keep Me Signed In").</summary>
    void WriteKeptSignIn(string email, string password)
    {
        Directory.CreateDirectory(deviceFolder);
        // A temporary LSDModel pointed at the device folder writes the kept sign-in file; it is
        // then destroyed, so only the file is left for the start to read.
        LSDModel earlier = new GameObject("Earlier run").AddComponent<LSDModel>();
        earlier.pathToUserDataFiles = deviceFolder;
        earlier.WriteUserDataFile(email, password);
        Object.Destroy(earlier.gameObject);
    }

    [Fact]
    public void WithoutADeviceIdTheStartAsksTheServiceAndShowsItsRefusal()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("frames 2");

        Assert.Contains("action=InitMachine DeviceName=", requests);
        Assert.Equal("InitMachine refused: this service registers no devices.", Get<Text>(Dialog + "/Fail/Label").text);
        Assert.Equal("Try Again", Get<Text>(Dialog + "/Button1/Label").text);
        Assert.False(SecurityModel.use.securityIsReady);
        // After the refusal, no device ID file is written.
        Assert.False(File.Exists(deviceIDFile));

        Run("send " + Dialog + "/Button1 OnPointerClick", "frames 2");
        // Try Again sends InitMachine a second time: two occurrences split the request log into
        // three parts.
        Assert.Equal(3, requests.Split("action=InitMachine").Length);
        Assert.False(SecurityModel.use.securityIsReady);
    }

    [Fact]
    public void AKnownDeviceSignsTheKeptUserInAndIsReadyButStaysLocked()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        WriteDeviceID();
        WriteConfig(true);
        WriteKeptSignIn("ann@school.example", "secret123");
        StartPlayer();
        Run("frames 3");

        Assert.DoesNotContain("InitMachine", requests);
        Assert.Contains("[LSDController] Auto login triggered for ann@school.example", log);
        Assert.Contains("[SecurityController_Desktop] Security is ready!", log);
        Assert.True(SecurityModel.use.securityIsReady);
        Assert.True(UserModel.use.userIsAuthorized);
        Assert.Equal("ann@school.example", UserModel.use.email);
        Assert.Empty(KeyModel.use.hardwareKeychain);
        // The user is signed in and security is ready, yet with no hardware key the application
        // stays locked.
        Assert.False(SecurityModel.use.applicationIsUnlocked);
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
    }

    [Fact]
    public void WithKeepMeSignedInOffTheKeptUserIsNotSignedIn()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        WriteDeviceID();
        WriteConfig(false);
        WriteKeptSignIn("ann@school.example", "secret123");
        StartPlayer();
        Run("frames 3");

        Assert.True(SecurityModel.use.securityIsReady);
        // With keepMeSignedIn false, the kept file goes unused: no authentication request is sent,
        // though security still becomes ready.
        Assert.DoesNotContain("AuthenticateUser2", requests);
        Assert.False(UserModel.use.userIsAuthorized);
    }
}
