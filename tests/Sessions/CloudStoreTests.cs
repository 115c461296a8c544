/*
 * Drives WebSessionDirectory directly, without the UI, through writing, listing, opening and
 * deleting a session file. Listen subscribes to every completion and failure event and appends a
 * readable line to events. Tests check the outcome and order of queued S3 work by comparing that
 * list after a wait. NewFile builds a file in a private folder owned by the signed-in account. It
 * reads the directory's AWSSession, so SignedIn must run before it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J44 Cloud session store: WebSessionDirectory.Instance, initialised by the sign-in, queues S3 gets, puts and deletes of
// <FederatedUserId>/{public|private}/<folder>/<title> and records them with DrariVo.
public class CloudStoreTests : SessionScene
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this list starts empty every time.
    /// </summary>
    readonly List<string> events = new List<string>();

    void Listen()
    {
        WebSessionDirectory d = WebSessionDirectory.Instance;
        d.OnUpdateSessionCompleted += f => events.Add("updated " + f);
        d.OnUpdateSessionFailed += (f, m) => events.Add("update failed " + f + ": " + m);
        d.OnGetSessionCompleted += f => events.Add("got " + f.Filename + ": " + f.CASession.Content);
        d.OnGetSessionFailed += (f, m) => events.Add("get failed " + f + ": " + m);
        d.OnDeleteSessionCompleted += f => events.Add("deleted " + f);
        d.OnDeleteSessionFailed += (f, m) => events.Add("delete failed " + f + ": " + m);
    }

    WebSessionFile NewFile(string title, string content)
    {
        AWSSession aws = WebSessionDirectory.Instance.AWSSession;
        var folder = new CAFolder { Name = "My Lessons", IsPublic = 0, UserId = aws.UserId, UniqueId = aws.FederatedUserId };
        WebSessionFile file = WebSessionDirectory.Instance.CreateFile(folder, new CAFile { Title = title, Description = "d" });
        // A null content leaves CASession unset; the failure test uses this for a file that has no
        // S3 object.
        if (content != null) file.CASession = new CASession { SessionName = title, SessionDescription = "About " + title, Content = content };
        return file;
    }

    void SignedIn()
    {
        RegisterAccount("ann@school.example", "secret123");
        Scene();
        SignIn("ann@school.example", "secret123");
        Listen();
    }

    [Fact]
    public void AFileIsWrittenOpenedAndDeletedThroughS3AndItsRecord()
    {
        if (Isolated()) return;
        SignedIn();
        WebSessionFile file = NewFile("Skull Lesson", "<AnatomySession/>");
        // A folder with IsPublic 0 maps to private/, and "My Lessons" and "Skull Lesson" become
        // my_lessons and skull_lesson.
        Assert.Equal("user-1/private/my_lessons/skull_lesson", file.Filename);

        // AddFile registers the entry and WriteFile queues the upload; the 2 s wait lets the queue
        // finish before events is read.
        WebSessionDirectory.Instance.AddFile(file);
        WebSessionDirectory.Instance.WriteFile(file);
        Run("wait 2");
        Assert.Equal(new[] { "updated user-1/private/my_lessons/skull_lesson" }, events);
        // The content is XML-escaped inside the stored CASession's Content element.
        Assert.Contains("<Content>&lt;AnatomySession/&gt;</Content>", File.ReadAllText(S3Object("user-1/private/my_lessons/skull_lesson.caSession")));
        // After the write, the file record takes its description from the CASession and gets a
        // positive id from the service.
        Assert.Equal("About Skull Lesson", file.CAFile.Description);
        Assert.True(file.CAFile.Id > 0);

        // signed in again, the directory lists the file from the account and reads it from S3
        Post("RefreshLogin");
        Run("wait 2");
        // After RefreshLogin the directory's entries are rebuilt from the account's listing.
        Assert.Equal(new[] { "user-1/private/my_lessons/skull_lesson" }, WebSessionDirectory.Instance.Entries.Keys);
        WebSessionDirectory.Instance.OpenFile("user-1/private/my_lessons/skull_lesson");
        Run("wait 2");
        Assert.Equal("got user-1/private/my_lessons/skull_lesson: <AnatomySession/>", events.Last());

        WebSessionDirectory.Instance.DeleteFile("user-1/private/my_lessons/skull_lesson");
        Run("wait 2");
        Assert.Equal("deleted user-1/private/my_lessons/skull_lesson", events.Last());
        Assert.False(File.Exists(S3Object("user-1/private/my_lessons/skull_lesson.caSession")));
        // DeleteFile removes the S3 object, the directory entry and the service record.
        Assert.Empty(WebSessionDirectory.Instance.Entries);
        Assert.Contains("action=DeleteFile", requests);
    }

    [Fact]
    public void AFailedRequestIsReported()
    {
        if (Isolated()) return;
        SignedIn();

        // a file the account lists but S3 does not have
        WebSessionFile missing = NewFile("Missing", null);
        WebSessionDirectory.Instance.AddFile(missing);
        WebSessionDirectory.Instance.OpenFile(missing.Filename);
        Run("wait 2");
        // The failure message starts with the HTTP status 404 and carries S3's error text.
        Assert.StartsWith("get failed user-1/private/my_lessons/missing: 404", events.Single());
        Assert.Contains("The specified key does not exist.", events.Single());
    }
}
