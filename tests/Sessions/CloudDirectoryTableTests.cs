/*
 * Checks the cloud directory table in the open-session and Save-As windows against folders and
 * files created directly on the web service. The Cloud helper posts each action as a multipart
 * form carrying the signed-in session's id and token, so each test first registers, builds the
 * scene and signs in, then refreshes the login so the client picks up the new records. Rows are
 * read back in on-screen order by sorting the table's active children from top to bottom. One test
 * covers sorting, duplicate titles and the trash button; the other covers the empty-folder notice
 * and the no-internet notice once the service stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using PelteTo;
using UnityEngine;
using Xunit;

// J48 Cloud directory table: WebDirectoryContentDisplay.UpdateDirectoryTable(folder, allowDelete, sort) and its
// internet check every 2 s.
public class CloudDirectoryTableTests : SessionScene
{
    /// <summary>A cloud file or folder action sent to the service for the signed-in account, as another device would.</summary>
    void Cloud(string action, params string[] fields)
    {
        // The id and token come from the current AWS session, so this helper needs a prior
        // sign-in.
        AWSSession aws = WebSessionDirectory.Instance.AWSSession;
        using (var client = new HttpClient())
        using (var form = new MultipartFormDataContent())
        {
            form.Add(new StringContent(action), "action");
            form.Add(new StringContent(aws.SessionId), "SessionId");
            form.Add(new StringContent(aws.SessionToken), "SessionToken");
            // Each field is written as name=value: the name is the text before the first '=' and
            // the value is everything after it, so 'S3Name=a=b' sends field S3Name with value
            // 'a=b'. A field with no '=' is sent under its whole text as both name and value.
            foreach (string f in fields) form.Add(new StringContent(f.Substring(f.IndexOf('=') + 1)), f.Split('=')[0]);
            string url = Environment.GetEnvironmentVariable(WWW.WebServiceSetting) + "/accounts.service-host.example/services/service.php";
            // Blocking on Result for both the post and the body read means the helper returns only
            // after the service has answered.
            string reply = client.PostAsync(url, form).Result.Content.ReadAsStringAsync().Result;
            // Any reply whose JSON does not begin with Status 0 fails the test before the UI is
            // looked at.
            Assert.StartsWith("{\"Status\":0", reply);
        }
    }

    void SignedIn()
    {
        RegisterAccount("ann@school.example", "secret123");
        FullScene();
        SignIn("ann@school.example", "secret123");
    }

    static string[] Titles(string table)
    {
        // Rows lower in the table have lower local y, so ordering by negated y lists the top row
        // first; inactive children are not counted as rows.
        return Find(table).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.localPosition.y * -1f)
            .Select(t => t.GetComponent<DirectoryItem_Web>().title).ToArray();
    }

    [Fact]
    public void RowsAreSortedByTitleAndFilesWithTheSameTitleAreAllListed()
    {
        if (Isolated()) return;
        SignedIn();
        // A Name given with FolderId 0 creates the folder together with its first file; the next
        // two calls put their files straight into folder 1.
        Cloud("CreateFileAndFolder", "FolderId=0", "Name=Root", "IsPublic=1", "FileId=0", "Title=Skull", "S3Name=user-1/public/root/skull");
        Cloud("CreateFileAndFolder", "FolderId=1", "FileId=0", "Title=Heart", "Description=From the lab", "S3Name=user-1/public/root/heart");
        // Same title and S3 name as the file before, differing only in description, so the table
        // has to list both rows rather than merge them.
        Cloud("CreateFileAndFolder", "FolderId=1", "FileId=0", "Title=Heart", "Description=From home", "S3Name=user-1/public/root/heart");
        // Records created behind the client's back reach it through a login refresh and the wait
        // after it.
        Post("RefreshLogin");
        Run("wait 2");

        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(Window + "/Tabs/User");
        Run("wait 1");
        Assert.Equal(new[] { "Heart", "Heart", "Skull" }, Titles(Window + "/User/List/Table"));
        // The two Heart rows share a title, so their keys are matched by prefix and their
        // descriptions are compared sorted; which Heart row comes first is not checked here.
        Assert.Equal(new[] { "From home", "From the lab" }, WebRows().Where(r => r.Key.StartsWith("Heart"))
            .Select(r => r.Value.GetComponent<DirectoryItem_Web>().discription).OrderBy(d => d));
        // The open window's table is built with delete allowed, so its rows' trash buttons are
        // enabled.
        Assert.True(WebRows()["Skull"].GetComponent<DirectoryItem_Web>().trashcan.isEnabled);
        Assert.False(Find(Window + "/User/List/NoContent").activeSelf);

        // the Save-As window's list offers no trash
        Click("UI Root/Toolbar/SaveAs");
        Run("wait 1");
        Click(SaveAs + "/Tabs/Web");
        Run("wait 1");
        Assert.Equal(new[] { "Heart", "Heart", "Skull" }, Titles(SaveAs + "/Web/List/Table"));
        // The Save-As list builds the same rows with delete disallowed, so no row's trash is
        // enabled.
        Assert.All(WebRows(SaveAs + "/Web/List/Table").Values, r => Assert.False(r.GetComponent<DirectoryItem_Web>().trashcan.isEnabled));
    }

    [Fact]
    public void AnEmptyFolderSaysSoAndWithoutTheInternetTheTableGivesWay()
    {
        if (Isolated()) return;
        SignedIn();
        Cloud("CreateFolder", "Name=Root", "IsPublic=1");
        Post("RefreshLogin");
        Run("wait 2");
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(Window + "/Tabs/User");
        Run("wait 1");

        Assert.True(Find(Window + "/User/List/NoContent").activeSelf);
        // An empty folder shows NoContent while the table itself stays active.
        Assert.True(Find(Window + "/User/List/Table").activeSelf);
        Assert.False(Find(Window + "/User/List/NoInternet").activeSelf);

        service.Stop();
        // The 3 s wait spans more than one of the 2 s internet checks, so the stopped service is
        // noticed and the table gives way to NoInternet.
        Run("wait 3");
        Assert.False(Find(Window + "/User/List/Table").activeSelf);
        Assert.True(Find(Window + "/User/List/NoInternet").activeSelf);
    }
}
