/*
 * Stacks list items vertically under one NGUI widget. Items register themselves, and any add,
 * remove, visibility toggle or item height change re-runs the layout. The container then resizes
 * its widget and raises OnListChange so outside code can reposition around it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExpandoList_Container:MonoBehaviour {
	
	private UIWidget myWidget;
	public event Action OnListChange;
	
	public int gapBetweenItems = 3;
	
	public int listHeight {
		get { return myWidget.height; }
	}
	
	private bool _shown = true;
	public bool shown {
		get { return _shown; }
		set {
			if(value != _shown) {
				_shown = value;
				UpdateList();
			}
		}
	}
	
	public void ToggleListVisibility() {
		shown = !shown;
	}
	
	private List<ExpandoList_Item> myItems = new List<ExpandoList_Item>();
	public void AddItem(ExpandoList_Item item) {
		myItems.Add(item);
		item.OnItemChange += UpdateList;
		UpdateList();
	}
	public void RemoveItem(ExpandoList_Item item) {
		myItems.Remove(item);
		item.OnItemChange -= UpdateList;
		UpdateList();
	}
	
	private void Awake() {
		myWidget = GetComponent<UIWidget>();
	}
	
	private void UpdateList() {
		
		int position = 0;
		
		List<ExpandoList_Item> myItemsSorted = new List<ExpandoList_Item>(myItems);
		// List.Sort is unstable, so items that share an index (every item starts at -1) can come
		// out in any order.
		myItemsSorted.Sort( (x,y) => x.index.CompareTo(y.index) );
		foreach(ExpandoList_Item expandoItem in myItemsSorted) {
			// The gap goes only between items: heights 20, 40 and 20 with a gap of 3 give
			// positions 0, -23 and -66 and a list height of 86.
			if(position != 0) position += gapBetweenItems;
			expandoItem.show = shown;
			expandoItem.listPosition = -1 * position;
			position += expandoItem.height;
		}
		
		// A hidden list still positions its deactivated items but reports a height of 0.
		if(myItems.Count == 0 || !shown) {
			myWidget.height = 0;
		} else {
			myWidget.height = position;
		}
		
		if(OnListChange != null) OnListChange();
	}
}
