using UnityEngine;
using VELLANEX.Security;
using Xunit;

// The APIServiceTest_* components force a (status, message) on an account-service action through
// APIService<T>.AttachTestScript, in the Unity editor only. The player (and the stand-in, which is not the editor)
// ignores them: the request goes to the service and its own answer counts.
public class LicenceErrorInjectionTests : WebServiceTest
{
    [Fact]
    public void OutsideTheEditorAnInjectedErrorIsIgnoredAndTheServiceAnswers()
    {
        if (Isolated()) return;
        RegisterAccount("ana@school.example", "secret123");
        Started();
        Run("add Settings VELLANEX.Security.APIServiceTest_AuthenticateUser2",
            "set Settings VELLANEX.Security.APIServiceTest_AuthenticateUser2.errorToThrow AuthFail",
            "add Settings VELLANEX.Security.APIServiceTest_InitMachine",
            "set Settings VELLANEX.Security.APIServiceTest_InitMachine.errorToThrow BlankMachineName",
            "frames 2");
        Assert.Empty(APIServiceTest.testLookup);

        SignIn("ana@school.example", "secret123");

        Assert.Matches("action=AuthenticateUser2 .*Email=ana@school.example.* -> \\{\"Status\":0", requests);
        Assert.DoesNotContain("[Testing]", log);
        Assert.True(PelteTo.User.use.userIsAuthenticated);
    }
}
