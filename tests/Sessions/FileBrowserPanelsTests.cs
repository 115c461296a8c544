/*
 * Drives the local tab of the open-session window over a folder of real files. Each test builds
 * the scene, fills the sessions folder, stores it as the last opened directory and opens the
 * window, then reads rows by name through FileRows and the path popup's items. The first test
 * checks that only folders and session files are listed, that a double click enters a folder and
 * that picking the parent in the path popup goes back up. The second deletes a listed folder
 * before entering it and checks the error popup and the return to the last folder that read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J56 File list and browser popups: OpenSession_UpdateDirectoryDisplay, OpenSessionDirectoryItem,
// OpenSession_DirectoryPopup, FileBrowserPopup and FileBrowserSpinner over UniFileBrowserModelLogic.
public class FileBrowserPanelsTests : SessionScene
{
    const string Local = Window + "/Local";

    /// <summary>
    /// Items run from the current folder outwards, so index 0 is the folder shown and index 1 is
    /// its parent.
    /// </summary>
    string[] PathShown() { return Get<UIPopupListSN>(Local + "/Path").items.ToArray(); }

    [Fact]
    public void TheListShowsFoldersAndSessionFilesAndFollowsThePath()
    {
        if (Isolated()) return;
        Scene();
        string sessions = Folder();
        Directory.CreateDirectory(Path.Combine(sessions, "Anatomy"));
        File.WriteAllText(Path.Combine(sessions, "Anatomy", "inner.cas"), "");
        File.WriteAllText(Path.Combine(sessions, "a.cas"), "");
        File.WriteAllText(Path.Combine(sessions, "notes.txt"), "");
        PlayerPrefs.SetString("lastOpenedDirectory", sessions);

        Click("UI Root/Toolbar/Open");
        Run("wait 1");

        // notes.txt is left out: only folders and session files get rows.
        Assert.Equal(new[] { "a.cas", "Anatomy" }, FileRows().Keys);
        OpenSessionDirectoryItem file = FileRows()["a.cas"].GetComponent<OpenSessionDirectoryItem>();
        Assert.True(file.fileIcon.activeSelf);
        Assert.False(file.directoryIcon.activeSelf);
        Assert.True(FileRows()["Anatomy"].GetComponent<OpenSessionDirectoryItem>().directoryIcon.activeSelf);
        // The popup lists the folder chain from the innermost: Sessions inside Documents inside
        // home.
        Assert.Equal(new[] { "Sessions", "Documents", "home" }, PathShown().Take(3));
        Assert.Equal("Sessions", Get<UILabel>(Local + "/Path/Label").text);

        // a double click opens a folder
        Click(FileRows()["Anatomy"]);
        // A second click on the same row counts as a double click and enters the folder.
        Click(FileRows()["Anatomy"]);
        Run("wait 0.5");
        Assert.Equal(new[] { "inner.cas" }, FileRows().Keys);
        Assert.Equal("Anatomy", PathShown()[0]);
        Assert.Equal("Reading folder...", Get<UILabel>(Local + "/Spinner/Label").text);

        // the path popup goes back up
        UIPopupListSN popup = Get<UIPopupListSN>(Local + "/Path");
        // Setting the popup's value to items[1], the parent, goes back to Sessions within two
        // frames.
        popup.value = popup.items[1];
        Run("frames 2");
        Assert.Equal(new[] { "a.cas", "Anatomy" }, FileRows().Keys);
        Assert.Equal("Sessions", PathShown()[0]);
    }

    [Fact]
    public void AFolderThatIsGoneShowsTheErrorAndOKGoesBackToTheLastGoodFolder()
    {
        if (Isolated()) return;
        Scene();
        string sessions = Folder();
        Directory.CreateDirectory(Path.Combine(sessions, "Old"));
        File.WriteAllText(Path.Combine(sessions, "a.cas"), "");
        PlayerPrefs.SetString("lastOpenedDirectory", sessions);
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        // The popup is hidden by its panel's alpha being 0, not by deactivating it.
        Assert.Equal(0f, Get<UIPanel>(Local + "/Popup").alpha);

        // The folder is deleted after the list was read, so its row is still there but reading it
        // fails.
        Directory.Delete(Path.Combine(sessions, "Old"));
        Click(FileRows()["Old"]);
        Click(FileRows()["Old"]);
        Run("wait 1");

        Assert.Contains("Old", Get<UILabel>(Local + "/Popup/Message").text);
        Assert.Equal(Color.red, Get<UISprite>(Local + "/Popup/Icon").color);
        Assert.True(Find(Local + "/Popup/ErrorOK").activeSelf);
        Assert.False(Find(Local + "/Popup/Cancel").activeSelf);
        Assert.Equal(1f, Get<UIPanel>(Local + "/Popup").alpha);
        // On failure the list is emptied, the popup appears at full alpha with a red icon, and
        // only the error OK button is offered.
        Assert.Empty(FileRows());

        // OK fades the popup out again and rereads the last folder that opened, Sessions.
        Click(Local + "/Popup/ErrorOK");
        Run("wait 1");
        Assert.Equal(0f, Get<UIPanel>(Local + "/Popup").alpha);
        Assert.Equal(new[] { "a.cas" }, FileRows().Keys);
        Assert.Equal("Sessions", PathShown()[0]);
    }
}
