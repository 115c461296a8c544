/*
 * Shows whichever of two labels matches a collapsible node's isExpanded state. It refreshes on
 * Start and whenever the node's layout update fires, such as when collapsing unregisters the
 * node's children.
 */
using UnityEngine;

public class NestedExpando_UpdateCollapsibleLabel:MonoBehaviour {
	
	NestedExpando_CollapsibleItem myNestedExpando;
	
	public UILabel expandedLabel;
	public UILabel contractedLabel;
	
	private void Start() {
		myNestedExpando = GetComponent<NestedExpando_CollapsibleItem>();
		
		if(myNestedExpando == null) return;
		
		myNestedExpando.OnUpdateList += HandleOnUpdateList;
		
		HandleOnUpdateList();
	}
	
	private void HandleOnUpdateList() {
		if(myNestedExpando.isExpanded) {
			expandedLabel.enabled = true;
			contractedLabel.enabled = false;
		} else {
			expandedLabel.enabled = false;
			contractedLabel.enabled = true;
		}
	}
}
