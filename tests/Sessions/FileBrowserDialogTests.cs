/*
 * Builds a file-browser dialog in the scene from test commands and checks it through the TOC
 * loader and the main-menu buttons. Dialog creates the row prefab, the dialog window, its message
 * window and the menu buttons. It then wires each view-controller field to those objects with set
 * commands. Buttons deliver their clicks through UIButtonMessage to functions on B. Files makes a
 * folder holding one subfolder and one file, and the tests point the dialog at it. Rows and Row
 * read the dialog's list back by row label, and results are checked through the texts shown with
 * GUI.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J57 NGUI file-browser dialog (demo): UniFileBrowserNGUIVersionViewController over UniFileBrowserModelLogic, opened by
// its Open / Save / Open-folder buttons or by the TOC's TOCFileBrowser.
public class FileBrowserDialogTests : SessionScene
{
    /// <summary>
    /// B is the browser's root object. W is its window, nested under Lag, which also carries the
    /// drag-tilt component.
    /// </summary>
    const string B = "TOC/Browser", W = B + "/Lag/Window";

    void Button(string path, string target, string function)
    {
        // A clickable button is made of a sprite, a collider, a UIButton, a child label, and a
        // UIButtonMessage that calls function on the object at target.
        Run("new " + path + "/Label", "add " + path + " UISprite", "add " + path + " BoxCollider", "add " + path + " UIButton",
            "add " + path + "/Label UILabel", "add " + path + " UIButtonMessage",
            "set " + path + " UIButtonMessage.target #" + target, "set " + path + " UIButtonMessage.functionName " + function);
    }

    void Label(string path) { Run("new " + path, "add " + path + " UILabel"); }

    /// <summary>The TOC page with the file-browser dialog: its window (header, path popup, file name, list, Accept and
    /// Cancel), its message window, the main menu's Open / Save / Open-folder buttons, and the list row prefab.</summary>
    void Dialog()
    {
        // The row prefab has a label and an icon wired into DirectoryDisplayListItemInfo. It is
        // saved as a prefab and handed to the controller as DirectoryListingItemGO at the end of
        // Dialog.
        Run("new Prefabs/DialogRow/Label", "new Prefabs/DialogRow/Icon", "add Prefabs/DialogRow UISprite", "add Prefabs/DialogRow BoxCollider",
            "add Prefabs/DialogRow/Label UILabel", "add Prefabs/DialogRow/Icon UISprite", "add Prefabs/DialogRow DirectoryDisplayListItemInfo",
            "set Prefabs/DialogRow DirectoryDisplayListItemInfo.label #Prefabs/DialogRow/Label:UILabel",
            "set Prefabs/DialogRow DirectoryDisplayListItemInfo.iconSprite #Prefabs/DialogRow/Icon:UISprite",
            "prefab Prefabs/DialogRow Prefabs/DialogRow");
        // Info and Loading are plain objects passed in as references; Info is expected hidden once
        // the dialog opens.
        Run("new " + B + "/Info", "new TOC/Loading", "add " + B + "/Lag WindowDragTilt", "add " + W + " UIPanel", "add " + W + " WindowAutoYawSN");
        Label(W + "/Header");
        Label(W + "/InputHeader");
        Label(W + "/FileName");
        // The path popup, the file-name input and the scrollable list table that rows are placed
        // in.
        Run("new " + W + "/Path/Label", "add " + W + "/Path/Label UILabel", "add " + W + "/Path UIPopupListSN",
            "set " + W + "/Path UIPopupListSN.textLabel #" + W + "/Path/Label:UILabel",
            "new " + W + "/FileNameInput", "add " + W + "/FileNameInput UILabel", "add " + W + "/FileNameInput UIInput",
            "new " + W + "/List/Table", "add " + W + "/List UIPanel", "add " + W + "/List UIScrollView", "add " + W + "/List/Table UITable");
        // Accept, Cancel and the message window's two buttons all call functions on B, where the
        // controller is added. The menu buttons open the dialog in its Open, Save and Open-folder
        // modes.
        Button(W + "/Accept", B, "onFileBrowserDialog_Button_2_AcceptClick");
        Button(W + "/Cancel", B, "onFileBrowserDialog_Button_1_CancelClick");
        Label(B + "/Message/Header");
        Label(B + "/Message/Text");
        Button(B + "/Message/B1", B, "onMessageWindow_Button_1_CancelClick");
        Button(B + "/Message/B2", B, "onMessageWindow_Button_2_AcceptClick");
        Button("TOC/Menu/Open", B, "onMainMenu_Button_1_OpenClick");
        Button("TOC/Menu/Save", B, "onUIMainMenu_Button_2_SaveClick");
        Button("TOC/Menu/OpenFolder", B, "onMainMenu_Button_3_OpenFolderClick");
        // c adds the controller and s prefixes each field assignment; running c first makes the
        // controller exist before its fields are set.
        string c = "add " + B + " UniFileBrowserNGUIVersionViewController", s = "set " + B + " UniFileBrowserNGUIVersionViewController.";
        Run(c, s + "worldCamControlsInfo #" + B + "/Info", s + "windowFileBrowserGO #" + W, s + "windowFileBrowserLagPositionGO #" + B + "/Lag",
            s + "windowAutoYawController #" + W + ":WindowAutoYawSN", s + "windowDragTiltController #" + B + "/Lag:WindowDragTilt",
            s + "FileBrowserDialogHeaderLabel #" + W + "/Header:UILabel", s + "FileBrowserDialogPopupList #" + W + "/Path:UIPopupListSN",
            s + "inputHeader #" + W + "/InputHeader:UILabel", s + "FileBrowserDialogTargetFileNameLabel #" + W + "/FileName:UILabel",
            s + "FileBrowserDialogTargetFileNameInputLabel #" + W + "/FileNameInput:UIInput",
            s + "FileBrowserDialogDraggablePanel #" + W + "/List:UIScrollView", s + "DirectoryListingItemsContainer #" + W + "/List/Table",
            s + "DirectoryListingItemGO #Prefabs/DialogRow", s + "directoryListingItemsTable #" + W + "/List/Table:UITable",
            s + "FileBrowserDialog_Button_2_Accept #" + W + "/Accept:UIButton", s + "FileBrowserDialogButttonAcceptLabel #" + W + "/Accept/Label:UILabel",
            s + "messageWindowGO #" + B + "/Message", s + "messageWindowHeaderLabel #" + B + "/Message/Header:UILabel",
            s + "messageWindowMessageLabel #" + B + "/Message/Text:UILabel", s + "messageWindowButton1Label #" + B + "/Message/B1/Label:UILabel",
            s + "messageWindowButton2Label #" + B + "/Message/B2/Label:UILabel");
    }

    /// <summary>The rows the dialog shows, by name.</summary>
    static string Row(string name)
    {
        // Returns the first active row whose label equals name, as a quoted full path for a send
        // command; First throws if none matches.
        Transform row = Find(W + "/List/Table").transform.Cast<Transform>()
            .First(t => t.gameObject.activeSelf && t.GetComponent<DirectoryDisplayListItemInfo>().label.text == name);
        return "\"" + W + "/List/Table/" + row.name + "\"";
    }

    static string[] Rows()
    {
        // Only active rows count. Labels are sorted ordinally, so "Anatomy" comes before "a.cas"
        // because 'A' (65) precedes 'a' (97).
        return Find(W + "/List/Table").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<DirectoryDisplayListItemInfo>().label.text).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
    }

    string Files()
    {
        string folder = Folder();
        // One subfolder holding inner.cas and one top-level a.cas, so the list shows both a folder
        // and a file.
        Directory.CreateDirectory(Path.Combine(folder, "Anatomy"));
        File.WriteAllText(Path.Combine(folder, "Anatomy", "inner.cas"), "");
        File.WriteAllText(Path.Combine(folder, "a.cas"), "");
        return folder;
    }

    [Fact]
    public void TheTOCOpensTheDialogInTheLastSavedFolderAndTheChosenFileIsShown()
    {
        if (Isolated()) return;
        Scene();
        string folder = Files();
        // The TOC loader is expected to open the dialog in this folder.
        PlayerPrefs.SetString("lastSavedDirectory", folder);
        Dialog();
        // Adding TOCFileBrowser opens the dialog in Open mode; the wait gives it time to read the
        // folder.
        Run("add TOC TOCFileBrowser", "set TOC TOCFileBrowser.loadingText #TOC/Loading", "wait 1");

        Assert.True(Find(W).activeSelf);
        Assert.False(Find(B + "/Info").activeSelf);
        Assert.Equal("Open file", Get<UILabel>(W + "/Header").text);
        // The first path item is the name of the folder shown, Sessions.
        Assert.Equal("Sessions", Get<UIPopupListSN>(W + "/Path").items[0]);
        Assert.Equal(new[] { "Anatomy", "a.cas" }, Rows());

        // Clicking a file row copies its name into the file-name label, and Accept reads Open in
        // this mode.
        Run("send " + Row("a.cas") + " OnClick", "frames 1");
        Assert.Equal("a.cas", Get<UILabel>(W + "/FileName").text);
        Assert.Equal("Open", Get<UILabel>(W + "/Accept/Label").text);
        Run("send \"" + W + "/Accept\" OnClick", "frames 2");

        Assert.False(Find(W).activeSelf);
        // The chosen file is reported through a text shown with GUI, and the window closes.
        Assert.Contains("You selected file: a.cas", GUI.shownTexts);
    }

    [Fact]
    public void SaveAsksBeforeReplacingAFileAndADoubleClickOpensAFolder()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 1");
        // Here the dialog is pointed at the folder directly, one frame after the scene starts and
        // before the dialog is built.
        UniFileBrowserModelLogic.use.SetPath(Files());
        Dialog();
        Run("frames 1", "send TOC/Menu/Save OnClick", "frames 2");
        Assert.Equal("Save as:", Get<UILabel>(W + "/InputHeader").text);

        // Saving over an existing name opens the message window asking to replace; B2 is its
        // Replace button and confirms.
        Get<UIInput>(W + "/FileNameInput").value = "a.cas";
        Run("send \"" + W + "/Accept\" OnClick", "frames 1");
        Assert.True(Find(B + "/Message").activeSelf);
        Assert.Equal("Replace file?", Get<UILabel>(B + "/Message/Header").text);
        Assert.Equal("Replace", Get<UILabel>(B + "/Message/B2/Label").text);
        Run("send \"" + B + "/Message/B2\" OnClick", "frames 2");
        Assert.Contains("You're saving file: a.cas", GUI.shownTexts);

        // Open folder: a double click goes into a folder, Accept picks the folder shown
        Run("send TOC/Menu/OpenFolder OnClick", "frames 2");
        Assert.Equal("Select", Get<UILabel>(W + "/Accept/Label").text);
        // A double click on a folder row enters it, so the list then shows only that folder's
        // contents.
        Run("send " + Row("Anatomy") + " OnDoubleClick", "frames 2");
        Assert.Equal(new[] { "inner.cas" }, Rows());
        Run("send \"" + W + "/Accept\" OnClick", "frames 2");
        // Accept in folder mode reports the full path of the folder currently shown.
        Assert.Contains("You selected folder: " + Path.Combine(Folder(), "Anatomy"), GUI.shownTexts);
    }
}
