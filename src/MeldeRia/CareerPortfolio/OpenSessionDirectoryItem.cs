/*
 * One row of the file browser's scroll list, built by OpenSession_UpdateDirectoryDisplay with
 * index set to the entry's position in the model's display list. The three write-only flags each
 * toggle their own icon, and Start re-applies the stored values so the icons match even for flags
 * never set. A single click selects only file rows. Double-clicking, or the open button revealed
 * on hover, selects the entry and then opens it through OpenDirectoryItem.
 */
using UnityEngine;
using System.Collections;

public class OpenSessionDirectoryItem : MonoBehaviour {

	public int					index;
    public UILabel              label;
    public GameObject           fileIcon, directoryIcon, driveIcon, OpenButton;

    public string               labelText = string.Empty;

    /// <summary>
    /// These defaults describe a directory row until the list builder sets the flags.
    /// </summary>
    private bool                _isFile = false;
    private bool                _isDirectory = true;
    private bool                _isDrive = false;

    public bool isDirectory
    {
        set
        {
            _isDirectory = value;
            if (_isDirectory)
            {
                directoryIcon.SetActive(true);
            }
            else
            {
                directoryIcon.SetActive(false);
            }
        }
    }

    public bool isFile
    {
        set
        {
            _isFile = value;
            if (_isFile)
            {
                fileIcon.SetActive(true);
            }
            else
            {
                fileIcon.SetActive(false);
            }
        }
    }

    public bool isDrive
    {
        set {
            _isDrive = value;
            if (_isDrive)
            {
                driveIcon.SetActive(true);
            }
            else
            {
                driveIcon.SetActive(false);
            }
        }
    }
	
	//=================

	void		Start()
	{
		isDirectory = _isDirectory;
		isFile = _isFile;
		isDrive = _isDrive;

        UIEventListener.Get(OpenButton).onClick += OpenButtonClicked;

    }

    //=================

    void        OnDoubleClick()
	{
		UniFileBrowserModelLogic.use.useSelectedFile = true;
        OpenDirectoryItem();
	}

    //=================

    void        OnHover()
    {
        StartCoroutine(ShowOpenButton());
    }

    //=================

    IEnumerator ShowOpenButton() {
        OpenButton.SetActive(true);
        // The open button is relabelled Save when the fifth ancestor's name contains "Save"; the
        // check depends on the row sitting exactly five levels below that object.
        if (transform.parent.parent.parent.parent.parent.gameObject.name.Contains("Save"))
        {
            UILabel label = OpenButton.GetComponentInChildren<UILabel>();
            label.text = "Save";
        }
        UIButton[] buttons = GetComponents<UIButton>();
        // Runs once per frame while the pointer is over the row or its open button, forcing every
        // UIButton on the row into the hover state. Leaving both restores Normal and hides the
        // button.
        while (UICamera.hoveredObject == this.gameObject || UICamera.hoveredObject == OpenButton)
        {
            foreach (UIButton button in buttons)
            {
                button.SetState(UIButtonColor.State.Hover, true);
            }
            yield return null;
        }
        foreach (UIButton button in buttons)
        {
            button.SetState(UIButtonColor.State.Normal, true);
        }
        OpenButton.SetActive(false);
    }

    //=================

    private void        OnClick()
	{
        AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;

        // Directories and drives ignore single clicks; they open only through OpenDirectoryItem.
        if (_isFile)
        {
            UniFileBrowserModelLogic.use.useSelectedFile = true;
            UniFileBrowserModelLogic.use.onScrollViewButtonClick( index );
            UniFileBrowserModelLogic.use.selectedFileNumber = index;
            UniFileBrowserModelLogic.use.triggerSelectFile();
        }
    }

    //=================

    private void        OpenButtonClicked(GameObject go)
    {
        UniFileBrowserModelLogic.use.useSelectedFile = true;
        OnClick();
        // The 0.1 s delay puts the open step after the selection made by OnClick. Invoke finds
        // OpenDirectoryItem by name, so renaming that method silently breaks this.
        Invoke("OpenDirectoryItem", 0.1f);
    }

    //=================

    private void        OpenDirectoryItem()
    {
        // If the model's frameDone is false, the open is dropped rather than queued.
        if (UniFileBrowserModelLogic.use.frameDone) {
            UniFileBrowserModelLogic.use.selectedFileNumber = index;
            UniFileBrowserModelLogic.use.doubleClicked = false;
            UniFileBrowserModelLogic.use.triggerSelectFile();
            UniFileBrowserModelLogic.use.WaitForFrame();
            UniFileBrowserModelLogic.use.messageWindowDelay = true;
        }
    }
}
