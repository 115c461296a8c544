/*
 * Passes scroll-wheel deltas from this object to a CAScrollView, which is found in the parents
 * when none is assigned.
 */
using UnityEngine;

public class UI_ForwardScrollToPanel : MonoBehaviour
{
	public CAScrollView draggablePanel;
	
	// Use this for initialization
	void Start () {
		if( draggablePanel == null ){
			draggablePanel = NGUITools.FindInParents<CAScrollView>(gameObject);	
		}
	}
	
	void OnScroll( float delta )
	{
		if( enabled && NGUITools.GetActive(gameObject) && draggablePanel != null ){
			draggablePanel.Scroll( delta );
		}
	}
}
