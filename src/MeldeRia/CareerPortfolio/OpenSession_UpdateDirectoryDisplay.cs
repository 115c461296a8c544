/*
 * Rebuilds the browser's scroll list from the model's fileDisplayList whenever PathListHasChanged
 * is posted, and once at Start. Old rows are destroyed first. Three passes over the list then add
 * a row per file, then per folder, then per drive, recognising each kind by comparing the entry's
 * image name with the model's icon names. A coroutine then repositions the table and resets the
 * scroll view once the new rows exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OpenSession_UpdateDirectoryDisplay : MonoBehaviour {

    public GameObject			directoryListingItemGO;
	
	// Stored references:
    private UITable myTable;
    private UIScrollView myDraggablePanel;

	private string			folderIconName;
	private string			fileIconName;
	private string			driveIconName;

    /// <summary>
    /// Tracks every row spawned here so the next rebuild destroys exactly those.
    /// </summary>
    private List<GameObject> createdItems = new List<GameObject>();

	//=================

	void		Start()
	{		
        myDraggablePanel = GetComponent<UIScrollView>();
        myTable = GetComponentInChildren<UITable>();
		folderIconName = UniFileBrowserModelLogic.use.folderIcon.name;
		fileIconName = UniFileBrowserModelLogic.use.fileIcon.name;
		driveIconName = UniFileBrowserModelLogic.use.driveIcon.name;

        //	start looking for a change in the current list
		NotificationCenter.DefaultCenter().AddObserver(this, "PathListHasChanged");

        //	update the current list to the intial list, if it already exists!
        PathListHasChanged();
	}

    //=================

    private void		PathListHasChanged()
    {
        // A notification that arrives before Start has found the table is ignored, since Start
        // rebuilds anyway.
        if (myTable== null)
        {
            return;
        }
        foreach (GameObject item in createdItems)
        {
            Destroy(item);
        }
        createdItems.Clear();
       
        OpenSessionDirectoryItem itemInfo;
        GUIContent testItem;
        GameObject listItem;

        int count = UniFileBrowserModelLogic.use.fileDisplayList.Length;
		int i;

        // Rows are grouped by kind. For a display list of folder, file, drive, the rows come out
        // as file (index 1), folder (index 0), drive (index 2). Each row keeps its original index
        // so selecting it addresses the right model entry. Entries whose image matches none of the
        // three icon names get no row.
        for (i = 0; i < count; i++)    //  add files to the scroll view
        {
            testItem = UniFileBrowserModelLogic.use.fileDisplayList[i];
            if (testItem.image.name == fileIconName)
            {
                listItem = NGUITools.AddChild(myTable.gameObject, directoryListingItemGO);
                createdItems.Add(listItem);
                listItem.name = "dirListItem_" + i;
                itemInfo = listItem.GetComponent<OpenSessionDirectoryItem>();
                itemInfo.label.text = testItem.text;
                itemInfo.index = i;
       
                // Setting all three flags makes each row's icons exclusive, whatever the prefab's
                // defaults.
                itemInfo.isFile = true;
                itemInfo.isDirectory = false;
                itemInfo.isDrive = false;
            }
        }
        for (i = 0; i < count; i++)    //  add directories to the scroll view
        {
            testItem = UniFileBrowserModelLogic.use.fileDisplayList[i];
            if (testItem.image.name == folderIconName)
            {
                listItem = NGUITools.AddChild(myTable.gameObject, directoryListingItemGO);
                createdItems.Add(listItem);
                listItem.name = "dirListItem_" + i;
                itemInfo = listItem.GetComponent<OpenSessionDirectoryItem>();
                itemInfo.label.text = testItem.text;
                itemInfo.index = i;
                itemInfo.isDirectory = true;
                itemInfo.isFile = false;
                itemInfo.isDrive = false;
            }
        }

        for (i = 0; i < count; i++)    //  add drives to the scroll view
        {
            testItem = UniFileBrowserModelLogic.use.fileDisplayList[i];
            if (testItem.image.name == driveIconName)
            {
                listItem = NGUITools.AddChild(myTable.gameObject, directoryListingItemGO);
                createdItems.Add(listItem);
                listItem.name = "dirListItem_" + i;
                itemInfo = listItem.GetComponent<OpenSessionDirectoryItem>();
                itemInfo.label.text = testItem.text;
                itemInfo.index = i;
				itemInfo.isDrive = true;
				itemInfo.isDirectory = false;
				itemInfo.isFile = false;
            }
        }

        StartCoroutine(updateHOuterTableLayout());
    }

    //=================

    private IEnumerator updateHOuterTableLayout() {
        // Waiting a frame lets Unity finish destroying the old rows, which happens at the end of
        // the frame, before the table repositions. The second wait lets that layout land before
        // the scroll view resets its position.
        yield return 0;
        myTable.repositionNow = true;
        yield return 0;
        myDraggablePanel.ResetPosition();
    }
}
