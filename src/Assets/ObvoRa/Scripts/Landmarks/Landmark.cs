/*
 * Holds landmark pins: LandmarkData is a serializable snapshot of one pin, and Landmark is the
 * scene component that applies such snapshots to its transform and appearance. Each Landmark
 * setter raises OnChange with a freshly built snapshot, but only when the value really changes.
 * Landmarks react to UpdateLandmarks, DeleteLandmarks and HideLandmarks notifications, and pick
 * entries whose parent object ID and frame match their own. The undo classes capture snapshots or
 * lists when constructed, and when undone they post them back to LandmarksController.use under the
 * matching notification name. Start registers the pin with its parent's Landmarks component and
 * the notification center, and OnDestroy undoes that registration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using ObvoRa;
using PelteTo;

[Serializable]
public class LandmarkData
{
	public bool show = false;
	public string parentObjectID = String.Empty;
	/// <summary>
	/// These Unity types are skipped by the XML serializer; they are written and read as strings
	/// through the positionXml, rotationXml, scaleXml and colorString properties below.
	/// </summary>
	[XmlIgnore] public Vector3 localPosition = Vector3.zero;
	[XmlIgnore] public Quaternion localRotaion = Quaternion.identity;
	[XmlIgnore] public Vector3 localScale = Vector3.one;
	[XmlIgnore] public Color color = Color.blue;
	public bool isFloating = false;
	public string label = String.Empty;
	public int frame = -1;
	public int frmFrame = -1;

	// don't save this, it is just for the editor/xmlmanifest
#pragma warning disable 414
	private int _parentFrame = -1;
#pragma warning restore 414

	public LandmarkData()
	{
	}

	/********** XML Support ***************/
	[XmlElement("localPosition")]
	public string positionXml
	{
		get
		{
			// The serializer reads this getter when saving and calls the setter when loading, so
			// the string format is whatever Utilities uses for both directions.
			return Utilities.VectorToString(localPosition);
		}
		set
		{
			localPosition = Utilities.StringToVector(value);
		}
	}
	
	[XmlElement("localRotaion")]
	public string rotationXml
	{
		get
		{
			return Utilities.QuatToString(localRotaion);
		}
		set
		{
			localRotaion = Utilities.StringToQuat(value);
		}
	}

	[XmlElement("localScale")]
	public string scaleXml
	{
		get
		{
			return Utilities.VectorToString(localScale);
		}
		set
		{
			localScale = Utilities.StringToVector(value);
		}
	}

	[XmlElement("color")]
	public string colorString
	{
		get  { return Utilities.ColorToString( color ); }
		set 
		{ 
			color = Utilities.StringToColor( value ); 
		}
	}

	/********** XML Support ***************/
	
	
	//this lets us bring label data objects in from slide and anatomy state data
	public LandmarkData Copy()
	{
		// The result carries frame and frmFrame but not the private _parentFrame, so a copy never
		// re-runs the frame-to-ID mapping done in parentFrame.
		return new LandmarkData() {
			color = this.color,
			parentObjectID = this.parentObjectID,
			localPosition = this.localPosition,
			localRotaion = this.localRotaion,
			localScale = this.localScale,
			show = this.show,
			isFloating = this.isFloating,
			label = this.label.ToString(),
			frmFrame = frmFrame,
			frame = frame
		};
	}
	
	/// <summary>
	/// Only color, label, show and the three local transform values are compared. Two entries that
	/// differ only in parentObjectID, isFloating, frame or frmFrame therefore count as the same.
	/// </summary>
	public bool IsTheSame( LandmarkData compareTo )
	{
		if ( compareTo.color != this.color )
			return false;
		if ( compareTo.label != this.label)
			return false;
		if ( compareTo.show != this.show )
			return false;
		if ( compareTo.localPosition != this.localPosition )
			return false;
		if ( compareTo.localRotaion != this.localRotaion )
			return false;
		if ( compareTo.localScale != this.localScale )
			return false;

		return true;
	}
	
	/// <summary>
	/// Unlike Copy, this leaves frame and frmFrame untouched, so the target keeps its own frame
	/// identity.
	/// </summary>
	public void SetFromData( LandmarkData data )
	{
		this.color = data.color;
		this.parentObjectID = data.parentObjectID;
		this.localPosition = data.localPosition;
		this.localRotaion = data.localRotaion;
		this.localScale = data.localScale;
		this.show = data.show;
		this.isFloating = data.isFloating;
		this.label = data.label;
	}	
	
	[Obsolete("Use Object ID Instead")]
	public int parentFrame
	{
		get { return _parentFrame; }
		set
		{ 
			_parentFrame = value;
			// this will set the label data's objectID after loading from a manifest
			if ( value != -1  ) {
				// Any value other than -1 is turned into an object ID, so a manifest that stores
				// only a frame number still ends up with parentObjectID filled in.
				parentObjectID = CA_FrameNumberMapping.use.GetID( value );
			}
		}
	}	
}

