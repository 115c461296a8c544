using UnityEngine;
using System.Collections.Generic;
using System;
using PelteTo;

[Serializable]
public class LabelData
{
	public string objectID = String.Empty;
	public string label = String.Empty;
	public string defaultLabel = String.Empty;

	[Obsolete( "Use Object ID Instead" )]
	public int frame = -1; //this is only loaded from manifest when there is no objectID saved 

	public LabelData()
	{
	}

	public LabelData( string objID, string iLabel, string iDefault )
	{
		objectID = objID;
		label = iLabel;
		defaultLabel = iDefault;
	}

	public LabelData( string objID, string iLabel )
	{
		objectID = objID;
		label = iLabel;
		defaultLabel = iLabel;
	}

	public bool isDefault
	{
		get
		{
			if ( label == defaultLabel )
				return true;
			else
				return false;
		}
	}

	public LabelData Copy()
	{
		return new LabelData( objectID, label, defaultLabel );
	}
}

namespace PelteTo
{
	//this is the class that is designed to undo label edits
	public class Label_Undo
	{
		public List<LabelData> startLabelState;

		public Label_Undo( List<GameObject> gos )
		{
			startLabelState = new List<LabelData>();

			foreach ( GameObject go in gos ) {
				Label current = LabelController.Instance.GetLabel( go );

				if ( current == null )
					continue;
				startLabelState.Add( current.myData );
			}				
		}

		public void RegisterUndo()
		{
			UndoManager.UndoActionDelegate UndoCallback = new UndoManager.UndoActionDelegate( UndoAction );
			UndoManager.use.AddUndoAction( UndoCallback );
		}

		public void UndoAction()
		{
			NotificationCenter.DefaultCenter().PostNotification( LabelController.Instance, "SetLabels", startLabelState );
		}
	}

	public class LabelController : MonoBehaviour 
	{
		private static bool applicationShuttingDown = false;
		private bool UndoHasBeenSetForCurrentLabel = false;

		private static LabelController _instance = null;
		public static LabelController Instance
		{
			get 
			{
				if ( _instance == null && applicationShuttingDown == false )
					LabelController.Init();

				return _instance;
			}
		}

		public static void Init()
		{
			if ( _instance == null ) {
				_instance = ( new GameObject( "_LabelController" ) ).AddComponent<LabelController>();
				DontDestroyOnLoad( _instance.gameObject );
			}
		}

		private bool _allowLabels = true; //this would be toggled by the quiz mode...disallow security breaches
		public bool allowLabels
		{
			get { return _allowLabels; }
			set 
			{
				if ( value == _allowLabels )
					return;

				_allowLabels = value;
			}
		}

		public  List<LabelData> allLabels
		{
			get 
			{
				List<LabelData> myLabels = new List<LabelData> ();
				foreach ( GameObject go in labelLookup.Keys ) {
					if ( go == null || go.activeInHierarchy == false ) //this silly hack is necessary because there is little we can do about a label being in the list when its object is deleted
						continue;

					Label tempLbl = labelLookup[go];
					myLabels.Add( tempLbl.myData );
				}

				return myLabels;
			}
		}

		public List<LabelData> GetAllNonDefaultLabels()
		{
			List<LabelData> myLabels = new List<LabelData>();

			foreach ( Label tempLbl in labelLookup.Values ) {
				if ( !tempLbl.isDefault ) {
					myLabels.Add( tempLbl.myData );
				}
			}

			return myLabels;
		}
			

		public Label GetLabel( GameObject go )
		{
			Label tempLabel = null;		
			labelLookup.TryGetValue( go, out tempLabel );
				
			return tempLabel;
		}

		public bool AllHaveSameLabel( List<GameObject> gos )
		{
			string compareLabel = null;

			foreach ( GameObject go in gos ) {
				Label lbl = GetLabel( go );

				if ( lbl == null )
					continue;

				if ( compareLabel == null )
					compareLabel = lbl.label;
				else if ( compareLabel != lbl.label )
					return false;
			}

			return true;
		}

		//this makes an algorithm that relies on a bool alleviate some overhead
		public void ResetUndoCheck()
		{
			if ( UndoHasBeenSetForCurrentLabel ) {
				Debug.Log( "Undo Check Reset for LabelController" );
				UndoHasBeenSetForCurrentLabel = false;
			}
		}

