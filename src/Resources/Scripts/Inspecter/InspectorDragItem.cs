/*
 * Passes horizontal drag distance to the scroll container, if one exists.
 */
using UnityEngine;


public class InspectorDragItem : MonoBehaviour 
{
 	void OnDrag(Vector2 delta) 
	{
		if(InspectorWidgetScrollContainer.use != null)
			InspectorWidgetScrollContainer.use.DragList( delta.x );
	}
}