namespace PelteTo
{
	//this is the class that is designed to undo any movement to anything on any frame
	public class Landmark_Undo
	{
		public List<LandmarkData> startLandmarkData;	

		public Landmark_Undo( List<GameObject> gos )
		{
			startLandmarkData = new List<LandmarkData>();

			foreach ( GameObject go in gos ) {
				Landmark current = go.GetComponent<Landmark>();

				if ( current == null )
					continue;
				// myData builds a new LandmarkData on every read, so the stored snapshot keeps the
				// starting state even if the pin moves afterwards.
				startLandmarkData.Add( current.myData );
			}				
		}

		public void RegisterUndo()
		{
			UndoManager.UndoActionDelegate UndoCallback = new UndoManager.UndoActionDelegate( UndoAction );
			UndoManager.use.AddUndoAction( UndoCallback );
		}

		public void UndoAction()
		{
			// Each receiving Landmark applies only the first entry whose parent ID and frame match
			// its own, which puts every captured pin back to its starting state.
			NotificationCenter.DefaultCenter().PostNotification( LandmarksController.use, "UpdateLandmarks", startLandmarkData );
		}
	}

	//this is the class that is designed to undo creation of landmarks
	public class LandmarkMake_Undo
	{
		public LandmarkData newLandmark;

		public LandmarkMake_Undo( LandmarkData landmarkData )
		{
			newLandmark = landmarkData;
		}

		public void RegisterUndo()
		{
			UndoManager.UndoActionDelegate UndoCallback = new UndoManager.UndoActionDelegate( UndoAction );
			UndoManager.use.AddUndoAction( UndoCallback );
		}

		public void UndoAction()
		{
			List<LandmarkData> landmarksList = new List<LandmarkData>();
			
			landmarksList.Add( newLandmark );
			// Undoing a creation is a delete of the single created entry; receivers match it by
			// parent object ID and frame.
			NotificationCenter.DefaultCenter().PostNotification( LandmarksController.use, "DeleteLandmarks", landmarksList );
		}
	}

	//this is the class that is designed to undo deleting landmarks
	public class LandmarkDelete_Undo
	{
		public List<LandmarkData> startLandmarkData;

		public LandmarkDelete_Undo( List<GameObject> gos )
		{
			startLandmarkData = new List<LandmarkData>();

			foreach ( GameObject go in gos ) {
				Landmark current = go.GetComponent<Landmark>();
				if ( current == null )
					continue;
				startLandmarkData.Add( current.myData );
			}				
		}

		public void RegisterUndo()
		{
			UndoManager.UndoActionDelegate UndoCallback = new UndoManager.UndoActionDelegate( UndoAction );
			UndoManager.use.AddUndoAction( UndoCallback );
		}

		public void UndoAction()
		{
			// The captured snapshots are posted as RestoreLandmarks so the controller can rebuild
			// the deleted pins.
			NotificationCenter.DefaultCenter().PostNotification( LandmarksController.use, "RestoreLandmarks", startLandmarkData );
		}
	}

	//this is the class that is designed to undo hiding landmarks
	public class LandmarkHide_Undo
	{
		public List<LandmarkData> hiddenLandmarks = new List<LandmarkData>();

		public LandmarkHide_Undo( List<LandmarkData> toUndo )
		{
			// The incoming list is copied, so later changes to the caller's list do not alter what
			// this undo restores.
			hiddenLandmarks = new List<LandmarkData>( toUndo );
		}

		public void RegisterUndo()
		{
			UndoManager.UndoActionDelegate UndoCallback = new UndoManager.UndoActionDelegate( UndoAction );
			UndoManager.use.AddUndoAction( UndoCallback );
		}

		public void UndoAction()
		{
			NotificationCenter.DefaultCenter().PostNotification( LandmarksController.use, "ShowLandmarks", hiddenLandmarks );
		}
	}

	//this is our basic landmark behavior.  We just want to send data and let it know when things update.
	public class Landmark : MonoBehaviour
	{
		private LandmarkAppearance myAppearance;
		public LandmarkTransition transition;
		
		public event Action<LandmarkData> OnChange;

