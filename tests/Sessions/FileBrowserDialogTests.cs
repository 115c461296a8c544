using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J57 NGUI file-browser dialog (demo): UniFileBrowserNGUIVersionViewController over UniFileBrowserModelLogic, opened by
// the TOC's TOCFileBrowser (the local browser of its open-session page) or by the demo's Save / Open-folder buttons.
public class FileBrowserDialogTests : SessionScene
{
    const string B = "UI Root/Content/TOCOpenSession(Clone)/TOCLocal(Clone)/Browser", W = B + "/Lag/Window";

    /// <summary>The TOC started with the files' folder as the last saved one; its Open Session tab shows the local
    /// browser, which opens the dialog.</summary>
    string OpenTab()
    {
        string folder = Folder();
        Directory.CreateDirectory(Path.Combine(folder, "Anatomy"));
        File.WriteAllText(Path.Combine(folder, "Anatomy", "inner.cas"), "");
        File.WriteAllText(Path.Combine(folder, "a.cas"), "");
        PlayerPrefs.SetString("lastSavedDirectory", folder);
        host.StartLevel("TOC_Desktop");
        Run("wait 1");
        Click("UI Root/Tabs/OpenSession");
        Run("wait 1");
        return folder;
    }

    /// <summary>The rows the dialog shows, by name.</summary>
    static GameObject Row(string name)
    {
        return Find(W + "/List/Table").transform.Cast<Transform>()
            .First(t => t.gameObject.activeSelf && t.GetComponent<DirectoryDisplayListItemInfo>().label.text == name).gameObject;
    }

    static string[] Rows()
    {
        return Find(W + "/List/Table").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<DirectoryDisplayListItemInfo>().label.text).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public void TheTOCOpensTheDialogInTheLastSavedFolderAndTheChosenFileIsShown()
    {
        if (Isolated()) return;
        OpenTab();

        Assert.True(Find(W).activeSelf);
        Assert.False(Find(B + "/Info").activeSelf);
        Assert.Equal("Open file", Get<UILabel>(W + "/Header").text);
        Assert.Equal("Sessions", Get<UIPopupListSN>(W + "/Path").items[0]);
        Assert.Equal(new[] { "Anatomy", "a.cas" }, Rows());

        Click(Row("a.cas"));
        Assert.Equal("a.cas", Get<UILabel>(W + "/FileName").text);
        Assert.Equal("Open", Get<UILabel>(W + "/Accept/Label").text);
        Click(W + "/Accept");

        Assert.False(Find(W).activeSelf);
        Assert.Contains("You selected file: a.cas", GUI.shownTexts);
    }

    [Fact]
    public void SaveAsksBeforeReplacingAFileAndADoubleClickOpensAFolder()
    {
        if (Isolated()) return;
        string folder = OpenTab();
        // the demo's main menu (Save, Open folder) on the TOC's dialog
        foreach (string f in new[] { "onUIMainMenu_Button_2_SaveClick", "onMainMenu_Button_3_OpenFolderClick" })
            Run("add Menu/" + f + " UIButtonMessage", "set Menu/" + f + " UIButtonMessage.target \"#" + B + "\"", "set Menu/" + f + " UIButtonMessage.functionName " + f);
        Run("frames 1", "send Menu/onUIMainMenu_Button_2_SaveClick OnClick", "frames 2");
        Assert.Equal("Save as:", Get<UILabel>(W + "/InputHeader").text);

        Type(W + "/FileNameInput", "a.cas");
        Click(W + "/Accept");
        Assert.True(Find(B + "/Message").activeSelf);
        Assert.Equal("Replace file?", Get<UILabel>(B + "/Message/Header").text);
        Assert.Equal("Replace", Get<UILabel>(B + "/Message/B2/Label").text);
        Click(B + "/Message/B2");
        Assert.Contains("You're saving file: a.cas", GUI.shownTexts);

        // Open folder: a double click goes into a folder, Accept picks the folder shown
        Run("send Menu/onMainMenu_Button_3_OpenFolderClick OnClick", "frames 2");
        Assert.Equal("Select", Get<UILabel>(W + "/Accept/Label").text);
        Click(Row("Anatomy"));
        Click(Row("Anatomy"));
        Assert.Equal(new[] { "inner.cas" }, Rows());
        Click(W + "/Accept");
        Assert.Contains("You selected folder: " + Path.Combine(folder, "Anatomy"), GUI.shownTexts);
    }
}
