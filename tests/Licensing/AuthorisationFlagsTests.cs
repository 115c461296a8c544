/*
 * Checks AuthorizeApplication's flags. A sign-in must log a fresh "Updating AuthorizeApplication
 * Flags" pass yet leave every checked flag false. Keys set straight into the hardware and user
 * keychains must stay unauthorising once their days or date have run out.
 */
using System;
using System.Collections.Generic;
using ObvoRa;
using VELLANEX.Security;
using Xunit;

public class AuthorisationFlagsTests : WebServiceTest
{
    [Fact]
    public void ASignInRecomputesTheFlagsAndGrantsNothing()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        // Split yields one more piece than there are occurrences, so a larger count afterwards
        // means another update line was logged.
        int updates = log.Split("Updating AuthorizeApplication Flags").Length;
        SignIn("ann@school.example", "secret123");

        Assert.True(log.Split("Updating AuthorizeApplication Flags").Length > updates);
        AuthorizeApplication flags = AuthorizeApplication.use;
        Assert.False(flags.isAuthorizedForStandalone || flags.isAuthorizedForVR || flags.isAuthorizedForZSpace || flags.canAccessSim);
    }

    [Fact]
    public void KeysPastTheirDaysOrDateAuthoriseNothing()
    {
        if (Isolated()) return;
        StartSignedIn();

        // a limited-days standalone key registered 20 days ago is past the 14 days the code gives it
        var limited = new KeyData { uniqueId = "K-0001", keyTypeId = 8, hasLimitedNumberOfDays = true, registerDateTime = DateTime.Now.AddDays(-20) };
        KeyModel.use.SetHardwareKeychain(new List<KeyData> { limited, new KeyData(ExpiredKey("K-0002", 14)) });
        // This is a limited-days user key registered 15 days ago, and the assertions below expect
        // it to grant nothing as well.
        KeyModel.use.SetUserKeychain(new List<KeyData>
        {
            new KeyData { uniqueId = "K-0003", keyTypeId = 13, hasLimitedNumberOfDays = true, registerDateTime = DateTime.Now.AddDays(-15) },
        });

        AuthorizeApplication flags = AuthorizeApplication.use;
        Assert.False(flags.isAuthorizedForStandalone);
        Assert.False(flags.isAuthorizedForVR);
        Assert.False(flags.canAccessSim);
    }
}