		//You can change this to any damn transform you want if you move it in the structure HOWEVER, make sure you set the 
		//root someplace...because it can get complicated otherwise.
		public GameObject shaft;
		public GameObject head;
		/// <summary>
		/// This default is overwritten in Awake with the head's real local position, which
		/// UpdateFloatingPin restores when the pin stops floating.
		/// </summary>
		private Vector3 initialHeadPosition = new Vector3( 0.0f, 0.008f, 0.0f );
		private bool _floatingPin = false;
		private Landmarks _parentLandmarks = null;
		private int _myFrame = -1;
		private string _myLabel = String.Empty;
		private string _parentID = String.Empty;

		//this lets us bring label data objects in from slide and anatomy state data
		public LandmarkData myData
		{ 
			get
			{ 
				// The snapshot leaves out show and frmFrame, so those keep their LandmarkData
				// defaults (false and -1).
				return new LandmarkData()
				{ 
							frame = this.frame,
							color = this.color,
							label = this.label,
							parentObjectID = this.parentID,
							localRotaion = this.rotation,
							localPosition = this.position,
							localScale = this.scale,
							isFloating = this.floatingPin
				}; 
			}
			
			set
			{ 
				// The parent is applied first, so the local position, rotation and scale that
				// follow are taken relative to the new parent. Frame is never assigned here, which
				// keeps the matching key stable across updates.
				this.parentID = value.parentObjectID;
				this.rotation = value.localRotaion;
				this.position = value.localPosition;
				this.scale = value.localScale;
				this.label = value.label;
				this.color = value.color;
				this.floatingPin = value.isFloating;
			}
		}

		//myAppearance is the final receiver of this label's color after it receives the color from the landmarkappearance component, 
		//and it tells appearance color to calculate the color variations for its children (opacity, et cetera)
		public Color color
		{ 
			get
			{ 
				return myAppearance.color; 
			}
			set
			{ 
				// Assigning the same color does nothing, which avoids firing OnChange repeatedly
				// while an unchanged snapshot is applied.
				if ( value == myAppearance.color )
					return; 

				myAppearance.color = value; 

				if ( OnChange != null )
					OnChange( myData );
			}
		}
		
		public string label
		{ 
			get { return _myLabel; }
			set 
			{ 
				if ( value == _myLabel )
					return; 
				
				_myLabel = value;

				if ( OnChange != null )
					OnChange( myData );
			}
		}

		public int frame
		{
			get { return _myFrame; }
			set { _myFrame = value; }
		}

		public string parentID
		{ 
			get { return _parentID; }
			set 
			{ 
				if ( value == _parentID )
					return;

				// If no scene object has this ID, the setter returns early: the pin keeps its old
				// parent and _parentID, and OnChange is not raised.
				GameObject go = SceneObjectController.use.GetGOByID( value );

				if ( go == null )
					return;

				transform.parent = go.transform;
				_parentID = value;

				if ( OnChange != null )
					OnChange( myData );
			}
		}

		public Vector3 position
		{
			get { return transform.localPosition; }
			set
			{
				if ( value == transform.localPosition )
					return;
				
				transform.localPosition = value;

				if ( OnChange != null )
					OnChange( myData );
			}
		}

		public Vector3 scale
		{
			get { return transform.localScale; }
			set
			{ 
				// Only uniform scales are accepted. For example, (1, 2, 1) fails the x-to-y check,
				// so the scale resets to (1, 1, 1) without raising OnChange. (2, 2, 2) passes and
				// is applied if it differs from the current scale.
				if ( !Mathf.Approximately( value.x, value.y ) || !Mathf.Approximately( value.z, value.y ) ) {
					transform.localScale = Vector3.one;
					return;
				}

				if ( value == transform.localScale )
					return;

				transform.localScale = value;

				if ( OnChange != null )
					OnChange( myData );
			}
		}

		public Quaternion rotation
		{
			get { return transform.localRotation; }
			set
			{
				if ( value == transform.localRotation )
					return;

				transform.localRotation = value;

				if ( OnChange != null )
					OnChange( myData );
			}
		}
		
		public bool floatingPin
		{ 
			get 
			{  
				return _floatingPin; 
			}
			
			set
			{ 
				if ( _floatingPin == value )
					return;

				_floatingPin = value; 
				// The head and shaft are rearranged before listeners hear of the change.
				UpdateFloatingPin();

				if ( OnChange != null )
					OnChange( myData );
			}
		}

