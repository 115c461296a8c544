/*
 * Demo that fills two expando lists from a prefab, stacks the second list below the first, and
 * resizes its own widget whenever either list changes.
 */
using UnityEngine;

public class ExpandoList_TestShowHideList:MonoBehaviour {
	public ExpandoList_Container list1;
	public ExpandoList_Container list2;
	public GameObject listItemPrefab;
	public int list1Count = 5;
	public int list2Count = 5;
	
	private UIWidget myWidget;
	
	private void Awake() {
		myWidget = GetComponent<UIWidget>();
	}
	
	private void Start() {
		// The handlers are subscribed before any items are added, so each item's registration
		// already moves list2.
		list1.OnListChange += HandleOnListChange;
		list2.OnListChange += HandleOnListChange;
		
		for(int i=0;i<list1Count;i++) {
			NGUITools.AddChild(list1.gameObject, listItemPrefab);
		}
		for(int i=0;i<list2Count;i++) {
			NGUITools.AddChild(list2.gameObject, listItemPrefab);
		}
	}
	
	private void HandleOnListChange() {
		Vector3 list2Position = list2.transform.localPosition;
		// With list1 at height 86, list2 sits at y = -100.
		list2Position.y = -1 * (list1.listHeight + 14);
		list2.transform.localPosition = list2Position;
		myWidget.height = 60 + list1.listHeight + list2.listHeight;
	}
	
	public void ToggleList1() {
		list1.ToggleListVisibility();
	}
	public void ToggleList2() {
		list2.ToggleListVisibility();
	}
}
