using UnityEngine;
using System.Collections.Generic;

using BrideDor;

public class InspectorWidgetScrollContainer : MonoBehaviour 
{
	public static InspectorWidgetScrollContainer use;
	
	private UIWidget _myWidget;
	private UIWidget _myParentContainer;
	
	private List<UIWidget> _currentList = new List<UIWidget>();
	private List<UIWidget> _listToSet = new List<UIWidget>();
	
	private float maxOffset;
	private float minOffset;
		
	public void SetWidgetList( List<UIWidget> newWidgetList )
	{
		_listToSet = newWidgetList;
		
		TriggerRollOut();
	}
	
	public void DragList(float xChange)
	{
		if( maxOffset == 0 )
			return;
		
		Vector3 nPos = transform.localPosition;
		
		float tmpX = nPos.x + xChange;
		nPos.x = Mathf.Clamp( tmpX, minOffset, maxOffset );
		
		
		 
		
		transform.localPosition = nPos;
	}
	
	void ClearAll()
	{
		_listToSet.Clear();
		
		TriggerRollOut();
	}
	
	
	private void HandleOnPanelChange()
	{
		if(BrideDor.InspectorController.use.shownPanel == BrideDor.InspectorController.ShownPanel.none)
			ClearAll();
	}
	
	
	
	// resets the widgets
	// based on the width of the widgets and the gap in between them
		
	public void DoListLayout()
	{
		_myWidget.width = 0;
		minOffset = 0;
		maxOffset = 0;
		
		if( _currentList.Count > 0 ) 
		{
			int myGap = 5;
			int totalWidth = 0;
			
			foreach( UIWidget w in _currentList )
			{
				totalWidth += w.width;
			}
			
			totalWidth += myGap * (_currentList.Count - 1);  // adds gap for in between each object
			
			_myWidget.width = totalWidth;
			
			// works out how far left the container should be moved so that
			// the column starts left of center
			int parX = Mathf.RoundToInt( -0.5f * totalWidth );

			foreach( UIWidget w in _currentList )
			{
				w.transform.localPosition = new Vector3( parX, 0,0); // sets x position so that container centers
				
				parX += w.width; // increments for next object
				parX += myGap;
				w.alpha = 1;
				
			}
			
			// calculate the scroll parameters
			if( totalWidth > _myParentContainer.width )
			{
				maxOffset = 0.5f * ( totalWidth - _myParentContainer.width );
				minOffset = -maxOffset;
			}
			
		} 
		
		//resets the position
		iTween.MoveTo( gameObject, 
						iTween.Hash( "position", Vector3.zero,
							"time", 1f,
							"easetype", iTween.EaseType.easeInOutCubic,
							"islocal", true
						) );
	}
	
	
	void TriggerRollOut()
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0,
												"to", 1,
												"time", 0.5f,
												"easetype", iTween.EaseType.easeInCubic,
												"onupdate", "OnTweenRollOut",
												"oncomplete", "OnTweenRollOutFinish" ) );

	}
	
	void TriggerRollIn()
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0,
												"to", 1,
												"time", 0.5f,
												"easetype", iTween.EaseType.easeOutCubic,
												"onupdate", "OnTweenRollIn",
												"oncomplete", "OnTweenRollInFinish" ) );

	}
	
	void OnTweenRollOut( float val )
	{
		
		Quaternion init = Quaternion.identity;
		Quaternion final = Quaternion.AngleAxis(90, Vector3.left);
		
		
		transform.localRotation = Quaternion.Slerp( init, final, val );
	}
	
	void OnTweenRollOutFinish()
	{
		foreach( Transform t in transform )
		{
			if( t == transform ) // do not clear the content widget itself
				continue;
			
			UIWidget widget = t.GetComponent<UIWidget>();
			
			if( _listToSet.Contains( widget ) ) //do not clear a widget that is scheduled for re-use
				continue;
				
			Destroy( widget.gameObject );
		}
		
		_currentList = _listToSet;
		
		DoListLayout();
		TriggerRollIn();
	}
	
	void OnTweenRollIn( float val )
	{
		Quaternion init = Quaternion.AngleAxis(-90, Vector3.left);
		Quaternion final = Quaternion.identity;
		
		
		transform.localRotation = Quaternion.Slerp( init, final, val );
	}
	
	void OnTweenRollInFinish()
	{
	}
	
	
	void Awake()
	{
		use = this;
		
		_myWidget = GetComponent<UIWidget>();
	}
	
	// Initializes with the parent container
	void Start()
	{
		_myParentContainer = transform.parent.GetComponent<UIWidget>();
		
		BrideDor.InspectorController.use.OnPanelChange += HandleOnPanelChange;
	}
}
