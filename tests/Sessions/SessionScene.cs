// The CA scene the session tests share, built with the host's commands as the Unity scene holds it, over the Player's
// start scene (with the web-service stand-in): editor mode, the controller root, the focus camera, two anatomy objects
// of the model "Skull", the note, callout and landmark controllers with their prefabs, the presenter's slide strip, the
// tool bar's Save, Save As, Open and Menu buttons, the unsaved-changes guard, and the open-session and Save-As windows.
// Sessions are input: the tests write them in their data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

public abstract class SessionScene : WebServiceTest
{
    protected const string Bone1 = "Skull\tBone1", Bone2 = "Skull\tBone2";
    protected const string Window = "UI Root/FocusMenu/OpenSession(Clone)";
    protected const string LocalList = Window + "/Local/List/Table";

    protected static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }

    protected static void Post(string name, object data = null) { NotificationCenter.DefaultCenter().PostNotification(null, name, data); }

    /// <summary>Content the code loads with Resources.Load, under Application.dataPath/Resources.</summary>
    protected void WriteResource(string path, string text)
    {
        string file = Path.Combine(dataFolder, "Data", "Resources", path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    /// <summary>A small session file as the app writes one: its title and the objects shown, with any more XML of the
    /// current state (poses, colours, notes…) inside currentState.</summary>
    protected static string SessionXml(string title, string state, params string[] shown)
    {
        return "<?xml version=\"1.0\" encoding=\"utf-16\"?><AnatomySession><sessionName>" + title + "</sessionName><currentState><activeObjects>"
            + string.Concat(shown.Select(id => "<string>" + id + "</string>")) + "</activeObjects>" + state
            + "</currentState><dataVersion>5</dataVersion></AnatomySession>";
    }

    /// <summary>A folder of the test's own for session files.</summary>
    protected string Folder(string name = "Sessions")
    {
        string folder = Path.Combine(dataFolder, "home", "Documents", name);
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>The Player started (with the web-service stand-in) and past its splash (settings, licence start-up, the
    /// sign-in page in the focus menu), then the CA scene's
    /// parts: editor mode, the controller root (appearance layers, selection), the lesson panel, the focus
    /// camera, the analytics object, and the model "Skull" that holds the anatomy objects.</summary>
    protected void Scene()
    {
        StartSignedOut();
        Run("new SimState",
            "add SimState ObvoRaSimState",
            "set SimState ObvoRaSimState.isAuthoring true",
            "new _ControllerRoot",
            "set _ControllerRoot Transform.tag ControllerRoot",
            "add _ControllerRoot AppearanceController",
            "set _ControllerRoot AppearanceController.visibleLayerName Anatomy",
            "set _ControllerRoot AppearanceController.hiddenLayerName Hidden",
            "add _ControllerRoot CASelection",
            "new \"UI Root/Lesson\"",
            "add \"UI Root/Lesson\" ContentInterfaceManager",
            "new \"UI Root/NoteRoot\"",
            "set \"UI Root/NoteRoot\" Transform.tag NoteRoot",
            "new Focus/Camera",
            "set Focus/Camera Transform.tag MainCamera",
            "set Focus/Camera Transform.localPosition 0,0,-10",
            "add Focus/Camera Camera",
            "add Focus/Camera UICamera",
            "add Focus/Camera FocusCamera",
            "add Focus/Camera FC_Transition",
            "new Analytics",
            "add Analytics AnalyticsData",
            "add AnatomyRoot ObvoRa.AnatomyRoot",
            "new AnatomyRoot/Model",
            "add AnatomyRoot/Model AssetName",
            "set AnatomyRoot/Model AssetName.assetName Skull");
    }

    /// <summary>The anatomy objects Bone1 (at x = -1) and Bone2 (at x = 1), shown as a new session shows them (what the
    /// anatomy builder's Go does).</summary>
    protected void Bones()
    {
        Bone("Bone1", -1f);
        Bone("Bone2", 1f);
        Run("frames 1");
        SceneObjectController.use.SetActiveObjectList(new List<string> { Bone1, Bone2 });
    }

    void Bone(string name, float x)
    {
        string path = "AnatomyRoot/Model/" + name;
        Run("new " + path,
            "set " + path + " Transform.localPosition " + F(x) + ",0,0",
            "add " + path + " MeshRenderer",
            "get " + path + " MeshRenderer.material",
            "add " + path + " BoxCollider",
            "add " + path + " SceneObject",
            "add " + path + " PelteTo.Appearance",
            "add " + path + " PositionAndOrientation",
            "add " + path + " Label",
            "set " + path + " Label.label " + name,
            "set " + path + " Label.defaultLabel " + name,
            "add " + path + " Landmarks",
            "add " + path + " PostInputNotificationOnAnatomy");
    }

    /// <summary>The note controller with its note prefab.</summary>
    protected void Notes()
    {
        Run("new Note/Background",
            "new Note/Input",
            "add Note UIPanel",
            "add Note/Background UISprite",
            "add Note/Input BoxCollider",
            "add Note/Input UILabel",
            "add Note/Input UIInput",
            "add Note/Input UI_ExpandTextUntil",
            "add Note NoteTransition",
            "add Note Note",
            "set Note Note.myBackground #Note/Background:UISprite",
            "set Note Note.textClamper #Note/Input:UI_ExpandTextUntil",
            "prefab Note Notes/Note",
            "add Notes NoteController",
            "set Notes NoteController.notePrefab #Note");
    }

    /// <summary>The callout controller with its callout prefab (label, leader line).</summary>
    protected void Callouts()
    {
        Run("new Callout/Label/Input/Text",
            "new Callout/Lead",
            "add Callout/Label UIPanel",
            "add Callout/Label/Input UISprite",
            "add Callout/Label/Input BoxCollider",
            "add Callout/Label/Input/Text UILabel",
            "add Callout/Label/Input UIInput",
            "add Callout/Label/Input UIButton",
            "add Callout/Lead MeshRenderer",
            "add Callout/Lead MegaShapeLine",
            "add Callout/Lead Callout_Updateleader",
            "set Callout/Lead Callout_Updateleader.reference #Callout/Label/Input:UISprite",
            "add Callout Callout",
            "set Callout Callout.myInput #Callout/Label/Input:UIInput",
            "set Callout Callout.myBackground #Callout/Label/Input:UISprite",
            "set Callout Callout.myLead #Callout/Lead",
            "set Callout Callout.labelPanel #Callout/Label",
            "add Callout CalloutTransition",
            "set Callout CalloutTransition.myPanel #Callout/Label:UIPanel",
            "set Callout CalloutTransition.myLine #Callout/Lead:MegaShapeLine",
            "prefab Callout Callouts/Callout",
            "add Callouts CalloutController",
            "set Callouts CalloutController.calloutPrefab #Callout");
    }

    /// <summary>The landmarks controller with its pin and ghost prefabs.</summary>
    protected void Landmarks()
    {
        Run("new Pin/Head",
            "new Pin/Shaft",
            "add Pin/Head MeshRenderer",
            "add Pin/Shaft MeshRenderer",
            "add Pin CapsuleCollider",
            "add Pin LandmarkAppearance",
            "set Pin LandmarkAppearance.pinHead #Pin/Head",
            "set Pin LandmarkAppearance.shaft #Pin/Shaft",
            "add Pin LandmarkTransition",
            "add Pin Landmark",
            "set Pin Landmark.head #Pin/Head",
            "set Pin Landmark.shaft #Pin/Shaft",
            "prefab Pin Landmarks/Pin",
            "new Ghost",
            "prefab Ghost Landmarks/Ghost",
            "add Landmarks LandmarksController",
            "set Landmarks LandmarksController.pinPrefab #Pin",
            "set Landmarks LandmarksController.ghostPrefab #Ghost");
    }

    /// <summary>The presenter's slide strip: the slide button prefab, the folded list with its add-slide button.</summary>
    protected void Slides()
    {
        Run("new Slide/Title",
            "new Slide/Down",
            "add Slide/Down BoxCollider",
            "add Slide/Down UIButton",
            "new Slide/Store",
            "new Slide/StoreFeedback",
            "add Slide UISprite",
            "add Slide BoxCollider",
            "add Slide UIButton",
            "add Slide FoldedListItem",
            "add Slide PresenterSlide",
            "set Slide PresenterSlide.myBackground #Slide:UISprite",
            "add Slide NestedExpando",
            "add Slide/Title UILabel",
            "add Slide/Store UILabel",
            "add Slide/StoreFeedback UILabel",
            "add Slide SlideUI_ManageUI",
            "set Slide SlideUI_ManageUI.titleBarLbl #Slide/Title:UILabel",
            "set Slide SlideUI_ManageUI.downButton #Slide/Down:UIButton",
            "set Slide SlideUI_ManageUI.storeCurrentView #Slide/Store:UILabel",
            "set Slide SlideUI_ManageUI.storeCurrentViewFeedback #Slide/StoreFeedback:UILabel",
            "add Slide PresenterSlide_ScoreKeeper",
            "prefab Slide Presenter/Slide",
            "new \"UI Root/Slides/Add\"",
            "add \"UI Root/Slides\" UIWidget",
            "add \"UI Root/Slides\" FoldedListContainer",
            "add \"UI Root/Slides\" Presenter_ManageSlideGrid",
            "set \"UI Root/Slides\" Presenter_ManageSlideGrid.addSlideButton \"#UI Root/Slides/Add\"",
            "add Presenter PresenterController",
            "set Presenter PresenterController.slideButtonPrefab #Slide",
            "add \"UI Root/DropLabels\" UIWidget",
            "add \"UI Root/DropLabels\" DropLabelGrid");
    }

    /// <summary>The tool bar's Save and Save As buttons: each posts "Click" + its name and is enabled while the session
    /// can be saved.</summary>
    protected void SaveButtons()
    {
        Run("new Toolbar/Save",
            "add Toolbar/Save BoxCollider",
            "add Toolbar/Save UIButton",
            "add Toolbar/Save SetAllButtonsEnabledState",
            "add Toolbar/Save HandleSaveButtonEnabled",
            "add Toolbar/Save PostInputNotification",
            "set Toolbar/Save PostInputNotification.appendMessageWith OnSaveSession",
            "new Toolbar/SaveAs",
            "add Toolbar/SaveAs BoxCollider",
            "add Toolbar/SaveAs UIButton",
            "add Toolbar/SaveAs SetAllButtonsEnabledState",
            "add Toolbar/SaveAs HandleSaveAsButtonEnabled",
            "add Toolbar/SaveAs PostInputNotification",
            "set Toolbar/SaveAs PostInputNotification.appendMessageWith OnSaveSessionAs");
    }

    /// <summary>A button with a UIButton and the child "Icon" sprite the open-session tabs grey out.</summary>
    void IconButton(string path)
    {
        Run("new " + path + "/Icon", "add " + path + " UISprite", "add " + path + " BoxCollider", "add " + path + " UIButton", "add " + path + "/Icon UISprite");
    }

    /// <summary>A list the table fills: a scroll view holding a UITable.</summary>
    void List(string path)
    {
        Run("new " + path + "/Table", "add " + path + " UIPanel", "add " + path + " UIScrollView", "add " + path + "/Table UITable");
    }

    bool rowPrefabsMade;

    /// <summary>The list row prefabs: a local file (Prefabs/FileRow), a cloud session (Prefabs/WebRow), a built-in
    /// session (Prefabs/SessionRow).</summary>
    void RowPrefabs()
    {
        if (rowPrefabsMade) return;
        rowPrefabsMade = true;
        Run("new Prefabs/FileRow/Label",
            "add Prefabs/FileRow BoxCollider",
            "add Prefabs/FileRow UIButton",
            "add Prefabs/FileRow/Label UILabel",
            "new Prefabs/FileRow/FileIcon",
            "new Prefabs/FileRow/FolderIcon",
            "new Prefabs/FileRow/DriveIcon",
            "new Prefabs/FileRow/Open/Label",
            "add Prefabs/FileRow/Open BoxCollider",
            "add Prefabs/FileRow/Open/Label UILabel",
            "set Prefabs/FileRow/Open GameObject.active false",
            "add Prefabs/FileRow OpenSessionDirectoryItem",
            "set Prefabs/FileRow OpenSessionDirectoryItem.label #Prefabs/FileRow/Label:UILabel",
            "set Prefabs/FileRow OpenSessionDirectoryItem.fileIcon #Prefabs/FileRow/FileIcon",
            "set Prefabs/FileRow OpenSessionDirectoryItem.directoryIcon #Prefabs/FileRow/FolderIcon",
            "set Prefabs/FileRow OpenSessionDirectoryItem.driveIcon #Prefabs/FileRow/DriveIcon",
            "set Prefabs/FileRow OpenSessionDirectoryItem.OpenButton #Prefabs/FileRow/Open",
            "prefab Prefabs/FileRow Prefabs/FileRow");
        Run("new Prefabs/WebRow/Title",
            "new Prefabs/WebRow/Description",
            "add Prefabs/WebRow BoxCollider",
            "add Prefabs/WebRow UIButton",
            "add Prefabs/WebRow/Title UILabel",
            "add Prefabs/WebRow/Description UILabel",
            "new Prefabs/WebRow/Trash",
            "add Prefabs/WebRow/Trash BoxCollider",
            "add Prefabs/WebRow/Trash UIButton",
            "new Prefabs/WebRow/ConfirmDelete",
            "add Prefabs/WebRow/ConfirmDelete BoxCollider",
            "add Prefabs/WebRow/ConfirmDelete UIButton",
            "set Prefabs/WebRow/ConfirmDelete GameObject.active false",
            "new Prefabs/WebRow/CancelDelete",
            "add Prefabs/WebRow/CancelDelete BoxCollider",
            "add Prefabs/WebRow/CancelDelete UIButton",
            "set Prefabs/WebRow/CancelDelete GameObject.active false",
            "new Prefabs/WebRow/Link",
            "add Prefabs/WebRow/Link BoxCollider",
            "new Prefabs/WebRow/LinkFeedback",
            "add Prefabs/WebRow/LinkFeedback UILabel",
            "add Prefabs/WebRow/LinkFeedback TweenAlpha",
            "new Prefabs/WebRow/Spinner",
            "set Prefabs/WebRow/Spinner GameObject.active false",
            "add Prefabs/WebRow DirectoryItem_Web",
            "set Prefabs/WebRow DirectoryItem_Web.myTitle #Prefabs/WebRow/Title:UILabel",
            "set Prefabs/WebRow DirectoryItem_Web.myDisc #Prefabs/WebRow/Description:UILabel",
            "set Prefabs/WebRow DirectoryItem_Web.trashcan #Prefabs/WebRow/Trash:UIButton",
            "set Prefabs/WebRow DirectoryItem_Web.confirmDeleteBtn #Prefabs/WebRow/ConfirmDelete:UIButton",
            "set Prefabs/WebRow DirectoryItem_Web.cancelDeleteBtn #Prefabs/WebRow/CancelDelete:UIButton",
            "set Prefabs/WebRow DirectoryItem_Web.linkButton #Prefabs/WebRow/Link",
            "set Prefabs/WebRow DirectoryItem_Web.linkFeedback #Prefabs/WebRow/LinkFeedback",
            "set Prefabs/WebRow DirectoryItem_Web.spinner #Prefabs/WebRow/Spinner",
            "add Prefabs/WebRow/Trash UIButtonMessage", "set Prefabs/WebRow/Trash UIButtonMessage.target #Prefabs/WebRow",
            "set Prefabs/WebRow/Trash UIButtonMessage.functionName ClickOnTranshcan",
            "add Prefabs/WebRow/ConfirmDelete UIButtonMessage", "set Prefabs/WebRow/ConfirmDelete UIButtonMessage.target #Prefabs/WebRow",
            "set Prefabs/WebRow/ConfirmDelete UIButtonMessage.functionName ClickOnConfirmDeleteBtn",
            "add Prefabs/WebRow/CancelDelete UIButtonMessage", "set Prefabs/WebRow/CancelDelete UIButtonMessage.target #Prefabs/WebRow",
            "set Prefabs/WebRow/CancelDelete UIButtonMessage.functionName ClickOnCancelDeleteBtn",
            "add Prefabs/WebRow/Link UIButtonMessage", "set Prefabs/WebRow/Link UIButtonMessage.target #Prefabs/WebRow",
            "set Prefabs/WebRow/Link UIButtonMessage.functionName ClickOnLinkBtn",
            "prefab Prefabs/WebRow Prefabs/WebRow");
        Run("new Prefabs/SessionRow/Title",
            "new Prefabs/SessionRow/Description",
            "add Prefabs/SessionRow BoxCollider",
            "add Prefabs/SessionRow/Title UILabel",
            "add Prefabs/SessionRow/Description UILabel",
            "add Prefabs/SessionRow SessionListDisplayItem",
            "set Prefabs/SessionRow SessionListDisplayItem.myTitle #Prefabs/SessionRow/Title:UILabel",
            "set Prefabs/SessionRow SessionListDisplayItem.myDisc #Prefabs/SessionRow/Description:UILabel",
            "prefab Prefabs/SessionRow Prefabs/SessionRow");
    }

    /// <summary>The open-session window (a prefab the tool bar's Open button puts in the focus menu): the tabs (local
    /// files, the user's cloud sessions, the built-in sessions, Zenvilin), each tab's panel, the spinner and fail
    /// panels. The local panel has the path popup, the file list, the error/confirm popup and the spinner; a row of
    /// the file list is the prefab Prefabs/FileRow, a row of the cloud list Prefabs/WebRow, of the built-in list
    /// Prefabs/SessionRow. The tool bar's Menu button shows the focus menu again.</summary>
    protected void OpenSessionWindow()
    {
        const string w = "Prefabs/OpenSession";
        RowPrefabs();
        Run("new " + w, "add " + w + " UIPanel", "add " + w + " FocusMenuTransition");
        foreach (string tab in new[] { "Local", "User", "Default", "Zenvilin" }) IconButton(w + "/Tabs/" + tab);
        Run("add " + w + "/Tabs/Local OpenSession_PanelIcon", "set " + w + "/Tabs/Local OpenSession_PanelIcon.myPanelGroup local",
            "add " + w + "/Tabs/User OpenSession_PanelIcon", "set " + w + "/Tabs/User OpenSession_PanelIcon.myPanelGroup user",
            "add " + w + "/Tabs/Default OpenSession_PanelIcon", "set " + w + "/Tabs/Default OpenSession_PanelIcon.myPanelGroup caDefault",
            "add " + w + "/Tabs/Zenvilin OpenSession_PanelIcon", "set " + w + "/Tabs/Zenvilin OpenSession_PanelIcon.myPanelGroup zenvilin");
        foreach (string panel in new[] { "Local:local", "User:user", "Default:caDefault", "Zenvilin:zenvilin", "Spinner:spinner", "Fail:fail" })
        {
            string path = w + "/" + panel.Split(':')[0];
            Run("new " + path, "add " + path + " UIPanel", "add " + path + " OpenSession_Panel",
                "set " + path + " OpenSession_Panel.myPanelGroup " + panel.Split(':')[1]);
        }

        string l = w + "/Local";
        Run("new " + l + "/Path/Label", "add " + l + "/Path/Label UILabel", "add " + l + "/Path UIPopupListSN",
            "set " + l + "/Path UIPopupListSN.textLabel #" + l + "/Path/Label:UILabel", "add " + l + "/Path OpenSession_DirectoryPopup");
        List(l + "/List");
        Run("add " + l + "/List OpenSession_UpdateDirectoryDisplay",
            "set " + l + "/List OpenSession_UpdateDirectoryDisplay.directoryListingItemGO #Prefabs/FileRow");
        Run("new " + l + "/Popup/Icon", "add " + l + "/Popup UIPanel", "add " + l + "/Popup/Icon UISprite",
            "new " + l + "/Popup/Message", "add " + l + "/Popup/Message UILabel");
        // OK on an error tells the popup and the local browser (which goes back to the last good folder)
        foreach (string b in new[] { "ErrorOK:Local:OnErrorOK", "WarningOK:Local/Popup:OnWarningOK", "Cancel:Local/Popup:OnWarningCancel" })
        {
            string[] p = b.Split(':');
            Run("new " + l + "/Popup/" + p[0] + "/Label", "add " + l + "/Popup/" + p[0] + " BoxCollider", "add " + l + "/Popup/" + p[0] + " UISprite",
                "add " + l + "/Popup/" + p[0] + "/Label UILabel", "add " + l + "/Popup/" + p[0] + " UIButtonMessage",
                "set " + l + "/Popup/" + p[0] + " UIButtonMessage.target #" + w + "/" + p[1],
                "set " + l + "/Popup/" + p[0] + " UIButtonMessage.functionName " + p[2],
                "set " + l + "/Popup/" + p[0] + " UIButtonMessage.includeChildren true");
        }
        Run("add " + l + "/Popup FileBrowserPopup",
            "set " + l + "/Popup FileBrowserPopup.icon #" + l + "/Popup/Icon:UISprite",
            "set " + l + "/Popup FileBrowserPopup.feedback #" + l + "/Popup/Message:UILabel",
            "set " + l + "/Popup FileBrowserPopup.OKbtn_Error #" + l + "/Popup/ErrorOK:UISprite",
            "set " + l + "/Popup FileBrowserPopup.OKbtn_Warning #" + l + "/Popup/WarningOK:UISprite",
            "set " + l + "/Popup FileBrowserPopup.CancelBtn #" + l + "/Popup/Cancel:UISprite",
            "new " + l + "/Spinner/Label", "add " + l + "/Spinner UIPanel", "add " + l + "/Spinner/Label UILabel",
            "add " + l + "/Spinner FileBrowserSpinner",
            "add " + l + " OpenSessionBrowser_LocalTOC");

        string u = w + "/User";
        List(u + "/List");
        Run("new " + u + "/List/NoContent", "add " + u + "/List/NoContent UILabel",
            "new " + u + "/List/NoInternet", "add " + u + "/List/NoInternet UILabel",
            "add " + u + "/List WebDirectoryContentDisplay",
            "set " + u + "/List WebDirectoryContentDisplay.noContentLabel #" + u + "/List/NoContent:UILabel",
            "set " + u + "/List WebDirectoryContentDisplay.noInternetLabel #" + u + "/List/NoInternet:UILabel",
            "set " + u + "/List WebDirectoryContentDisplay.webDirectoryItem #Prefabs/WebRow",
            "add " + u + " OpenSessionBrowser_WebTOC",
            "set " + u + " OpenSessionBrowser_WebTOC.myDirectoryDisplay #" + u + "/List:WebDirectoryContentDisplay");

        string d = w + "/Default";
        List(d + "/List");
        Run("new " + d + "/List/NoContent", "add " + d + "/List/NoContent UILabel",
            "add " + d + "/List SessionListContentDisplay",
            "set " + d + "/List SessionListContentDisplay.noContentLabel #" + d + "/List/NoContent:UILabel",
            "set " + d + "/List SessionListContentDisplay.sessonItem #Prefabs/SessionRow",
            "add " + d + " SessionListFromXML",
            "set " + d + " SessionListFromXML.folder DefaultSessions",
            "set " + d + " SessionListFromXML.myDirectoryPanel #" + d + "/List");

        Run("add " + w + " OpenSession_PanelManager");
        foreach (string b in new[] { "localSessionsButton=Local", "userSessionsButtion=User", "defaultSessionsButton=Default", "zenvilinSessionsButton=Zenvilin" })
            Run("set " + w + " OpenSession_PanelManager." + b.Split('=')[0] + " #" + w + "/Tabs/" + b.Split('=')[1] + ":UIButton");
        Run("prefab " + w + " Prefabs/OpenSession",
            "new Toolbar/Open", "add Toolbar/Open BoxCollider", "add Toolbar/Open GoToNewPanel",
            "set Toolbar/Open GoToNewPanel.goToPanel #" + w,
            "new Toolbar/Menu", "add Toolbar/Menu BoxCollider", "add Toolbar/Menu ShowFocusMenuOnClick");
    }

    /// <summary>A button that sends functionName to target when clicked (NGUI's UIButtonMessage).</summary>
    void MessageButton(string path, string target, string functionName)
    {
        Run("new " + path + "/Label", "add " + path + " UISprite", "add " + path + " BoxCollider", "add " + path + " UIButton",
            "add " + path + "/Label UILabel", "add " + path + " UIButtonMessage",
            "set " + path + " UIButtonMessage.target #" + target, "set " + path + " UIButtonMessage.functionName " + functionName);
    }

    void Input(string path, string component)
    {
        Run("new " + path, "add " + path + " UILabel", "add " + path + " UIInput", "add " + path + " " + component);
    }

    protected const string SaveAs = "UI Root/FocusMenu/SaveAs(Clone)";

    /// <summary>The Save-As window (the focus menu's saveAsPanel prefab): the Local and Web tabs, the local panel with
    /// the title and description inputs (and the old description field), the web panel with the account's cloud
    /// folder, its title and description inputs and its Save button, and the spinner, confirm and error panels.</summary>
    protected void SaveAsWindow()
    {
        const string w = "Prefabs/SaveAs";
        Run("new " + w + "/LowerContainer", "add " + w + " UIPanel", "add " + w + " FocusMenuTransition");
        foreach (string tab in new[] { "Local", "Web" })
        {
            string path = w + "/Tabs/" + tab;
            Run("new " + path, "add " + path + " UISprite", "add " + path + " BoxCollider", "add " + path + " UIButton",
                "add " + path + " MultiPanel_TriggerPanel", "set " + path + " MultiPanel_TriggerPanel.panelGroupName SaveAs",
                "set " + path + " MultiPanel_TriggerPanel.triggerPanelName " + tab);
        }
        foreach (string panel in new[] { "Local", "Web", "Spinner", "Confirm", "Error" })
        {
            string path = w + "/" + panel;
            Run("new " + path, "add " + path + " UIPanel", "add " + path + " MultiPanel_Panel",
                "set " + path + " MultiPanel_Panel.myPanelGroup SaveAs", "set " + path + " MultiPanel_Panel.myPanelName " + panel);
        }
        RowPrefabs();
        Input(w + "/Local/Title", "SaveAs_SetTitle");
        Input(w + "/Local/Description", "SaveAs_SetDisc");
        Input(w + "/Local/OldDescription", "SaveDialog_Disc");

        string web = w + "/Web";
        List(web + "/List");
        Run("new " + web + "/List/NoContent", "add " + web + "/List/NoContent UILabel",
            "new " + web + "/List/NoInternet", "add " + web + "/List/NoInternet UILabel",
            "add " + web + "/List WebDirectoryContentDisplay",
            "set " + web + "/List WebDirectoryContentDisplay.noContentLabel #" + web + "/List/NoContent:UILabel",
            "set " + web + "/List WebDirectoryContentDisplay.noInternetLabel #" + web + "/List/NoInternet:UILabel",
            "set " + web + "/List WebDirectoryContentDisplay.webDirectoryItem #Prefabs/WebRow",
            "new " + web + "/Title", "add " + web + "/Title UILabel", "add " + web + "/Title UIInput",
            "new " + web + "/Description", "add " + web + "/Description UILabel", "add " + web + "/Description UIInput",
            "add " + web + " SaveSessionBrowser_Web",
            "set " + web + " SaveSessionBrowser_Web.myDirectoryDisplay #" + web + "/List:WebDirectoryContentDisplay",
            "set " + web + " SaveSessionBrowser_Web.titleInput #" + web + "/Title:UIInput",
            "set " + web + " SaveSessionBrowser_Web.discrptionInput #" + web + "/Description:UIInput");
        MessageButton(web + "/Save", web, "ClickOnSave");

        Run("new " + w + "/Spinner/Label", "add " + w + "/Spinner/Label UILabel",
            "new " + w + "/Error/Label", "add " + w + "/Error/Label UILabel",
            "new " + w + "/Confirm/Message", "add " + w + "/Confirm/Message UILabel");
        MessageButton(w + "/Error/OK", w, "Error_ClickOK");
        MessageButton(w + "/Confirm/OK", w, "Confirm_ClickOK");
        MessageButton(w + "/Confirm/Cancel", w, "Confirm_ClickCancel");
        MessageButton(w + "/Close", w, "CloseWindow");
        Run("add " + w + " SaveSession_PanelManager",
            "set " + w + " SaveSession_PanelManager.spinnerLabel #" + w + "/Spinner/Label:UILabel",
            "set " + w + " SaveSession_PanelManager.errorLabel #" + w + "/Error/Label:UILabel",
            "set " + w + " SaveSession_PanelManager.confirmMessage #" + w + "/Confirm/Message:UILabel",
            "set " + w + " SaveSession_PanelManager.confirm_OKBtnLabel #" + w + "/Confirm/OK/Label:UILabel",
            "set " + w + " SaveSession_PanelManager.confirm_CancelBtnLabel #" + w + "/Confirm/Cancel/Label:UILabel",
            "set " + w + " SaveSession_PanelManager.webBtn #" + w + "/Tabs/Web:UIButton",
            "set " + w + " SaveSession_PanelManager.localBtn #" + w + "/Tabs/Local:UIButton",
            "prefab " + w + " Prefabs/SaveAs",
            "set \"UI Root/FocusMenu\" FocusMenuManager.saveAsPanel #" + w);
    }

    /// <summary>The file the S3 stand-in keeps for an object key of the sessions bucket.</summary>
    protected string S3Object(string key)
    {
        return Path.Combine(new[] { dataFolder, "web", "s3.service-host.example", "ca-user-sessions" }.Concat(key.Split('/')).ToArray());
    }

    /// <summary>Save As, the Web tab, the title and description typed, Save.</summary>
    protected void SaveToCloud(string title, string description)
    {
        Run("send Toolbar/SaveAs OnClick", "wait 1", "send \"" + SaveAs + "/Tabs/Web\" OnClick", "frames 1");
        Get<UIInput>(SaveAs + "/Web/Title").value = title;
        Get<UIInput>(SaveAs + "/Web/Description").value = description;
        Run("send \"" + SaveAs + "/Web/Save\" OnClick", "wait 3");
    }

    /// <summary>The rows of the cloud list of the open-session window, by title.</summary>
    protected Dictionary<string, GameObject> WebRows(string list = Window + "/User/List/Table")
    {
        var rows = new Dictionary<string, GameObject>();
        foreach (Transform t in Find(list).transform)
            if (t.gameObject.activeSelf) rows[t.GetComponent<DirectoryItem_Web>().title + (rows.ContainsKey(t.GetComponent<DirectoryItem_Web>().title) ? "'" : "")] = t.gameObject;
        return rows;
    }

    protected string WebRow(string title) { return "\"" + Window + "/User/List/Table/" + WebRows()[title].name + "\""; }

    /// <summary>The rows of the local file list, by the name they show.</summary>
    protected Dictionary<string, GameObject> FileRows()
    {
        var rows = new Dictionary<string, GameObject>();
        foreach (Transform t in Find(LocalList).transform)
            if (t.gameObject.activeSelf) rows[t.GetComponent<OpenSessionDirectoryItem>().label.text] = t.gameObject;
        return rows;
    }

    /// <summary>The host path of the local file list's row showing that name.</summary>
    protected string FileRow(string name) { return "\"" + LocalList + "/" + FileRows()[name].name + "\""; }

    /// <summary>The unsaved-changes guard of the scene with its window (a prefab it puts in the focus menu): Save posts
    /// "ClickOnSaveSession", Continue "ClickContinueWithoutSave", Cancel "ClickUnsavedChangesCancel".</summary>
    protected void UnsavedGuard()
    {
        Run("new Prefabs/Unsaved/Message", "add Prefabs/Unsaved UIPanel", "add Prefabs/Unsaved FocusMenuTransition", "add Prefabs/Unsaved/Message UILabel");
        foreach (string b in new[] { "Save:OnSaveSession", "Continue:ContinueWithoutSave", "Cancel:UnsavedChangesCancel" })
        {
            string path = "Prefabs/Unsaved/" + b.Split(':')[0];
            Run("new " + path, "add " + path + " BoxCollider", "add " + path + " PostInputNotification",
                "set " + path + " PostInputNotification.appendMessageWith " + b.Split(':')[1]);
        }
        Run("prefab Prefabs/Unsaved Prefabs/Unsaved",
            "new Unsaved", "add Unsaved UnsavedController", "set Unsaved UnsavedController.UnsavedChangesWindow #Prefabs/Unsaved");
    }

    /// <summary>The whole scene: objects, notes, callouts, landmarks, slides, the save buttons and the unsaved guard, woken up.</summary>
    protected void FullScene()
    {
        Scene();
        SaveButtons();
        UnsavedGuard();
        Notes();
        Callouts();
        Landmarks();
        Slides();
        Bones();
        // the new session's camera frames the objects over two seconds
        Run("wait 2.5");
    }

    /// <summary>Whether an object is at that path (active or not).</summary>
    protected static bool Exists(string path)
    {
        try { return Find(path) != null; }
        catch (System.ArgumentException) { return false; }
    }

    protected GameObject Object(string id) { return Find("AnatomyRoot/Model/" + id.Split('\t')[1]); }

    protected static List<Note> ShownNotes()
    {
        var notes = new List<Note>();
        foreach (Transform t in GameObject.FindWithTag("NoteRoot").transform)
            if (t.GetComponent<Note>() != null && t.gameObject.activeInHierarchy) notes.Add(t.GetComponent<Note>());
        return notes;
    }

    protected List<Callout> ShownCallouts(string id)
    {
        return Object(id).GetComponentsInChildren<Callout>().ToList();
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + " but was " + actual);
    }

    protected static void NearColor(Color expected, Color actual)
    {
        Assert.True(Vector4.Distance(expected, actual) < 0.002f, "expected " + expected + " but was " + actual);
    }

    /// <summary>What MakeLesson made is all shown again: both objects, Bone1 moved and turned and blue, Bone2 red with
    /// its callout, the note, the landmark, the title, and the slides (their guids).</summary>
    protected void AssertLessonShown(IEnumerable<System.Guid> slides)
    {
        Assert.True(Object(Bone1).activeSelf && Object(Bone2).activeSelf);
        Near(new Vector3(-1f, 2f, 0.5f), Object(Bone1).transform.localPosition);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), Object(Bone1).transform.localRotation) < 0.1f);
        Near(new Vector3(1f, 0f, 0f), Object(Bone2).transform.localPosition);
        NearColor(Color.blue, Object(Bone1).GetComponent<Renderer>().material.color);
        NearColor(Color.red, Object(Bone2).GetComponent<Renderer>().material.color);
        Note note = Assert.Single(ShownNotes());
        Assert.Equal("Look at the jaw", note.text);
        Callout callout = Assert.Single(ShownCallouts(Bone2));
        Assert.Equal("Nasal bone", callout.myInput.value);
        Landmark pin = Assert.Single(Object(Bone1).GetComponentsInChildren<Landmark>());
        Assert.Equal("Nasion", pin.label);
        Assert.Equal("Skull lesson", SessionManager.use.currentSessionTitle);
        Assert.Equal("Bones of the skull", SessionManager.use.currentSessionDiscription);
        Assert.Equal(slides.OrderBy(g => g), PresenterController.use.GetAllSlideData().Select(d => d.guid).OrderBy(g => g));
    }

    /// <summary>What a user makes in the editor (the move tool's, the inspector's, the note, callout and landmark tools'
    /// and the Save-As inputs' notifications and calls): Bone1 moved, turned and coloured blue, Bone2 coloured red, a
    /// note, a callout on Bone2, a landmark on Bone1, the title and description, and a second slide.</summary>
    protected void MakeLesson()
    {
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0.5f), Quaternion.Euler(0f, 90f, 0f)));
        AppearanceController.use.SetColor(Color.red, new List<GameObject> { Object(Bone2) });
        AppearanceController.use.SetColor(new Color(0f, 0f, 1f), new List<GameObject> { Object(Bone1) });
        Post("MakeNote", new NoteData { guid = System.Guid.NewGuid(), text = "Look at the jaw", viewportPosition = new Vector2(0.1f, 0.2f), fontSize = 24, backgroundColor = new Color(1, 1, 0, 0.5f) });
        Post("MakeCallout", new CalloutData { parentObjectID = Bone2, text = "Nasal bone", rootPosition = new Vector3(1, 0, -0.5f), rootRotation = Quaternion.identity, labelPosition = new Vector3(2, 1, -2f), labelRotation = Quaternion.identity });
        Post("RestoreLandmarks", new List<LandmarkData> { new LandmarkData { parentObjectID = Bone1, frame = 1, label = "Nasion", color = Color.green, localPosition = new Vector3(0.3f, 0.5f, -0.5f) } });
        Post("SetSessionTitle", "Skull lesson");
        Post("SetSessionDisc", "Bones of the skull");
        Run("wait 1");
        Post("ClickOnMakeNewSlide", 1);
        Run("wait 1");
    }
}
