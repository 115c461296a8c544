/*
 * Lists one folder of the local disk at a time and turns row clicks, typed names and accept
 * presses into a path handed to the caller's callback. SetPath or a path-bar click sets filePath,
 * and BuildPathList reads that folder into one display list (folders, then files, then drives) and
 * pushes the change to the view and the event handler. The selection fields then decide what
 * triggerSelectFile or openFolderSelectFolder hand back. A caller sets the path and filters first,
 * then opens a window with its callback, since opening a window is what reads the folder. Double
 * clicks are detected on click, carried out in LateUpdate and followed by a one-frame guard.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The logic half of Starscene's UniFileBrowser, split from its OnGUI window: it lists the current folder with System.IO,
/// keeps the path list, the selection and the file name, and hands the chosen path to the caller. What changes is told to
/// the NGUI view (UniFileBrowserNGUIVersionViewController) through its public callbacks and to everyone else as
/// NotificationCenter messages through CA_UFB_EventHandler.
/// </summary>
public class UniFileBrowserModelLogic : SpawnedSingleton
{
    private static UniFileBrowserModelLogic _use;
    public static UniFileBrowserModelLogic use
    {
        get
        {
            // Lazily created: if no instance has registered itself in Awake yet, one is added to
            // rootGO; while rootGO is null the getter returns null.
            if (!_use)
            {
                if (rootGO == null)
                    return null;
                _use = rootGO.AddComponent<UniFileBrowserModelLogic>();
            }
            return _use;
        }
    }

    public enum FileType { Open, Save, Directory }

    /// <summary>
    /// The filter and multi-select settings are read on every folder read and click, so a caller
    /// sets them before opening a window.
    /// </summary>
    public bool filterFiles = false;
    public string[] filterFileExtensions = new string[0];
    public bool allowMultiSelect = false;
    public bool limitToInitialFolder = false;
    public string windowTitle = string.Empty;

    public Texture driveIcon;
    public Texture folderIcon;
    public Texture fileIcon;

    public FileType fileType = FileType.Open;
    public string filePath = string.Empty;
    /// <summary>
    /// One row per folder, file and drive, in that order; every row index used below
    /// (selectedFileNumber, selectedFiles) points into this array.
    /// </summary>
    public GUIContent[] fileDisplayList = new GUIContent[0];

    /// <summary>
    /// -1 means no row is selected.
    /// </summary>
    public int selectedFileNumber = -1;
    /// <summary>
    /// False for the one frame after a double click is carried out, so clicks in that frame can't
    /// start another double click.
    /// </summary>
    public bool frameDone = true;
    public bool doubleClicked = false;
    /// <summary>
    /// While true, CloseMessageWindow ignores calls, so the click that just carried out a double
    /// click can't also close a message that click opened.
    /// </summary>
    public bool messageWindowDelay = false;
    /// <summary>
    /// False once the user types a name different from the current one, so the typed name wins over
    /// the selected row.
    /// </summary>
    public bool useSelectedFile = true;

    private const float doubleClickTime = 0.5f;

    private char pathChar = '/';
    private string fileName = string.Empty;
    /// <summary>
    /// Current folder first and root last; see BuildPathList.
    /// </summary>
    private List<string> pathList = new List<string>();
    private string[] dirList = new string[0];
    private string[] fileList = new string[0];
    private string[] driveList = new string[0];
    private List<int> selectedFiles = new List<int>();
    private float lastClickTime = -1f;

    private bool windowOpen = false;
    private bool messageWindowOpen = false;
    private bool showFilesInFolderWindow = true;
    /// <summary>
    /// The existing file a Save waits to replace until its confirm message is accepted.
    /// </summary>
    private string pathToConfirm = null;

    private Action<string> sendFileSelected;
    private Action<string[]> sendFilesSelected;
    private Action<string> sendFolderSelected;

    private CA_UFB_EventHandler eventHandler;
    private UniFileBrowserNGUIVersionViewController _view;

    private UniFileBrowserNGUIVersionViewController view
    {
        get
        {
            if (!_view)
            {
                _view = FindObjectOfType<UniFileBrowserNGUIVersionViewController>();
            }
            return _view;
        }
    }

    private void Awake()
    {
        // Only the first instance registers itself; a later one leaves use pointing at the first.
        if (!_use)
        {
            _use = this;
        }

        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            pathChar = '\\';
        }

        if (driveIcon == null) driveIcon = Resources.Load<Texture>("UniFileBrowser/driveIcon");
        if (folderIcon == null) folderIcon = Resources.Load<Texture>("UniFileBrowser/folderIcon");
        if (fileIcon == null) fileIcon = Resources.Load<Texture>("UniFileBrowser/fileIcon");

        eventHandler = GetComponent<CA_UFB_EventHandler>();
        if (eventHandler == null)
        {
            eventHandler = gameObject.AddComponent<CA_UFB_EventHandler>();
        }

        // Only sets the start folder; the folder is read when a window opens.
        SetPath(Application.dataPath);
    }

    private void LateUpdate()
    {
        //  a second click on the same row that nobody handled as a double click yet
        if (doubleClicked && frameDone)
        {
            doubleClicked = false;
            triggerSelectFile();
            WaitForFrame();
            messageWindowDelay = true;
        }
    }

    // Paths ------------------------------------------------------------------------------------------------------------------------
    public void SetPath(string newPath)
    {
        if (string.IsNullOrEmpty(newPath))
        {
            return;
        }
        // GetFullPath makes the path absolute; the trailing separator is then ensured so that file
        // names can be appended directly, e.g. "C:\Users\a" becomes "C:\Users\a\" with pathList
        // ["a", "Users", "C:\"].
        filePath = Path.GetFullPath(newPath);
        if (filePath[filePath.Length - 1] != pathChar)
        {
            filePath += pathChar;
        }
        pathList = SplitPath(filePath);
    }

    public List<string> getFilePath()
    {
        return new List<string>(pathList);
    }

    //  pathList holds the current folder first and the root last; choosing entry n goes up n folders.
    public void BuildPathList(int pathEntry, bool readFolder)
    {
        if (pathEntry > 0 && pathEntry < pathList.Count && !limitToInitialFolder)
        {
            // Rebuilds the path from the root down to the chosen entry: with pathList ["a",
            // "Users", "C:\"] and pathEntry 1, the root "C:\" plus "Users\" gives "C:\Users\".
            // Entry 0, an index out of range, or limitToInitialFolder keeps filePath as it is.
            string newPath = pathList[pathList.Count - 1];
            for (int i = pathList.Count - 2; i >= pathEntry; i--)
            {
                newPath += pathList[i] + pathChar;
            }
            filePath = newPath;
            ClearSelection();
        }
        pathList = SplitPath(filePath);

        string error = null;
        // With readFolder false only the path list and the notifications are refreshed; the rows
        // stay as they were.
        if (readFolder)
        {
            error = GetCurrentFileList();
        }

        if (view != null) view.onFileBrowserLogicPathListChanged();
        eventHandler.PostPathListHasChanged();
        UpdateAcceptButton();

        // The error is shown after the view has been told of the emptied list, so the message
        // appears over the updated browser.
        if (error != null)
        {
            ShowError(error);
        }
    }

    private List<string> SplitPath(string path)
    {
        string root = Path.GetPathRoot(path);
        if (string.IsNullOrEmpty(root))
        {
            // A path without a root still gets a last entry, so the root entry that BuildPathList
            // starts from is never missing.
            root = pathChar.ToString();
        }
        // Math.Min guards a path shorter than its root; splitting on both separators and dropping
        // empties turns "/home/u/" into ["home", "u"], which the loop below reverses to ["u",
        // "home", "/"].
        string[] folders = path.Substring(Math.Min(root.Length, path.Length)).Split(new char[] { pathChar, '/' }, StringSplitOptions.RemoveEmptyEntries);

        List<string> list = new List<string>();
        for (int i = folders.Length - 1; i >= 0; i--)
        {
            list.Add(folders[i]);
        }
        list.Add(root);
        return list;
    }

    //  fills dirList, fileList, driveList and fileDisplayList from filePath; returns the error text if the folder can't be read
    private string GetCurrentFileList()
    {
        eventHandler.ShowSpinner("Reading folder...");

        List<string> dirs = new List<string>();
        List<string> files = new List<string>();
        List<string> drives = new List<string>();
        string error = null;
        try
        {
            DirectoryInfo folder = new DirectoryInfo(filePath);
            if (!limitToInitialFolder)
            {
                // Hidden folders and files are skipped; with limitToInitialFolder neither
                // subfolders nor drives are listed, so the user can't leave the folder.
                foreach (DirectoryInfo dir in folder.GetDirectories())
                {
                    if ((dir.Attributes & FileAttributes.Hidden) == 0)
                    {
                        dirs.Add(dir.Name);
                    }
                }
            }
            // A folder window shows files only if its opener asked for them, and clicking them
            // still never selects a file there.
            if (fileType != FileType.Directory || showFilesInFolderWindow)
            {
                foreach (FileInfo file in folder.GetFiles())
                {
                    if ((file.Attributes & FileAttributes.Hidden) == 0 && PassesFilter(file.Name))
                    {
                        files.Add(file.Name);
                    }
                }
            }
            if (!limitToInitialFolder)
            {
                drives = GetDrives();
            }
        }
        catch (Exception e)
        {
            // Any failure empties all three lists, so the browser shows an empty folder rather
            // than a partial one, and the message goes back to BuildPathList.
            error = e.Message;
            dirs.Clear();
            files.Clear();
            drives.Clear();
        }
        dirs.Sort(StringComparer.OrdinalIgnoreCase);
        files.Sort(StringComparer.OrdinalIgnoreCase);

        dirList = dirs.ToArray();
        fileList = files.ToArray();
        driveList = drives.ToArray();

        fileDisplayList = new GUIContent[dirList.Length + fileList.Length + driveList.Length];
        int n = 0;
        foreach (string dir in dirList)
        {
            fileDisplayList[n++] = new GUIContent(dir, folderIcon);
        }
        foreach (string file in fileList)
        {
            fileDisplayList[n++] = new GUIContent(file, fileIcon);
        }
        foreach (string drive in driveList)
        {
            // Shows a drive by its last name, e.g. "/Volumes/Disk/" as "Disk"; when nothing is
            // left, the whole drive string is shown.
            string driveName = Path.GetFileName(drive.TrimEnd(pathChar));
            fileDisplayList[n++] = new GUIContent(string.IsNullOrEmpty(driveName) ? drive : driveName, driveIcon);
        }

        eventHandler.HideSpinner();
        return error;
    }

    private List<string> GetDrives()
    {
        List<string> drives = new List<string>();
        if (pathChar == '\\')
        {
            // Windows lists logical drives, macOS the entries of /Volumes with a separator added;
            // on other platforms no drives are listed.
            drives.AddRange(Directory.GetLogicalDrives());
        }
        else if ((Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) &&
                 Directory.Exists("/Volumes"))
        {
            foreach (string volume in Directory.GetDirectories("/Volumes"))
            {
                drives.Add(volume + pathChar);
            }
        }
        return drives;
    }

    private bool PassesFilter(string name)
    {
        if (!filterFiles || filterFileExtensions == null || filterFileExtensions.Length == 0)
        {
            return true;
        }
        // Filters match with or without a leading dot and ignore case, so ".cas" and "cas" both
        // accept "a.CAS"; with filtering off or no filters every file passes.
        string extension = Path.GetExtension(name).TrimStart('.');
        foreach (string filter in filterFileExtensions)
        {
            if (filter != null && string.Equals(filter.TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsFile(int fileNumber)
    {
        // With 2 folders, 3 files and 1 drive, rows 0-1 are folders, 2-4 files and 5 the drive.
        return fileNumber >= dirList.Length && fileNumber < dirList.Length + fileList.Length;
    }

    private bool IsFolderOrDrive(int fileNumber)
    {
        return fileNumber >= 0 && fileNumber < fileDisplayList.Length && !IsFile(fileNumber);
    }

    private string FolderPath(int fileNumber)
    {
        // Only called for folder or drive rows; with the counts above, row 5 maps to driveList[5 -
        // 2 - 3] = driveList[0].
        if (fileNumber < dirList.Length)
        {
            return filePath + dirList[fileNumber] + pathChar;
        }
        string drive = driveList[fileNumber - dirList.Length - fileList.Length];
        return drive[drive.Length - 1] == pathChar ? drive : drive + pathChar;
    }

    // Opening and closing ----------------------------------------------------------------------------------------------------------
    public void OpenFileWindow(Action<string> fileSelected)
    {
        // Which callback is set decides the mode: the string[] overload makes multi-select
        // possible and gets every chosen path at once.
        sendFileSelected = fileSelected;
        sendFilesSelected = null;
        ShowFileWindow(FileType.Open, "Open file");
    }

    public void OpenFileWindow(Action<string[]> filesSelected)
    {
        sendFileSelected = null;
        sendFilesSelected = filesSelected;
        ShowFileWindow(FileType.Open, "Open files");
    }

    public void SaveFileWindow(Action<string> fileSelected)
    {
        sendFileSelected = fileSelected;
        sendFilesSelected = null;
        ShowFileWindow(FileType.Save, "Save file");
    }

    public void OpenFolderWindow(bool showFiles, Action<string> folderSelected)
    {
        sendFolderSelected = folderSelected;
        showFilesInFolderWindow = showFiles;
        ShowFileWindow(FileType.Directory, "Select folder");
    }

    private void ShowFileWindow(FileType type, string title)
    {
        fileType = type;
        windowTitle = title;
        windowOpen = true;
        messageWindowOpen = false;
        fileName = string.Empty;
        ClearSelection();

        // Entry 0 keeps filePath, so the window opens in the folder set by SetPath or left from
        // its last use.
        BuildPathList(0, true);
    }

    public void CloseFileWindow()
    {
        windowOpen = false;
        messageWindowOpen = false;
        ClearSelection();

        // The callbacks stay set; only the window state and the selection are reset.
        if (view != null) view.onFileBrowserCloseWindowTriggered();
    }

    private void ClearSelection()
    {
        selectedFileNumber = -1;
        selectedFiles.Clear();
        useSelectedFile = true;
        doubleClicked = false;
        pathToConfirm = null;
    }

    // Messages ---------------------------------------------------------------------------------------------------------------------
    private void ShowError(string message)
    {
        Debug.Log("UniFileBrowserModelLogic: " + message);
        // Both buttons read OK and pathToConfirm stays empty, so either answer only closes the
        // message.
        messageWindowOpen = true;

        MessageWindowOptions options = new MessageWindowOptions();
        options.title = "Error";
        options.msg = message;
        options.b1Text = "OK";
        options.b2Text = "OK";
        if (view != null) view.onFileBrowserLogicShowConfirmMessageTriggered(options);
        eventHandler.PostFileBrowserError(message);
    }

    private void ShowConfirmMessage(MessageWindowOptions options)
    {
        messageWindowOpen = true;
        if (view != null) view.onFileBrowserLogicShowConfirmMessageTriggered(options);
        eventHandler.PostFileBrowserConfirmWindow(options);
    }

    //  accepting a confirm message carries out what waited for it (replacing a file); an error message only closes
    public void CloseMessageWindow(bool accepted)
    {
        if (messageWindowDelay || !messageWindowOpen)
        {
            return;
        }
        messageWindowOpen = false;

        // pathToConfirm is cleared before the file is sent, so a repeated call can't send the same
        // path twice.
        string path = pathToConfirm;
        pathToConfirm = null;
        if (accepted && path != null)
        {
            SendFile(path);
        }
    }

    // Selection --------------------------------------------------------------------------------------------------------------------
    public void onScrollViewButtonClick(int fileNumber)
    {
        if (!windowOpen || fileNumber < 0 || fileNumber >= fileDisplayList.Length)
        {
            return;
        }
        // Checked against the row selected before this click: clicking row 3 at 10.0 s and again
        // at 10.3 s is a double click, at 10.6 s it is not (0.6 s > 0.5 s).
        doubleClicked = frameDone && fileNumber == selectedFileNumber && Time.realtimeSinceStartup - lastClickTime <= doubleClickTime;
        lastClickTime = Time.realtimeSinceStartup;

        int lastFileNumber = selectedFileNumber;
        selectedFileNumber = fileNumber;
        useSelectedFile = true;
        pathToConfirm = null;

        if (IsFile(fileNumber))
        {
            if (allowMultiSelect && sendFilesSelected != null)
            {
                SelectFiles(fileNumber, lastFileNumber);
            }
            setFileName(fileDisplayList[fileNumber].text, true);
        }
        else
        {
            // A folder or drive row drops any file multi-selection; the typed or last file name
            // stays.
            selectedFiles.Clear();
            UpdateAcceptButton();
        }
    }

    //  ctrl (command) adds or removes a file, shift takes the files between the last click and this one
    private void SelectFiles(int fileNumber, int lastFileNumber)
    {
        if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && IsFile(lastFileNumber))
        {
            selectedFiles.Clear();
            // Files occupy consecutive rows, so a range between two file rows holds only files:
            // last click 4, this click 2 gives {2, 3, 4}. Shift needs the previous click to have
            // been a file.
            for (int i = Math.Min(fileNumber, lastFileNumber); i <= Math.Max(fileNumber, lastFileNumber); i++)
            {
                selectedFiles.Add(i);
            }
        }
        else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) ||
                 Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
        {
            if (!selectedFiles.Remove(fileNumber))
            {
                selectedFiles.Add(fileNumber);
            }
        }
        else
        {
            selectedFiles.Clear();
            selectedFiles.Add(fileNumber);
        }
    }

    //  updateView is false when the name comes from the view's own input field; a typed name is used instead of the selected row
    public void setFileName(string newFileName, bool updateView)
    {
        if (newFileName == null)
        {
            newFileName = string.Empty;
        }
        if (!updateView && newFileName != fileName)
        {
            // Only a changed name typed in the view switches to the typed name; a pending replace
            // confirm is dropped because it was for the old name.
            useSelectedFile = false;
            pathToConfirm = null;
        }
        fileName = newFileName;

        if (updateView && view != null) view.onFileBrowserLogicFileNameChanged(fileName);
        UpdateAcceptButton();
    }

    public string getFileName()
    {
        return fileName;
    }

    public void WaitForFrame()
    {
        StartCoroutine(DoWaitForFrame());
    }

    private IEnumerator DoWaitForFrame()
    {
        frameDone = false;
        // selectedFileNumber is cleared on both sides of the frame, so a third quick click can't
        // pair with the second as another double click.
        selectedFileNumber = -1;
        yield return null;
        frameDone = true;
        selectedFileNumber = -1;
        doubleClicked = false;
        messageWindowDelay = false;
    }

    //  the accept button (or a double click): a selected folder or drive is opened, a file is handed to the caller; a row
    //  on show is taken even after the browser was closed (by a file that failed to open, or by a window that went away
    //  after the one on show opened it again)
    public void triggerSelectFile()
    {
        pathToConfirm = null;

        // In Save mode this is how a folder row is opened before saving; in a folder window it is
        // the only thing a double click does.
        if (useSelectedFile && IsFolderOrDrive(selectedFileNumber))
        {
            OpenFolder(FolderPath(selectedFileNumber));
            return;
        }
        if (fileType == FileType.Directory)
        {
            return;
        }

        if (sendFilesSelected != null && useSelectedFile && selectedFiles.Count > 0)
        {
            // Sorted so the paths arrive in list order whatever order they were clicked in.
            selectedFiles.Sort();
            string[] paths = new string[selectedFiles.Count];
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i] = filePath + fileDisplayList[selectedFiles[i]].text;
            }
            CloseFileWindow();
            sendFilesSelected(paths);
            return;
        }

        // A selected file row is used unless a different name was typed since.
        string name = (useSelectedFile && IsFile(selectedFileNumber)) ? fileDisplayList[selectedFileNumber].text : fileName;
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            ShowError("\"" + name + "\" is not a valid file name.");
            return;
        }

        string path = filePath + name;
        if (fileType == FileType.Open)
        {
            // Opening needs an existing file; saving over an existing one asks first and waits in
            // pathToConfirm for CloseMessageWindow(true).
            if (!File.Exists(path))
            {
                ShowError("The file \"" + name + "\" can't be found.");
                return;
            }
            SendFile(path);
        }
        else if (File.Exists(path))
        {
            pathToConfirm = path;
            MessageWindowOptions options = new MessageWindowOptions();
            options.title = "Replace file?";
            options.msg = "A file named \"" + name + "\" already exists. Do you want to replace it?";
            options.b1Text = "Cancel";
            options.b2Text = "Replace";
            ShowConfirmMessage(options);
        }
        else
        {
            SendFile(path);
        }
    }

    //  the accept button of the folder window: the selected folder, or else the current one
    public void openFolderSelectFolder()
    {
        if (!windowOpen || fileType != FileType.Directory)
        {
            return;
        }
        string path = (useSelectedFile && IsFolderOrDrive(selectedFileNumber)) ? FolderPath(selectedFileNumber) : filePath;
        // Drops the trailing separator except on a root: "C:\Users\a\" becomes "C:\Users\a", while
        // "C:\" and "/" stay as they are.
        if (path.Length > 1 && path[path.Length - 1] == pathChar && path != Path.GetPathRoot(path))
        {
            path = path.Substring(0, path.Length - 1);
        }

        CloseFileWindow();
        if (sendFolderSelected != null) sendFolderSelected(path);
    }

    private void OpenFolder(string newPath)
    {
        filePath = newPath;
        ClearSelection();
        // In Save mode the typed name survives moving into a folder, so the user can browse and
        // then save under it.
        if (fileType != FileType.Save)
        {
            setFileName(string.Empty, true);
        }
        BuildPathList(0, true);
    }

    private void SendFile(string path)
    {
        Action<string> fileSelected = sendFileSelected;
        Action<string[]> filesSelected = sendFilesSelected;
        // The window is closed before the callback runs, so a callback that opens the browser
        // again isn't undone by this close.
        CloseFileWindow();
        if (fileSelected != null)
        {
            fileSelected(path);
        }
        else if (filesSelected != null)
        {
            filesSelected(new string[] { path });
        }
    }

    private void UpdateAcceptButton()
    {
        bool folderSelected = useSelectedFile && IsFolderOrDrive(selectedFileNumber);
        bool acceptEnabled = true;
        string acceptText = "Select";
        if (fileType == FileType.Open)
        {
            // Open needs a folder, a file row or a typed name; Save needs a folder or a name and
            // reads Open while a folder is selected; a folder window is always enabled and reads
            // Select.
            acceptEnabled = folderSelected || (useSelectedFile && IsFile(selectedFileNumber)) || fileName.Length > 0;
            acceptText = "Open";
        }
        else if (fileType == FileType.Save)
        {
            acceptEnabled = folderSelected || fileName.Length > 0;
            acceptText = folderSelected ? "Open" : "Save";
        }

        // Nothing reaches the view while the window is closed.
        if (windowOpen && view != null)
        {
            view.onFileBrowserAcceptButtonEnabledToggled(acceptEnabled);
            view.onFileBrowserLogicChangeAcceptButtonText(acceptText);
        }
    }
}
