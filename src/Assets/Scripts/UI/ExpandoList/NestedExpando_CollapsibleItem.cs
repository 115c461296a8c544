/*
 * Clicking the node collapses or expands its children.
 */
using UnityEngine;

public class NestedExpando_CollapsibleItem:NestedExpando {
	private void OnClick() {
		isExpanded = !isExpanded;
	}
}
