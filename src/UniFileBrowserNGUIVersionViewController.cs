/*
 * Drives an NGUI file browser window as the view for UniFileBrowserModelLogic.use, which holds the
 * file list, path, file name and dialog mode. Menu handlers close any open window, call the
 * model's OpenFileWindow, SaveFileWindow or OpenFolderWindow with a callback defined here, and set
 * up the input, accept button and path popup for that mode. The public onFileBrowserLogic handlers
 * update the path popup, file name, accept button and confirm window, while button, popup and
 * input events pass user choices back to the model. Each path change destroys and recreates the
 * directory item objects, and a coroutine repositions the table on later frames. The selection
 * callbacks put a message into an OnGUI label that stays for 5 seconds and then fades out.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class UniFileBrowserNGUIVersionViewController : MonoBehaviour
{
    public GameObject worldCamControlsInfo;
    public GameObject windowFileBrowserGO;
    public GameObject windowFileBrowserLagPositionGO;
    public WindowAutoYawSN windowAutoYawController;
    public WindowDragTilt windowDragTiltController;

    public UILabel FileBrowserDialogHeaderLabel;
    public UIPopupListSN FileBrowserDialogPopupList;
    public UILabel inputHeader;
    public UILabel FileBrowserDialogTargetFileNameLabel;
    public UIInput FileBrowserDialogTargetFileNameInputLabel;
    public UIScrollView FileBrowserDialogDraggablePanel;
    public GameObject DirectoryListingItemsContainer;
    public GameObject DirectoryListingItemGO;
    public UITable directoryListingItemsTable;
    public UIButton FileBrowserDialog_Button_2_Accept;
    public UILabel FileBrowserDialogButttonAcceptLabel;

    public GameObject messageWindowGO;
    public UILabel  messageWindowHeaderLabel;
    public UILabel  messageWindowMessageLabel;
    public UILabel  messageWindowButton1Label;
    public UILabel  messageWindowButton2Label;

    /// <summary>
    /// Text drawn by OnGUI at the current alpha. Selection callbacks set it, and FadeAlpha lowers
    /// alpha and clears the text.
    /// </summary>
    private string message = string.Empty;
    private float alpha = 1f;
    /// <summary>
    /// Separator used to cut file names out of returned paths; Start switches it to a backslash on
    /// the Windows player and editor.
    /// </summary>
    private char pathChar = '/';

    // Window handling ------------------------------------------------------------------------------------------------------------
    private void setWindowFileBrowserActive(bool windowFileBrowserShouldBeActive)
    {
        windowFileBrowserGO.SetActive(windowFileBrowserShouldBeActive);

        // The browser window and worldCamControlsInfo are always shown in opposite states.
        worldCamControlsInfo.SetActive (!windowFileBrowserShouldBeActive);
    }
    /// <summary>
    /// Hides both windows, picks the separator, and subscribes to changes in the path popup and the
    /// file-name input.
    /// </summary>
    private void Start()
    {
        setWindowFileBrowserActive(false);

        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            pathChar = '\\';
        }

        messageWindowGO.SetActive(false);

        EventDelegate.Add(FileBrowserDialogPopupList.onChange, onPathPopupListSelectionChange);  

        EventDelegate.Add(FileBrowserDialogTargetFileNameInputLabel.onChange, onFileNameInputChange);
    }
    /// <summary>
    /// Each menu handler closes any open file window through the model before opening the requested
    /// mode.
    /// </summary>
    public void onMainMenu_Button_1_OpenClick()
    {
        onFileBrowserDialog_Button_1_CancelClick ();
        triggerOpenFilesDialog ();
    }

    public void onUIMainMenu_Button_2_SaveClick()
    {
        onFileBrowserDialog_Button_1_CancelClick ();
        triggerShowSaveFileDialog ();
    }

    public void onMainMenu_Button_3_OpenFolderClick()
    {
        onFileBrowserDialog_Button_1_CancelClick ();
        triggerShowOpenFolderDialog ();
    }

    public void onFileBrowserLogicShowConfirmMessageTriggered(MessageWindowOptions messageWindowOptions){

        messageWindowGO.SetActive(true);
        messageWindowHeaderLabel.text = messageWindowOptions.title;
        messageWindowMessageLabel.text = messageWindowOptions.msg;
        messageWindowButton1Label.text = messageWindowOptions.b1Text;
        messageWindowButton2Label.text = messageWindowOptions.b2Text;
    }
    public void onDirectoryListingItemClick(int incomingFileNumber)
    {
        UniFileBrowserModelLogic.use.onScrollViewButtonClick (incomingFileNumber);
    }
    /// <summary>
    /// Ignored unless the model's frameDone is true. Otherwise it sets the selected index, clears
    /// doubleClicked, triggers selection, then calls WaitForFrame and sets messageWindowDelay, in
    /// that order.
    /// </summary>
    public void onDirectoryListingItemDoubleClick(int incomingFileNumber)
    {
        if (UniFileBrowserModelLogic.use.frameDone) {
            UniFileBrowserModelLogic.use.selectedFileNumber = incomingFileNumber;
            UniFileBrowserModelLogic.use.doubleClicked = false;
            UniFileBrowserModelLogic.use.triggerSelectFile ();
            UniFileBrowserModelLogic.use.WaitForFrame ();
            UniFileBrowserModelLogic.use.messageWindowDelay = true;
        }
    }

    /// <summary>
    /// Both message buttons hide the window and report the choice to the model: false for cancel,
    /// true for accept.
    /// </summary>
    public void onMessageWindow_Button_1_CancelClick()
    {
        messageWindowGO.SetActive(false);
        UniFileBrowserModelLogic.use.CloseMessageWindow(false);
    }
    public void onMessageWindow_Button_2_AcceptClick()
    {
        messageWindowGO.SetActive(false);
        UniFileBrowserModelLogic.use.CloseMessageWindow(true);
    }
    public void onFileBrowserDialog_Button_1_CancelClick()
    {
        UniFileBrowserModelLogic.use.CloseFileWindow ();
    }

    public void onFileBrowserDialog_Button_2_AcceptClick()
    {
        // In Directory mode, accept selects the current folder; in every other mode it triggers
        // file selection.
        if (UniFileBrowserModelLogic.use.fileType == UniFileBrowserModelLogic.FileType.Directory) 
        {
            UniFileBrowserModelLogic.use.openFolderSelectFolder ();
        }
        else
        {
            UniFileBrowserModelLogic.use.triggerSelectFile ();
        }

    }

    public void onFileBrowserCloseWindowTriggered()
    {
        setWindowFileBrowserActive (false);
    }
    private void onPathPopupListSelectionChange()
    {
        int selection = UIPopupListSN.current.valueIndex;

        // Index 0 is ignored, as is any choice while the browser is limited to its initial folder.
        // For example, picking the third entry (index 2) calls BuildPathList(2, true).
        if (selection > 0 && (UniFileBrowserModelLogic.use.limitToInitialFolder == false))
        {
            UniFileBrowserModelLogic.use.BuildPathList (selection, true);
        }
    }
    private void onFileNameInputChange()
    {
        string incFileName = UIInput.current.value;

        // Called on every input change with the typed name, passing false as the second argument.
        UniFileBrowserModelLogic.use.setFileName (incFileName, false);
    }

    public void onFileBrowserAcceptButtonEnabledToggled(bool shouldBeEnabled)
    {
        setAcceptButtonEnabled (shouldBeEnabled);
    }
    public void onFileBrowserLogicPathListChanged()
    {
        onPathListChanged ();
    }
    public void onFileBrowserLogicFileNameChanged(string newFileName)
    {
        // Writes the same name to both the editable input and the read-only label.
        FileBrowserDialogTargetFileNameInputLabel.text = FileBrowserDialogTargetFileNameLabel.text = newFileName;
    }
    public void onFileBrowserLogicFilePathChanged()
    {
        // Rebuilds the popup items as a copy of the model's path list, shown with element 0 as the
        // current text. A null or empty list leaves the popup empty and its text unchanged.
        FileBrowserDialogPopupList.items.Clear ();
        List<string> pathList = UniFileBrowserModelLogic.use.getFilePath();

        List<string> newPathList = new List<string>();
        if (pathList != null && pathList.Count>0) {
            for (int iPath = 0; iPath < pathList.Count; iPath++) {
                newPathList.Add(pathList[iPath]);
            }
        }

        FileBrowserDialogPopupList.items = newPathList;

        if (FileBrowserDialogPopupList.items != null && FileBrowserDialogPopupList.items.Count > 0)
        {
            FileBrowserDialogPopupList.textLabel.text = FileBrowserDialogPopupList.items[0];
        }
    }
    /// <summary>
    /// Refreshes the path popup first, then rebuilds the directory listing.
    /// </summary>
    private void onPathListChanged()
    {
        onFileBrowserLogicFilePathChanged();

        updateDirectoryDisplay();
    }

    private void setAcceptButtonLabel(string labelText)
    {
        FileBrowserDialogButttonAcceptLabel.text = labelText;
    }
    public void onFileBrowserLogicChangeAcceptButtonText(string labelText)
    {
        setAcceptButtonLabel (labelText);
    }
    private void triggerOpenFilesDialog()
    {
        // Multi-select mode uses the OpenFiles callback; otherwise OpenFile is used.
        if (UniFileBrowserModelLogic.use.allowMultiSelect)
        {
            UniFileBrowserModelLogic.use.OpenFileWindow(OpenFiles);
        }
        else
        {
            UniFileBrowserModelLogic.use.OpenFileWindow(OpenFile);
        }
        FileBrowserDialogTargetFileNameInputLabel.gameObject.SetActive (true);
        inputHeader.gameObject.SetActive (true);
        inputHeader.text = "Open file:";

        setAcceptButtonLabel ("Open");

        showNGUIWindowContent ();

        FileBrowserDialogTargetFileNameLabel.gameObject.SetActive (true);
        // In open mode, the read-only label shows the name and the input's own text is hidden.
        // Accept stays disabled until onFileBrowserAcceptButtonEnabledToggled enables it.
        FileBrowserDialogTargetFileNameInputLabel.label.enabled = false;

        setAcceptButtonEnabled (false);

        FileBrowserDialogPopupList.gameObject.SetActive (UniFileBrowserModelLogic.use.limitToInitialFolder == false);
    }

    /// <summary>
    /// Save mode shows the input, selected for typing, and hides the read-only label. Accept is set
    /// enabled and then disabled at the end, so it ends up disabled.
    /// </summary>
    private void triggerShowSaveFileDialog()
    {
        UniFileBrowserModelLogic.use.SaveFileWindow(SaveFile);

        showNGUIWindowContent ();

        FileBrowserDialogTargetFileNameInputLabel.gameObject.SetActive (true);
        inputHeader.gameObject.SetActive (true);
        inputHeader.text = "Save as:";

        setAcceptButtonLabel ("Save");
        FileBrowserDialogTargetFileNameInputLabel.isSelected = true;

        FileBrowserDialogTargetFileNameLabel.gameObject.SetActive (false);
        FileBrowserDialogTargetFileNameInputLabel.label.enabled = true;

        FileBrowserDialog_Button_2_Accept.enabled = true;
        FileBrowserDialog_Button_2_Accept.isEnabled = true;

        setAcceptButtonEnabled (true);

        FileBrowserDialogPopupList.gameObject.SetActive (UniFileBrowserModelLogic.use.limitToInitialFolder == false);

        setAcceptButtonEnabled (false);
    }

    /// <summary>
    /// Folder mode hides the file-name input and its header; accept is labelled Select and starts
    /// enabled.
    /// </summary>
    private void triggerShowOpenFolderDialog()
    {
        UniFileBrowserModelLogic.use.OpenFolderWindow(true,OpenFolder);

        showNGUIWindowContent ();

        FileBrowserDialogTargetFileNameInputLabel.gameObject.SetActive (false);

        inputHeader.gameObject.SetActive (false);

        setAcceptButtonLabel ("Select");
        FileBrowserDialogTargetFileNameInputLabel.isSelected = true;

        FileBrowserDialogTargetFileNameLabel.gameObject.SetActive (false);
        FileBrowserDialogTargetFileNameInputLabel.label.enabled = true;

        setAcceptButtonEnabled (true);

        FileBrowserDialogPopupList.gameObject.SetActive (UniFileBrowserModelLogic.use.limitToInitialFolder == false);
    }

    /// <summary>
    /// Sets the interactive state, keeps the component enabled, then turns the GameObject off and
    /// on so that its OnDisable and OnEnable run.
    /// </summary>
    private void setAcceptButtonEnabled(bool newVal)
    {
        FileBrowserDialog_Button_2_Accept.isEnabled = newVal;

        FileBrowserDialog_Button_2_Accept.enabled = true;

        FileBrowserDialog_Button_2_Accept.gameObject.SetActive (false);
        FileBrowserDialog_Button_2_Accept.gameObject.SetActive (true);
    }

    private void showNGUIWindowContent()
    {
        // The drag-tilt and auto-yaw controllers are switched off while the window and lag
        // positions and the tilt rotation are zeroed, then restored to their earlier enabled
        // states.
        bool dragTiltEnabled = windowDragTiltController.enabled;
        windowDragTiltController.enabled = false;
        bool autoYawEnabled = windowAutoYawController.enabled;
        windowAutoYawController.enabled = false;
        windowFileBrowserGO.transform.localPosition = new Vector3(0f, 0f, 0f);
        windowFileBrowserLagPositionGO.transform.localPosition = new Vector3(0f, 0f, 0f);
        windowDragTiltController.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        windowDragTiltController.enabled = dragTiltEnabled;
        windowAutoYawController.enabled = autoYawEnabled;

        FileBrowserDialogTargetFileNameInputLabel.text = string.Empty;

        // The title and file name come from the model, so the mode-setting call on the model must
        // run before this method.
        FileBrowserDialogHeaderLabel.text = UniFileBrowserModelLogic.use.windowTitle;

        onPathListChanged ();

        FileBrowserDialogDraggablePanel.ResetPosition();

        FileBrowserDialogTargetFileNameInputLabel.label.text = UniFileBrowserModelLogic.use.getFileName ();

        setWindowFileBrowserActive (true);
    }

    /// <summary>
    /// Rebuilds the listing from fileDisplayList by removing every old item and creating one new
    /// item per entry.
    /// </summary>
    private void updateDirectoryDisplay()
    {
        int targetFileListLength = UniFileBrowserModelLogic.use.fileDisplayList.Length;
        int currentFileListLength = DirectoryListingItemsContainer.transform.childCount;

        Transform[] childListGOAlphabeticalSort;
        childListGOAlphabeticalSort = DirectoryListingItemsContainer.GetComponentsInChildren<Transform>(true); // gets inactive children

        for (int i = 0; i <  childListGOAlphabeticalSort.Length; i++) {
            if (childListGOAlphabeticalSort[i].transform.parent == DirectoryListingItemsContainer.transform)
            {
                // Unparenting before Destroy matters because Destroy takes effect only at the end
                // of the frame; without it, the second GetComponentsInChildren call would still
                // find the old items.
                childListGOAlphabeticalSort[i].transform.parent = null;
                Destroy(childListGOAlphabeticalSort [i].gameObject);
            }
        }
        // Zero because every child was just removed, so exactly targetFileListLength items get
        // added.
        currentFileListLength = 0;
        if ( targetFileListLength > currentFileListLength )
        {
            int addNumIWouldNeed = targetFileListLength - currentFileListLength;
            for (int i = 0; i < addNumIWouldNeed; i++) {
                if (DirectoryListingItemsContainer && DirectoryListingItemGO) {
                    NGUITools.AddChild (DirectoryListingItemsContainer, DirectoryListingItemGO);
                }
            }
        }


        // The result also contains the container itself and any grandchildren, so the parent
        // checks below keep only direct items.
        childListGOAlphabeticalSort = DirectoryListingItemsContainer.GetComponentsInChildren<Transform>(true);
        int totalChildren = 0;
        int direcortyListItemIndex = -1;
        //Change all names before sorting
        int iDirTransform = 0;
        for (int i = 0; i < childListGOAlphabeticalSort.Length; i++) {
            if (childListGOAlphabeticalSort[i].transform.parent == DirectoryListingItemsContainer.transform)
            {
                iDirTransform++;
                // Names are compared as strings when ordered below. With 12 items the order is
                // dirListItem_1, dirListItem_10, dirListItem_11, dirListItem_12, dirListItem_2 and
                // so on, so the object named dirListItem_10 receives index 1.
                childListGOAlphabeticalSort[i].gameObject.name = "dirListItem_" + iDirTransform;
            }
        }
        foreach (Transform child in childListGOAlphabeticalSort.OrderBy(t => t.name))
        {
            if (child.transform.parent == DirectoryListingItemsContainer.transform) // just checking children one level below in hierarchy
            {
                totalChildren ++;
                direcortyListItemIndex++;
                // Items past the end of the list are deactivated. The others get their label text,
                // their index, and this GameObject as the double-click listener.
                if ( direcortyListItemIndex < targetFileListLength ) {
                    GUIContent thisFileGUIContent = UniFileBrowserModelLogic.use.fileDisplayList[direcortyListItemIndex];
                    if (totalChildren > targetFileListLength) {
                        child.gameObject.SetActive (false);
                    }
                    else {
                        child.gameObject.SetActive(true);
                        DirectoryDisplayListItemInfo directoryDisplayListItemInfo = child.GetComponent<DirectoryDisplayListItemInfo>();
                        directoryDisplayListItemInfo.label.text = thisFileGUIContent.text;
                        directoryDisplayListItemInfo.index = direcortyListItemIndex;
                        // Each entry needs a non-null image, whose name is used as the sprite
                        // name.
                        directoryDisplayListItemInfo.iconSprite.spriteName = thisFileGUIContent.image.name;
                        directoryDisplayListItemInfo.doubleClickEventListener = this.gameObject;
                    }
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        StartCoroutine (updateHOuterTableLayout());
    }

    /// <summary>
    /// Waits one frame so the new items exist and the destroyed ones are gone before the table
    /// repositions, then one more frame before resetting the scroll position.
    /// </summary>
    private IEnumerator updateHOuterTableLayout(){
        yield return 0;

        directoryListingItemsTable.repositionNow  = true;

        yield return 0;

        FileBrowserDialogDraggablePanel.ResetPosition ();
    }

    void OnGUI()
    {
        // GUI.color is shared by all OnGUI drawing, so alpha is set to 1 again after drawing the
        // label.
        Color c = GUI.color;
        c.a = alpha;
        GUI.color = c;
        GUI.Label(new Rect(60, Screen.height - 140, 600, 1000), message);

        c.a = 1;
        GUI.color = c;
    }

    void OpenFile(string pathToFile)
    {
       
        // LastIndexOf returns -1 when there is no separator, so the whole path is kept. For
        // "/tmp/a.txt", lastSlash is 4 and Substring(5, 5) gives "a.txt".
        int lastSlash = pathToFile.LastIndexOf(pathChar);
        message = "You selected file: " + pathToFile.Substring(lastSlash + 1, pathToFile.Length - lastSlash - 1);
        Fade();
    }

    void OpenFiles(string[] pathsToFiles)
    {
        message = "You selected these files:\n";

        for (int i = 0; i < pathsToFiles.Length; i++)
        {
            int lastSlash = pathsToFiles[i].LastIndexOf(pathChar);
            // Each selected file name is added on its own line.
            message += pathsToFiles[i].Substring(lastSlash + 1, pathsToFiles[i].Length - lastSlash - 1) + "\n";
        }

        Fade();
    }

    void SaveFile(string pathToFile)
    {
        int lastSlash = pathToFile.LastIndexOf(pathChar);
        message = "You're saving file: " + pathToFile.Substring(lastSlash + 1, pathToFile.Length - lastSlash - 1);
        Fade();
    }

    void OpenFolder(string pathToFolder)
    {
        message = "You selected folder: " + pathToFolder;
        Fade();
    }

    void Fade()
    {
        // Stopping the coroutine by name works because it was started by name, so a new message
        // restarts the full 5-second hold.
        StopCoroutine("FadeAlpha");
        StartCoroutine("FadeAlpha");
    }

    /// <summary>
    /// Holds alpha at 1 for 5 seconds, then lowers it by deltaTime/4 each frame, reaching 0 after
    /// about 4 seconds, and finally clears the message.
    /// </summary>
    IEnumerator FadeAlpha()
    {
        alpha = 1f;
        yield return new WaitForSeconds(5f);
        alpha = 1f;

        while (alpha > 0f)
        {
            yield return null;
            alpha -= Time.deltaTime / 4;
        }

        message = string.Empty;
    }
}
