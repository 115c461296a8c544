/*
 * Checks the bulk authorisation file. WriteBulkFile puts BulkAuthorize_on.xml, holding an account,
 * password and key, in the device folder before the start. The player signs in with it, submits
 * the key to AssignUserKey and stops at the refusal. The file stays in place and no done file is
 * written. A wrong password stops the flow at the sign-in.
 */
using System.IO;
using ObvoRa;
using Xunit;

public class BulkAuthorisationTests : WebServiceTest
{
    string WriteBulkFile(string password)
    {
        // The device folder is created here because the file is written before the player starts.
        Directory.CreateDirectory(deviceFolder);
        string file = Path.Combine(deviceFolder, "BulkAuthorize_on.xml");
        File.WriteAllText(file, "<?xml version=\"1.0\"?><BulkAuthorizationInfo><username>lab@school.example</username>" +
            "<password>" + password + "</password><key>LAB-KEY-0001</key></BulkAuthorizationInfo>");
        return file;
    }

    [Fact]
    public void TheBulkFileSignsInSubmitsItsKeyAndStopsAtTheRefusal()
    {
        if (Isolated()) return;
        RegisterAccount("lab@school.example", "secret123");
        string file = WriteBulkFile("secret123");
        StartPlayer();
        // Fifteen seconds give the sign-in and key submission time to finish before the checks.
        Run("wait 15");

        Assert.Contains("BulkAuthorization: Starting", log);
        Assert.Matches("action=AuthenticateUser2 .*Email=lab@school.example", requests);
        Assert.Matches("action=AssignUserKey .*UserKeyId=LAB-KEY-0001", requests);
        Assert.Contains("BulkAuthorization: Preset keycode failed to submit", log);
        Assert.DoesNotContain("ActivateSeat", requests);
        // After the refusal, the _on file is kept and no _done file appears.
        Assert.True(File.Exists(file));
        Assert.False(File.Exists(Path.Combine(deviceFolder, "BulkAuthorize_done.xml")));
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
        Assert.Contains("SplashController - BulkAuthorizationComplete", log);
    }

    [Fact]
    public void AWrongPasswordInTheFileStopsAtTheSignIn()
    {
        if (Isolated()) return;
        RegisterAccount("lab@school.example", "secret123");
        WriteBulkFile("wrong1234");
        StartPlayer();
        Run("wait 15");

        Assert.Contains("BulkAuthorization: Failed to login with preset credentials", log);
        Assert.DoesNotContain("AssignUserKey", requests);
    }
}
