/*
 * Decides which single inspector panel should be shown and announces each change through
 * OnPanelChange. Notification-center messages, which cover selection changes, asset streaming
 * start and end, and language changes, update state flags, and so does the view/editor mode
 * callback. UpdateShownPanel turns those flags and the current selection type into one ShownPanel
 * value. The static use is set in Awake, so other components can subscribe to OnPanelChange in
 * their own Start.
 */
using UnityEngine;

namespace BrideDor
{
	public class InspectorController : MonoBehaviour 
	{
		public enum ShownPanel { general, anatomy, landmark, callout, note, editGroupList, groups, editGroup, none }
		public event System.Action OnPanelChange;
		
		/// <summary>
		/// Set in Awake, so each new instance replaces the previous one.
		/// </summary>
		public static InspectorController use;
				
		public GameObject labelWidgetPrefab;
		public GameObject appearanceWidgetPrefab;
		public GameObject groupsWidgetPrefab;
		public GameObject actionWidgetPrefab;
		public GameObject doneButtonePrefab;
		public GameObject radioGroupPrefab;
		
		/// <summary>
		/// Starts as none and is changed only through the shownPanel setter, so that each real
		/// change raises the event.
		/// </summary>
		private ShownPanel _shownPanel = ShownPanel.none;
	    /// <summary>
	    /// Setting a new value recomputes the panel. Setting the same value does nothing.
	    /// </summary>
	    public bool showGroupEditInspector
		{
			get { return _showGroupEditInspector; }
			set
			{
				if(value != _showGroupEditInspector)
				{
					_showGroupEditInspector = value;
					UpdateShownPanel();
				}
			}
		}
		
		public bool showGroupEditListInspector
		{
			get { return _showGroupEditListInspector; }
			set
			{
				if(value != _showGroupEditListInspector)
				{
					_showGroupEditListInspector = value;
					UpdateShownPanel();
				}
			}
		}
		
		private bool _showGroupEditInspector = false;
		private bool _showGroupEditListInspector = false;
				
		/// <summary>
		/// Mirrors the editor mode. While this is false, the panel is forced to none.
		/// </summary>
		private bool inspectorIsVisible = false;
		/// <summary>
		/// True from a streaming-start notification until its completion. While it is true, the
		/// panel is forced to none.
		/// </summary>
		private bool isStreaming = false;
		
		public ShownPanel shownPanel
		{
			get { return _shownPanel; }
			set
			{
				// The event is raised only on an actual change. NewLanguageSelected raises it
				// directly to force a rebuild without a change.
				if(value != _shownPanel)
				{
					_shownPanel = value;
					if(OnPanelChange != null) OnPanelChange();
				}
			}
		}
		
		void Awake()
		{
			use = this;
		}
		
		void Start()
		{
			NotificationCenter.DefaultCenter().AddObserver( this, "SelectionHasChanged" );
			NotificationCenter.DefaultCenter().AddObserver( this, "AssetStreamingStarted" );
			NotificationCenter.DefaultCenter().AddObserver( this, "AssetStreamingIsComplete" );
			NotificationCenter.DefaultCenter().AddObserver( this, "NewLanguageSelected" );
			ViewerEditorController.use.OnChange += HandleOnViewEditChange;
			// Called once at start so the current editor mode is applied without waiting for a
			// change.
			HandleOnViewEditChange();
		}
	    
		// Decides which panel should be shown based on the current state
		private void UpdateShownPanel()
		{
			// Checks run in priority order: streaming, hidden, group edit, group edit list, then
			// selection type, with general as the fallback. For example, in editor mode with
			// showGroupEditInspector true and an anatomy selection, the result is editGroup.
			if(isStreaming) shownPanel = ShownPanel.none;
			else if(!inspectorIsVisible) shownPanel = ShownPanel.none;
			else if(showGroupEditInspector) shownPanel = ShownPanel.editGroup;
			else if(showGroupEditListInspector) shownPanel = ShownPanel.editGroupList;
			else if(ObvoRa.CASelection.use.selectionType == ObvoRa.CASelection.SelectionType.anatomy) shownPanel = ShownPanel.anatomy;
			else if(ObvoRa.CASelection.use.selectionType == ObvoRa.CASelection.SelectionType.landmark) shownPanel = ShownPanel.landmark;
			else if(ObvoRa.CASelection.use.selectionType == ObvoRa.CASelection.SelectionType.note) shownPanel = ShownPanel.note;
			else if(ObvoRa.CASelection.use.selectionType == ObvoRa.CASelection.SelectionType.callout) shownPanel = ShownPanel.callout;
			else shownPanel = ShownPanel.general;
		}
		 
		private void SelectionHasChanged()
		{
			UpdateShownPanel();
		}
		
		private void NewLanguageSelected()
		{
			// The shown panel stays the same, so a panel that is already shown takes its rebuild
			// branch and recreates its widgets.
			if(OnPanelChange != null) OnPanelChange();
		}
		
		private void HandleOnViewEditChange()
		{
			// Acts only on a real switch between viewer and editor mode.
			if( inspectorIsVisible != ViewerEditorController.use.isInEditorMode )
			{
				inspectorIsVisible = ViewerEditorController.use.isInEditorMode;
				
				// Writes the backing fields directly so UpdateShownPanel runs once, not once per
				// setter.
				_showGroupEditListInspector = false;
				_showGroupEditInspector = false;
				UpdateShownPanel();
			}
		}
		
		// adds a new inspector widget to the list
		public GameObject AddWidget(GameObject prefab)
		{
			// New widgets are parented under the scroll container's game object.
			GameObject nGO = NGUITools.AddChild(InspectorWidgetScrollContainer.use.gameObject, prefab);       
	        return nGO;
		}
		
		// If warned of asset streaming start/stop, attemps to disable the inspector
		void AssetStreamingStarted(Notification n)
		{
			shownPanel = ShownPanel.none;
			isStreaming = true;
		}
		
		void AssetStreamingIsComplete(Notification n)
		{
			shownPanel = ShownPanel.none;  //clears the inspector under our feet!
			
			isStreaming = false;
			// Invoke looks up ResetToGeneral by name, so renaming that method breaks this call.
			// Nothing here recomputes the panel, so it stays none until the next UpdateShownPanel
			// call, for example from SelectionHasChanged.
			Invoke("ResetToGeneral",0.25f);
		}
		
		void ResetToGeneral()
		{
			ObvoRa.CASelection.use.Clear(); //removes any stale object references
		}
	}
}