		//this replaces numerous notifications from the previous incarnation of the landmarks
		private void UpdateLandmarks( Notification notification )
		{
			List<LandmarkData> myList = (List<LandmarkData>)notification.data;

			foreach ( LandmarkData ld in myList ) {
				// The match key is parent object ID plus frame. Only the first matching entry is
				// applied, so duplicates later in the list are ignored.
				if ( ld.parentObjectID == _parentID && ld.frame == _myFrame ) {
					myData = ld;
					break;
				}
			}
		}

		private void DeleteLandmarks( Notification notification )
		{
			List<LandmarkData> myList = (List<LandmarkData>)notification.data;

			foreach ( LandmarkData ld in myList ) {
				if ( ld.parentObjectID == _parentID && ld.frame == _myFrame ) {
					// The pop-out transition removes the object, and the matching entry is also
					// dropped from the parent Landmarks' data.
					transition.PopOutAndDie();
					_parentLandmarks.RemoveLandmarkData( ld );
					break;
				}
			}
		}
		
		private void HideLandmarks( Notification notification )
		{
			List<LandmarkData> myList = (List<LandmarkData>)notification.data;
			
			foreach ( LandmarkData ld in myList ) {
				if ( ld.parentObjectID == _parentID && ld.frame == _myFrame ) {
					// Same visual removal as DeleteLandmarks, but the parent's data is left in
					// place, so ShowLandmarks can bring the pin back.
					transition.PopOutAndDie();
					break;
				}
			}
		}

		//on click we just fire the notification giving the landmark its data
		private void OnClick()
		{
			NotificationCenter.DefaultCenter().PostNotification( this, "ClickLandmark", myData );
		}

		
		private void OnTooltip( bool show )
		{
			NotificationCenter.DefaultCenter().PostNotification( this, "TooltipLandmark", show );
		}

		void UpdateFloatingPin()
		{
			if ( _floatingPin ) {
				// A floating pin has its head moved to the origin and its shaft hidden; otherwise
				// the head returns to the position captured in Awake.
				head.transform.localPosition = Vector3.zero;
				shaft.SetActive( false );
			} else {
				head.transform.localPosition = initialHeadPosition;
				shaft.SetActive( true );
			}
		}

		void OnDestroy()
		{
			if ( CASelection.use != null ) {
				CASelection.use.Remove( gameObject );
			}

			// _parentLandmarks is the component found in Start.
			_parentLandmarks.UnregisterLandmark(this);

			NotificationCenter.DefaultCenter().RemoveObserver( this, "UpdateLandmarks" );
			NotificationCenter.DefaultCenter().RemoveObserver( this, "DeleteLandmarks" );
			NotificationCenter.DefaultCenter().RemoveObserver( this, "HideLandmarks" );

			if ( ApplicationVariables.use != null )
				ApplicationVariables.use.OnChange -= UpdatePinSize;
		}

		void Start()
		{
			// The parent transform is expected to carry a Landmarks component, which keeps the
			// registry of its pins.
			_parentLandmarks = transform.parent.GetComponent<Landmarks>();
			_parentLandmarks.RegisterLandmark( this );

			NotificationCenter.DefaultCenter().AddObserver( this, "UpdateLandmarks" );
			NotificationCenter.DefaultCenter().AddObserver( this, "DeleteLandmarks" );
			NotificationCenter.DefaultCenter().AddObserver( this, "HideLandmarks" );

			ApplicationVariables.use.OnChange += UpdatePinSize;

			// Start applies the stored floating state and the platform-dependent size once, then
			// UpdatePinSize runs again whenever ApplicationVariables raises OnChange.
			UpdateFloatingPin();
			UpdatePinSize();
		}

		void Awake()
		{
			myAppearance = GetComponent<LandmarkAppearance>();
			transition = GetComponent<LandmarkTransition>();
			// Recording the head's position here, before Start calls UpdateFloatingPin, gives the
			// non-floating layout the prefab's own head offset.
			initialHeadPosition = head.transform.localPosition;
		}

		void UpdatePinSize()
		{
			// On zSpace the ConstantSize value is 10000, and on every other platform it is 4500.
			// Nothing changes if no ConstantSize component is attached.
			if ( ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace) {
				ConstantSize c = gameObject.GetComponent<ConstantSize>();
				if (c != null) {
					c.size = 10000;
				}

			} else {
				ConstantSize c = gameObject.GetComponent<ConstantSize>();
				if (c != null) {
					c.size = 4500;
				}
			}
		}

                /// <summary>
                /// Gives outside code a public way to post the ClickLandmark notification that the
                /// private OnClick handler sends.
                /// </summary>
                public void TriggerOnClick() 
                {
                        OnClick();
                }
	}
}