		// The interface to manipulating a label
		public void EditLabel( List<GameObject> gos, string newLabel, bool registerUndo = true )
		{
			// Apply to all objects selected
			List<GameObject> toEdit = new List<GameObject>();
			List<LabelData> toEditData = new List<LabelData> ();

			// only need to create a undo/redo for the first change, not the entire drag operation
			foreach ( GameObject go in gos ) {
				Label currLabel = GetLabel( go );

				// No label, or same as new -> no undo
				if ( currLabel == null || currLabel.label == newLabel )
					continue;

				// track objects that we changed
				toEdit.Add( go );

				// setup quick data
				LabelData c = currLabel.myData;
				c.label = newLabel;
				toEditData.Add( c );
			}

			// No changes required
			if ( toEdit.Count == 0 )
				return;

			// Make undo?
			if ( registerUndo && !UndoHasBeenSetForCurrentLabel ) {
				Label_Undo lu = new Label_Undo( toEdit );
				lu.RegisterUndo();
				UndoHasBeenSetForCurrentLabel = true;
			}

			NotificationCenter.DefaultCenter().PostNotification( this, "SetLabels", toEditData );
		}

		// I need to listen to these messages
		private void SetLabel( Notification n )
		{
			LabelData label = (LabelData) n.data;

			SetLabel( label );
		}

		private void SetLabel( LabelData data )
		{
			// find the label by objectID
			GameObject go = SceneObjectController.use.GetGOByID( data.objectID );

			if ( go == null )
				return;

			Label lbl = GetLabel( go );

			if ( lbl == null )
				return;

			lbl.myData = data;
		}

		private void SetLabels( Notification n )
		{
			List<LabelData> labels = (List<LabelData>) n.data;

			foreach ( LabelData l in labels ) {
				SetLabel( l );
			}
		}
		
		// called during a state transition
		private void DoStateTransition( Notification n )
		{
			TransitionAnatomyState state = (TransitionAnatomyState) n.data;

			// Do NOT disable labels that aren't included in the state
            // Rather, set them to default (so we can animate their restoration)
			List<GameObject> labelsWeSetProperly = new List<GameObject>();
			foreach ( LabelData l in state.finalState.labels ) {
				// find the label by objectID
				GameObject go = SceneObjectController.use.GetGOByID( l.objectID );

				if ( go == null )
					continue;
				
				Label myLabel = GetLabel( go );

				if ( myLabel == null )
					continue;

				myLabel.myData = l;
				labelsWeSetProperly.Add( go );
			}

            foreach (GameObject go in labelLookup.Keys)
            {
				if ( labelsWeSetProperly.Contains(go) )
					continue;

				Label tmp = labelLookup[go];

                // set this label to default
                tmp.SetToDefault();
            }

			// Allow quiz labels to be set properly
			bool needQuizLabels = ( state.finalState.quizData.Count == 0 ) ? true : false;
			allowLabels = needQuizLabels;
		}

		//this manages labels now. No more ManageLabels. We add it to our dictionary when that thing is created.
		public void RegisterLabel( Label label )
		{
			labelLookup.Add( label.gameObject, label ); //Any more complicated system and we might as well not have it.
		}

		public void UnregisterLabel( Label label )
		{
			labelLookup.Remove( label.gameObject );
		}

		Dictionary<GameObject, Label> labelLookup = new Dictionary<GameObject, Label>();

		private void OnApplicationQuitNotification()
		{
			applicationShuttingDown = true;
		}

		private void HandleOnFocusedSlideChange( PresenterSlideData_v1 data )
		{
			List<GameObject> labelsWeSetProperly = new List<GameObject>();
			foreach ( LabelData l in data.slideState.labels ) {
				// find the label by objectID
				GameObject go = SceneObjectController.use.GetGOByID( l.objectID );

				if ( go == null )
					continue;

				Label myLabel = GetLabel( go );

				if ( myLabel == null )
					continue;

				myLabel.myData = l;
				labelsWeSetProperly.Add( go );
			}

			foreach ( GameObject go in labelLookup.Keys )
			{
				if ( labelsWeSetProperly.Contains( go ) )
					continue;

				Label tmp = labelLookup[go];

				// set this label to default
				tmp.SetToDefault();
			}

			// Allow quiz labels to be set properly
			allowLabels = data.labelsAreEnabled;
		}

		private void HandleOnEditingStateChange()
		{
            // make all labels show when user enters edit mode
            if ( PresenterController.use.isEditing ) {
                allowLabels = true;
            }
            else if ( PresenterController.use != null && PresenterController.use.focusedSlide != null )
                allowLabels = PresenterController.use.focusedSlide.labelsAreEnabled;
			else
				allowLabels = true;
		}

		void Awake()
		{
			_instance = this;
		}

		void Start()
		{
			NotificationCenter.DefaultCenter().AddObserver( this, "SetLabel" );
			NotificationCenter.DefaultCenter().AddObserver( this, "SetLabels" );
			NotificationCenter.DefaultCenter().AddObserver( this, "OnApplicationQuitNotification" );

			PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;
			PresenterController.use.OnEditingStateChange += HandleOnEditingStateChange;
		}
	}
}
