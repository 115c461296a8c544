/*
 * Calls each DrariVo request type straight against the account service, using the signed-in
 * session's id and token. Each response is checked for its Status and payload. Post runs a
 * request's coroutine on the directory object and steps frames until it finishes. SignInAgain
 * refreshes the sign-in, so the cached account content shows what the service kept.
 */
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J45 DrariVo file/folder calls: new DrariVo.CreateFolder|CreateFileAndFolder|DeleteFile|DeleteFolder|
// CreateSubscription(…).Post() against the account service, with the signed-in session.
public class DrariVoFileCallsTests : SessionScene
{
    /// <summary>Runs a request's Post coroutine until it completes or fails.</summary>
    void Post(DrariVo.DrariVoBase request)
    {
        // The coroutine needs a running MonoBehaviour to host it; WebSessionDirectory.Instance
        // serves as that host.
        WebSessionDirectory.Instance.StartCoroutine(request.Post());
        // Steps one frame at a time for at most 300 frames, stopping early on completion or error.
        // A timeout or error then fails the assertion with the request's ErrorMessage.
        for (int i = 0; i < 300 && !request.PostComplete && !request.ErrorWasThrown; i++) Run("frames 1");
        Assert.True(request.PostComplete, request.ErrorMessage);
    }

    [Fact]
    public void TheFileAndFolderCallsKeepTheAccountsCloudRecords()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Scene();
        SignIn("ann@school.example", "secret123");
        AWSSession aws = WebSessionDirectory.Instance.AWSSession;
        string url = PathManager.use.awsServiceURL;

        var folder = new DrariVo.CreateFolder(url, aws.SessionId, aws.SessionToken, "Lessons", false, aws.UserId);
        Post(folder);
        CAFolder made = folder.GetResponse();
        Assert.Equal("Lessons", made.Name);
        // Passing false for the public flag gives IsPublic 0.
        Assert.Equal(0, made.IsPublic);

        var file = new DrariVo.CreateFileAndFolder(url, aws.SessionId, aws.SessionToken, made,
            new CAFile { Title = "Skull", Description = "Bones", S3Name = "user-1/private/lessons/skull" });
        Post(file);
        Assert.Equal(0, file.GetResponse().Status);
        // The file was put into the folder just created, so the response names that folder's id.
        Assert.Equal(made.Id, file.GetResponse().FolderId);
        int fileId = file.GetResponse().FileId;

        SignInAgain();
        CAFile listed = WebSessionDirectory.Instance.AWSSession.Content.Folders.Single().Files.Single();
        Assert.Equal("Skull: Bones", listed.Title + ": " + listed.Description);

        var delete = new DrariVo.DeleteFile(url, aws.SessionId, aws.SessionToken, fileId);
        Post(delete);
        Assert.Equal(0, delete.GetResponse().Status);
        // Deleting the same id a second time answers Status 1 instead of 0.
        var again = new DrariVo.DeleteFile(url, aws.SessionId, aws.SessionToken, fileId);
        Post(again);
        Assert.Equal(1, again.GetResponse().Status);

        var folderGone = new DrariVo.DeleteFolder(url, aws.SessionId, aws.SessionToken, made.Id);
        Post(folderGone);
        Assert.Equal(0, folderGone.GetResponse().Status);

        // the service keeps no subscriptions, and a session that is not live is refused
        var subscription = new DrariVo.CreateSubscription(url, aws.SessionId, aws.SessionToken, 0, made.Id, "Class", 1, 30, "", "");
        Post(subscription);
        Assert.NotEqual(0, subscription.GetResponse().Status);
        // A wrong token makes the service answer Status 10.
        var stale = new DrariVo.CreateFolder(url, aws.SessionId, "not-the-token", "Lessons", false, aws.UserId);
        Post(stale);
        Assert.Equal(10, stale.GetResponse().Status);

        SignInAgain();
        // After the folder delete, the refreshed listing has no folders at all.
        Assert.Empty(WebSessionDirectory.Instance.AWSSession.Content.Folders);
    }

    /// <summary>The sign-in refreshed ("RefreshLogin"), which lists the account's cloud folders again.</summary>
    void SignInAgain()
    {
        // Qualified with SessionScene to reach the scene's Post, not the request-running Post in
        // this class.
        SessionScene.Post("RefreshLogin");
        Run("wait 2");
    }
}
