using System.Collections;
using PelteTo;
using UnityEngine;
using Xunit;

public class DrariVoClientTests : WebServiceTest
{
    /// <summary>
    /// Every request's checks read its response right after this, so a request that needs more than
    /// three frames would be checked before its answer arrives.
    /// </summary>
    void Post(IEnumerator request)
    {
        User.use.StartCoroutine(request);
        Run("frames 3");
    }

    /// <summary>
    /// Each call makes a new sign-in for the account registered at the start, and so returns the
    /// account's current folders.
    /// </summary>
    AWSSession SignIn()
    {
        var auth = new DrariVo.AuthenticateUser("ann@school.example", "secret123");
        Post(auth.Post());
        return auth.GetResponse();
    }

    [Fact]
    public void TheAccountRequestsGetTheServicesAnswers()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        StartPlayer();
        Run("frames 2");

        AWSSession session = SignIn();
        Assert.Equal(0, session.Status);
        Assert.Empty(session.UserKeys);
        Assert.False(string.IsNullOrEmpty(session.SessionId));
        Assert.Equal(".caSession", session.S3Extension);

        var wrong = new DrariVo.AuthenticateUser("ann@school.example", "wrong1234");
        Post(wrong.Post());
        // The statuses seen in these tests are 0 on success, 2 for a wrong password, 30 for
        // resending to an address never registered, and 10 for a delete with a session that is not
        // live.
        Assert.Equal(2, wrong.GetResponse().Status);
        Assert.Equal("Authentication Failed", wrong.ErrorMessage);

        string refused = null;
        var register = new DrariVo.RegisterKey(PathManager.use.awsServiceURL, "KEY-1", "ann@school.example", "secret123", "ann@school.example", 1);
        register.OnFail += m => refused = m;
        Post(register.Post());
        // Both key requests report refusal through OnFail, not through a status. Because refused
        // is reused, the second assert passes only if the UnregisterKey failure overwrote it.
        Assert.StartsWith("RegisterKey refused", refused);
        var unregister = new DrariVo.UnregisterKey(PathManager.use.awsServiceURL, session.SessionId, session.SessionToken, "KEY-1");
        unregister.OnFail += m => refused = m;
        Post(unregister.Post());
        Assert.StartsWith("UnregisterKey refused", refused);

        var resend = new DrariVo.ResendEmailVerification("nobody@school.example");
        Post(resend.Post());
        Assert.Equal(30, resend.GetResponse().Status);
        var reset = new DrariVo.ResetPassword("ann@school.example");
        Post(reset.Post());
        // Reset succeeds because this address was registered, while the resend above failed for
        // one that was not.
        Assert.Equal(0, reset.GetResponse().Status);

        // Once the service is stopped the request has nothing to connect to. This shows up as
        // ErrorWasThrown rather than as a status.
        service.Stop();
        var down = new DrariVo.AuthenticateUser("ann@school.example", "secret123");
        Post(down.Post());
        Assert.True(down.ErrorWasThrown);
    }

    [Fact]
    public void CloudFilesAreKeptWithTheAccountForALiveSession()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        StartPlayer();
        Run("frames 2");
        AWSSession session = SignIn();

        var folder = new CAFolder { Name = "Lessons", UserId = session.UserId };
        var file = new CAFile { Title = "Heart", S3Name = "user-1/private/Lessons/Heart" };
        var create = new DrariVo.CreateFileAndFolder(PathManager.use.awsServiceURL, session.SessionId, session.SessionToken, folder, file);
        Post(create.Post());
        CAFileAndFolder made = create.GetResponse();
        Assert.Equal(0, made.Status);
        Assert.True(made.FileId > 0 && made.FolderId > 0);

        // Signing in again returns the account's content, so the folder and file made above show
        // there, kept with the account.
        CAFolder listed = SignIn().Content.Folders[0];
        Assert.Equal("Lessons", listed.Name);
        Assert.Equal("Heart", listed.Files[0].Title);

        // "old" and "session" are not the live session's id and token, so this delete is refused
        // with 10 and the file stays. The later delete with the real session then leaves the
        // folder empty.
        var stale = new DrariVo.DeleteFile(PathManager.use.awsServiceURL, "old", "session", made.FileId);
        Post(stale.Post());
        Assert.Equal(10, stale.GetResponse().Status);
        var delete = new DrariVo.DeleteFile(PathManager.use.awsServiceURL, session.SessionId, session.SessionToken, made.FileId);
        Post(delete.Post());
        Assert.Equal(0, delete.GetResponse().Status);
        Assert.Empty(SignIn().Content.Folders[0].Files);
    }
}
