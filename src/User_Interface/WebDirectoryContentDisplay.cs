/*
 * Lists the files of a web folder in a scrollable NGUI table and, while enabled, checks for an
 * internet connection every two seconds. Each check asks InternetConnection to test the connection
 * and waits until the CheckForInternetConnection_Response notification sets the flags. It then
 * shows the table or a no-internet label and posts InternetConnection_On or
 * InternetConnection_Off. UpdateDirectoryTable rebuilds one item per file, optionally sorted by
 * title, and repositions the table over the following frames.
 */
using UnityEngine;
using BrideDor;
using I2.Loc;
using PelteTo;
using System.Collections;
using System.Collections.Generic;
using System;


public class WebDirectoryContentDisplay : MonoBehaviour {

	public UILabel noContentLabel;
    public UILabel noInternetLabel;
	public GameObject webDirectoryItem;
	
	UITable myTable;
	UIScrollView myDraggablePanel;
	List<GameObject> createdItems =new List<GameObject>();

    bool receivedInternetResponse;
    bool haveInternetConnection;

	/// <summary>
	/// Cleared in OnDisable so the polling loop ends at its next check; OnEnable sets it again and
	/// starts a new loop.
	/// </summary>
	private bool keepCheckingForInternet = true;


	void Start () {
		myDraggablePanel = this.GetComponent<UIScrollView>();
		myTable = this.GetComponentInChildren<UITable>();
        NotificationCenter.DefaultCenter().AddObserver(this, "CheckForInternetConnection_Response");
    }

	void OnDestroy ()
	{
		NotificationCenter.DefaultCenter().RemoveObserver (this, "CheckForInternetConnection_Response");
	}
	
	void OnEnable () {
		keepCheckingForInternet = true;
		StartCoroutine (WaitForInternet ());
	}
	
	void OnDisable ()
	{
		keepCheckingForInternet = false;
	}
	
	IEnumerator WaitForInternet ()
	{
		while (keepCheckingForInternet) {
            
            // Both flags are reset before each request. The loop then waits frame by frame until
            // the response handler sets receivedInternetResponse.
            receivedInternetResponse = false;
            haveInternetConnection = false;
            InternetConnection.use.CheckForInternetConnection ();

            while (!receivedInternetResponse)
            {
                yield return null;
            }

            if (haveInternetConnection)
            {

                myTable.gameObject.SetActive(true);
                noInternetLabel.gameObject.SetActive(false);
                NotificationCenter.DefaultCenter().PostNotification(this, "InternetConnection_On");

            }
            else
            {

                myDraggablePanel.ResetPosition();
                myTable.gameObject.SetActive(false);
                noInternetLabel.gameObject.SetActive(true);
                NotificationCenter.DefaultCenter().PostNotification(this, "InternetConnection_Off");

            }
            // Two seconds pass between a response and the next check.
            yield return new WaitForSeconds(2f);
        }
	}
	

	
	public void UpdateDirectoryTable(CAFolder folder, bool allowDeleteBtn, bool sort){
		if(myTable == null)
			myTable = this.GetComponentInChildren<UITable>();

		foreach(GameObject item in createdItems){
			Destroy(item);
		}

        //sort
        List<CAFile> sortedFileList = new List<CAFile>();

        // Titles are sorted, then each title is mapped back to a file not yet taken, so files
        // sharing a title each appear once; titles B, A, A give A, A, B.
        if (sort)
        {
            List<string> fileSortTitles = new List<string>();

            foreach (CAFile file in folder.Files)
            {
                fileSortTitles.Add(file.Title);
            }
            fileSortTitles.Sort();
            foreach (string title in fileSortTitles)
            {
                // Contains stops a second file with the same title from matching the first one
                // again.
                CAFile fileToAdd = folder.Files.Find(f => f.Title == title && !sortedFileList.Contains(f));
                sortedFileList.Add(fileToAdd);
            }
        }
        else
        {
            foreach (CAFile file in folder.Files)
            {
                sortedFileList.Add(file);
            }
        }
        

		int count = 0;
        foreach(CAFile file in sortedFileList){
            count ++;
			
			//instantiate
			GameObject item = NGUITools.AddChild(myTable.gameObject, webDirectoryItem);
                  
			createdItems.Add(item);
			item.name = "dirListItem_" + count;

            //set values
            DirectoryItem_Web displayItem = item.GetComponent<DirectoryItem_Web>();
            displayItem.myCAFile = file;
            displayItem.allowDelete = allowDeleteBtn;

		}
		
		// The empty label follows the folder's file count, not the number of items built.
		if(folder.Files.Count == 0){
			noContentLabel.gameObject.SetActive(true);
		}else{
			noContentLabel.gameObject.SetActive(false);
		}

		
		StartCoroutine(updateHOuterTableLayout());
	}




	/// <summary>
	/// Waits one frame for new and destroyed children to settle, repositions, then resets the
	/// scroll view a frame later.
	/// </summary>
	IEnumerator updateHOuterTableLayout(){
		yield return 0;
		myTable.repositionNow = true;
		yield return 0;
		myDraggablePanel.ResetPosition();
	}

    void CheckForInternetConnection_Response(Notification n)
    {
        // The data must be a bool, and the flag mirrors it. Setting receivedInternetResponse then
        // releases the wait in WaitForInternet.
        bool response = (bool)n.data;
        if (response)
        {
            haveInternetConnection = true;
        }
        else
        {
            haveInternetConnection = false;
        }

        receivedInternetResponse = true;

        
    }
}
