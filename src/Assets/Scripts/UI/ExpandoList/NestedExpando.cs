/*
 * Tree node for nested collapsible lists. While enabled, each node registers with a NestedExpando
 * on its direct parent transform. A node's layout stacks its registered children below its own
 * baseHeight, indents them, narrows their width and grows its widget to fit. A layout change
 * raises OnUpdateList, which the parent listens to, so resizes climb toward the root while width
 * changes cascade down. Collapsing deactivates the children, whose OnDisable unregisters them, so
 * the node shrinks back to baseHeight.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class NestedExpando:MonoBehaviour {
	
	private UIWidget myWidget;
	
	public event Action OnUpdateList;
	
	public Vector2 offset = Vector2.zero;
	
	public int index = -1;
	
	private List<NestedExpando> mySubItems = new List<NestedExpando>();
	private List<NestedExpando> mySubItems_Hidden = new List<NestedExpando>();
	
	public int baseHeight = 20;
	
	bool _isExpanded = true;
	public bool isExpanded {
		get { return _isExpanded; }
		set {
			if(value == _isExpanded) return;
			
			_isExpanded = value;
			HandleExpansion();
		}
	}
	
	public void Register(NestedExpando subItem) {
		// A duplicate registration is ignored, since both OnEnable and Start register the node.
		if(mySubItems.Contains(subItem)) return;
		
		subItem.OnUpdateList += UpdateList;
		mySubItems.Add(subItem);
		UpdateList();
	}
	
	public void Unregister(NestedExpando subItem) {
		if(!mySubItems.Contains(subItem)) return;
		
		subItem.OnUpdateList -= UpdateList;
		mySubItems.Remove(subItem);
		UpdateList();
	}
	
	public void TriggerUpdate() {
		UpdateList();
	}
	
	public int myWidgetHeight {
		get { return myWidget.height; }
	}
	public int myWidth {
		get { return myWidget.width; }
		set {
			// The equality check ends the parent and child back-and-forth: a child's relayout
			// re-runs its parent's, which sets the same width again and returns here.
			if(myWidget.width == value) return;
			
			myWidget.width = value;
			
			UpdateList();	// this triggers a cascade
		}
	}
	
	public int listHeight {
		get {
			int height = (int)offset.y + myWidgetHeight;
			
			foreach(NestedExpando n in mySubItems) {
				height += n.listHeight;
			}
			
			return height;
		}
	}
	
	private void UpdateList() {
		
		// Guards calls that arrive before Awake has cached the widget.
		if(myWidget == null) return;
		
		if(mySubItems.Count == 0) {
			myWidget.height = baseHeight;
		} else {
			int height = baseHeight;
			
			List<NestedExpando> mySubItemsSorted = new List<NestedExpando>(mySubItems);
			mySubItemsSorted.Sort( (x,y) => x.index.CompareTo(y.index) );
			foreach(NestedExpando n in mySubItemsSorted) {
				// Example: with baseHeight 20 and width 200, children with offset (10,5) and
				// heights 20 and 30 land at (10,-25) and (10,-50) and get width 190, and the node
				// grows to 80.
				height += (int)n.offset.y;
				n.transform.localPosition = new Vector3(n.offset.x, -1 * height, 0);
				height += n.myWidgetHeight;
				n.myWidth = myWidget.width - (int)n.offset.x;
			}
			
			myWidget.height = height;
		}
		
		if(OnUpdateList!=null) OnUpdateList();
	}
	
	private void HandleRegistration(bool register) {
		if(this.transform.parent == null) return;
		
		NestedExpando parentExpando = this.transform.parent.GetComponent<NestedExpando>();
		
		if(parentExpando==null) return;
		
		if(register) {
			parentExpando.Register(this);
		} else {
			parentExpando.Unregister(this);
		}
	}
	
	private void HandleExpansion() {
		if(isExpanded) {
			foreach(NestedExpando n in mySubItems_Hidden) {
				n.gameObject.SetActive(true);
			}
			mySubItems_Hidden.Clear();
		} else {
			// The loop runs over a copy because each SetActive(false) unregisters that child and
			// removes it from mySubItems.
			mySubItems_Hidden = new List<NestedExpando>(mySubItems);
			foreach(NestedExpando n in mySubItems_Hidden) {
				n.gameObject.SetActive(false);
			}
		}
	}
	
	private void Awake() {
		myWidget = GetComponent<UIWidget>();
	}
	
	private void Start() {
		HandleRegistration(true);
		UpdateList();
	}
	
	private void OnEnable() {
		HandleRegistration(true);
	}
	
	private void OnDisable() {
		HandleRegistration(false);
	}
}
