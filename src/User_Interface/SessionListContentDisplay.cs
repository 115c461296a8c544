/*
 * Fills a scrollable NGUI table with one item per session entry and shows a placeholder label when
 * the list is empty. UpdateDirectoryTable is private and is reached by message name. It destroys
 * the previous items and adds new ones. Over the next two frames it repositions the table and
 * resets the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SessionListContentDisplay : MonoBehaviour {

	public UILabel noContentLabel;
	public GameObject sessonItem;
	
	UITable myTable;
	UIScrollView myDraggablePanel;
	List<GameObject> createdItems =new List<GameObject>();


	void Start () {
		myDraggablePanel = this.GetComponent<UIScrollView>();
		myTable = this.GetComponentInChildren<UITable>();
	}

	void UpdateDirectoryTable(List<SessionListItem> sessionList){
		if(myTable == null)
			myTable = this.GetComponentInChildren<UITable>();

		foreach(GameObject item in createdItems){
			Destroy(item);
		}

		int count = 0;
		foreach(SessionListItem session in sessionList){
			count ++;
			
			//instantiate
			GameObject item = NGUITools.AddChild(myTable.gameObject, sessonItem);

			createdItems.Add(item);
			item.name = "systemListItem_" + count;

			//set values
			SessionListDisplayItem displayItem = item.GetComponent<SessionListDisplayItem>();
			displayItem.title = session.title;
			displayItem.discription = session.discription;


		}
		
		if(count == 0){
			noContentLabel.gameObject.SetActive(true);
		}else{
			noContentLabel.gameObject.SetActive(false);
		}
		
		StartCoroutine(updateHOuterTableLayout());
	}




	/// <summary>
	/// Waits a frame so destroyed and new children have settled before repositioning, then another
	/// so the scroll view resets against the new layout.
	/// </summary>
	IEnumerator updateHOuterTableLayout(){
		yield return 0;
		myTable.repositionNow = true;
		yield return 0;
		myDraggablePanel.ResetPosition();
	}
}
