/*
 * Base for inspector panels. A subclass sets myPanelType and fills myWidgets in ShowWidgets. On
 * each OnPanelChange, the panel builds its widgets and hands them to the scroll container when its
 * type becomes shown, and clears its list when another panel is chosen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrideDor
{
	public class InspectorPanel : MonoBehaviour 
	{
		protected float gap = 10;
		protected InspectorController.ShownPanel myPanelType = InspectorController.ShownPanel.none;
		
		protected List<UIWidget> myWidgets = new List<UIWidget>();
		
		protected bool isShown = false;
		
		public virtual void Start()
		{
			InspectorController.use.OnPanelChange += HandleOnPanelChange;
		}
		
	    
		public virtual void ShowWidgets()
		{}
		
		private void HandleOnPanelChange()
		{
			if(InspectorController.use.shownPanel == myPanelType && !isShown)
			{
				ShowWidgets();
				InspectorWidgetScrollContainer.use.SetWidgetList( myWidgets );
				isShown = true;
			}
			
			else if(InspectorController.use.shownPanel != myPanelType && isShown)
			{
				isShown = false;
				myWidgets.Clear();
			}
			
			else if(InspectorController.use.shownPanel == myPanelType)
			{
				myWidgets.Clear();
				ShowWidgets();
				InspectorWidgetScrollContainer.use.SetWidgetList( myWidgets );
				isShown = true;
			}
				
		}
		
	}
	
}
