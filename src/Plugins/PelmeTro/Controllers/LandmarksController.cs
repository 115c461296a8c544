/*
 * Coordinates landmark pins across all objects from one instance. It keeps a list of enabled
 * Landmarks components and answers queries over them. It applies bulk edits to selected pins,
 * registering undo and posting "UpdateLandmarks" or "DeleteLandmarks". It routes scene-state,
 * restore and show notifications to per-object components, queueing state entries whose parent
 * does not exist yet until SceneObjectAdded reports it. It also runs interactive placement: press
 * on anatomy spawns a ghost, dragging moves it, and release makes a new landmark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObvoRa;

namespace PelteTo
{

public class LandmarksController : Controller
{
	/// <summary>
	/// Set in Awake; the use accessor falls back to adding the component to rootGO.
	/// </summary>
	private static LandmarksController _use;
	public GameObject pinPrefab;
	public GameObject ghostPrefab;

	List<Landmarks> allLandmarksComponents = new List<Landmarks>();

	bool listenForDrag = false;

	/// <summary>
	/// Bounds for the uniform pin scale in BumpScale.
	/// </summary>
	public float maxSize = 3f;
	public float minSize = 0.3f;

	public event System.Action OnLandmarkListChange;

	public static LandmarksController use
	{
		get
		{
			// The negation uses Unity's object test, so a destroyed instance also counts as
			// missing; with no rootGO the accessor returns null.
			if(!_use)
			{
				if(rootGO == null)
				{
					return null;
				}
				_use = rootGO.AddComponent<LandmarksController>();
			}
			return _use;
		}
	}
	
	public float stepSize
	{
		// Ten steps span the range; with the defaults this is 0.1 * (3 - 0.3) = 0.27.
		get {return 0.1f * (maxSize - minSize);}
	}

	public void RegisterLandmarks(Landmarks landmarks)
	{
		allLandmarksComponents.Add(landmarks);
	}
	
	public void UnregisterLandmarks(Landmarks landmarks)
	{
		allLandmarksComponents.Remove(landmarks);
	}

	public void ToggleLandmarks(List<GameObject> objects)	// <= note: now toggles landmarks for multiple objects! :-)
	{
		List<Landmarks> allLandmarks = new List<Landmarks>();
		// Pins are hidden only if every object with a Landmarks component shows all of its pins.
		// One hidden pin anywhere makes the whole group show, so a mixed selection ends up fully
		// shown.
		bool allAreShown = true;
		foreach(GameObject goTemp in objects)
		{
			Landmarks landmarks = goTemp.GetComponent<Landmarks>();
			if(landmarks != null)
			{
		    allLandmarks.Add(landmarks);
		    if (!landmarks.AllPinsAreShown()) {
			  allAreShown = false;
		    }
			}
		}
		foreach(Landmarks landmarks in allLandmarks) 
		{
			if(allAreShown)
				landmarks.HideAllLandmarks();
			else
				landmarks.ShowAllLandmarks();
	    }
	}

	public void ToggleLandmarksToState(List<GameObject> objects, bool toState)	// <= note: now toggles landmarks for multiple objects! :-)
	{
		foreach(GameObject goTemp in objects)
		{
			Landmarks landmarks = goTemp.GetComponent<Landmarks>();
			if(landmarks != null)
			{
				if(toState)
					landmarks.ShowAllLandmarks();
				else
					landmarks.HideAllLandmarks();	    	
			}
		}
	}

	public void DeleteLandmarks(List<GameObject> pins) {
	  List<LandmarkData> localPins = new List<LandmarkData>();
	  List<GameObject> deletedLandmarks = new List<GameObject>();

	  foreach(GameObject go in pins) {
	    Landmark pin = go.GetComponent<Landmark>();
	    if(pin == null)
		  continue;
		// Only objects with a Landmark component count; the undo is registered before the
		// notification that carries the data to delete.
		localPins.Add(pin.myData);
		deletedLandmarks.Add(go);
	  }

	  if(localPins.Count > 0)
	  {
		LandmarkDelete_Undo undo = new LandmarkDelete_Undo(deletedLandmarks);
		undo.RegisterUndo();
	    NotificationCenter.DefaultCenter().PostNotification(this, "DeleteLandmarks", localPins);
	  }
	}

	public void HideAllVisisbleLandmarks() {
		List<Landmark> landmarks = GetAllVisibleLandmarks();
		List<GameObject> pins = new List<GameObject>();
		foreach(Landmark landmark in landmarks) {
		  pins.Add(landmark.gameObject);
		}

		// HideLandmarks registers one undo for the whole batch; with no visible pins nothing is
		// registered.
		if(pins.Count == 0) return;

		HideLandmarks(pins);
    }

	public List<LandmarkData> GetObjectPinList(GameObject go)
	{
		List<GameObject> selection = new List<GameObject>();
		selection.Add(go);

		return(GetObjectPinList(selection));
	}

    public List<LandmarkData> GetObjectPinList(List<GameObject> gos) 
	{
		List<LandmarkData> pinDataList = new List<LandmarkData>();

		foreach(GameObject go in gos)
		{
			Landmarks landmarks = go.GetComponent<Landmarks>();
			if(landmarks == null)
				continue;

			// The returned list holds the stored data instances, not copies.
			foreach(LandmarkData pinData in landmarks.myLandmarks)
			{
				pinDataList.Add(pinData);
			}
		}

		return(pinDataList);
    }

	public List<LandmarkData> GetAllVisibleLandmarkData()
	{
		List<LandmarkData> result = new List<LandmarkData>();

    foreach(Landmarks landmark in allLandmarksComponents) {
    result.AddRange(landmark.GetVisibleLandmarkData());
    }

    return(result);
	}

	public List<LandmarkData> GetAllLandmarkData()
	{
		List<LandmarkData> result = new List<LandmarkData>();

		foreach(Landmarks landmark in allLandmarksComponents) {
			result.AddRange(landmark.myLandmarks);
		}

		return(result);
	}

	public List<Landmark> GetAllVisibleLandmarks()
	{
		List<Landmark> result = new List<Landmark>();

		foreach(Landmarks landmarks in allLandmarksComponents) 
		{
			result.AddRange(landmarks.GetVisibleLandmarks());
		}

		return(result);
	}

	public bool GetLandmarkForData(LandmarkData ld, out PelteTo.Landmark landmark)
	{
		landmark = null;
		foreach(Landmarks lmarks in allLandmarksComponents)
		{
			// The search stops at the first component whose ID matches and returns its answer,
			// whether or not that component has the pin.
			if(ld.parentObjectID != lmarks.myID)
				continue;

			PelteTo.Landmark pin;
			if(lmarks.GetLandmarkForData(ld, out pin))
			{
				landmark = pin;
				return(true);
			}
			else
				return(false);
		}
		return(false);
	}

	public GameObject GetGOForLandmarkData(LandmarkData ld)
	{
		PelteTo.Landmark result;
		if(GetLandmarkForData(ld, out result))
			return(result.gameObject);
		else
			return(null);
	}

	public void BumpScale(int dir, List<GameObject> pins)
	{
		List<LandmarkData> goodLandmarks = new List<LandmarkData>();
		List<GameObject> goodPins = new List<GameObject>();

		float delta = dir * stepSize;
		foreach(GameObject go in pins)
		{
			Landmark pin = go.GetComponent<Landmark>();
			if(pin == null)
				continue;
			LandmarkData pd = pin.myData;

			// Scale is read from x and written back uniformly. Example: dir 1 at 2.9 gives 3.17,
			// clamped to 3; a pin already at 3 clamps to 3 again and is skipped, so it gets no
			// undo or notification.
			float newScale = pd.localScale.x + delta;
			newScale = Mathf.Clamp(newScale, minSize, maxSize);

			if(newScale == pd.localScale.x)
				continue;

			goodPins.Add(go);
			pd.localScale = newScale * Vector3.one;
			goodLandmarks.Add(pd);
		}
		if(goodPins.Count > 0)
		{
			Landmark_Undo undo = new Landmark_Undo(goodPins);
			undo.RegisterUndo();
			NotificationCenter.DefaultCenter().PostNotification(this, "UpdateLandmarks", goodLandmarks);
		}
	}

	public void InvertSelection()
	{
		// Works only on a non-empty landmark selection; the new selection is every visible pin
		// that was not selected.
		if(CASelection.use.selectionType != CASelection.SelectionType.landmark || CASelection.use.selection.Count == 0)
			return;

		List<GameObject> cells = new List<GameObject>(CASelection.use.selection);
		List<Landmark> allVisible = GetAllVisibleLandmarks();

		List<GameObject> newList = new List<GameObject>();
		foreach(Landmark lm in allVisible)
		{
			if(!cells.Contains(lm.gameObject))
				newList.Add(lm.gameObject);
		}
		
		CASelection.use.SetByList(newList, CASelection.SelectionType.landmark);
	}

	public void HideLandmarks(List<GameObject> pins) {
	  	List<LandmarkData> hiddenLandmarks = new List<LandmarkData>();
	  	foreach(GameObject go in pins) {
		    Landmark pin = go.GetComponent<Landmark>();
		    if(pin != null)
			{
				hiddenLandmarks.Add(pin.myData);
				pin.transition.PopOutAndDie();
			}
			// Every passed object leaves the selection, including objects without a Landmark
			// component.
			CASelection.use.Remove(go);
	  	}
		if(hiddenLandmarks.Count > 0)
		{
		 	LandmarkHide_Undo undo = new LandmarkHide_Undo(hiddenLandmarks);
			undo.RegisterUndo();
		}
  	}

	/// <summary>
	/// Set once an undo covers the current label edit, so later SetLabels calls only post updates
	/// until ResetUndoCheck clears it.
	/// </summary>
	bool undoHasBeenSetForCurrentLabel = false;
    public void SetLabels(string label, List<GameObject> pins) {
	  	List<LandmarkData> goodLandmarks = new List<LandmarkData>();
		List<GameObject> goodPins = new List<GameObject>();
	  	foreach(GameObject go in pins)
		{
		    Landmark pin = go.GetComponent<Landmark>();
		    if(pin == null)
			  continue;
			LandmarkData pd = pin.myData;
		  	if(pd.label == label)
				continue;

			// special case - if only text is changing need to be sure to only set undo to before changing starts and after changing stops
			goodPins.Add(go);
		    	pd.label = label;
		    	goodLandmarks.Add(pd);
	  	}
		if(goodPins.Count>0)
		{
			if(!undoHasBeenSetForCurrentLabel)
			{
				Landmark_Undo undo = new Landmark_Undo(goodPins);
				undo.RegisterUndo();
				undoHasBeenSetForCurrentLabel = true;
			}
			NotificationCenter.DefaultCenter().PostNotification(this, "UpdateLandmarks", goodLandmarks);
		}
  	}

	public void ResetUndoCheck() {
		if(undoHasBeenSetForCurrentLabel) {
			Debug.Log ("Undo Check Reset for LandmarksController");
			undoHasBeenSetForCurrentLabel = false;
		}
	}

    public void SetHeadColor(Color color, List<GameObject> pins) 
	{
	  	List<LandmarkData> goodLandmarks = new List<LandmarkData>();
		List<GameObject> goodPins = new List<GameObject>();
	  	foreach(GameObject go in pins)
		{
		    Landmark pin = go.GetComponent<Landmark>();
		    if(pin == null)
			  continue;
			LandmarkData pd = pin.myData;
		  	// Pins whose color already equals the new one are skipped and get no undo.
		  	if(pd.color == color)
				continue;

			goodPins.Add(go);
	    	pd.color = color;
	    	goodLandmarks.Add(pd);
	  	}
		if(goodPins.Count>0)
		{
			Landmark_Undo undo = new Landmark_Undo(goodPins);
			undo.RegisterUndo();
			NotificationCenter.DefaultCenter().PostNotification(this, "UpdateLandmarks", goodLandmarks);
		}
  	}

	void Awake()
	{
		// Makes this instance the one returned by use.
		_use = this;
	}

	void Start()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "LandmarkToggled");
		NotificationCenter.DefaultCenter().AddObserver(this, "SetLandmarkList");
		NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
		NotificationCenter.DefaultCenter().AddObserver(this, "RestoreLandmarks");
		NotificationCenter.DefaultCenter().AddObserver(this, "ShowLandmarks");
		NotificationCenter.DefaultCenter().AddObserver(this, "SceneObjectAdded");
		NotificationCenter.DefaultCenter().AddObserver(this, "AssetStreamingIsComplete");

		// NameToLayer returns -1 when no layer has this name.
		anatomyLayer = LayerMask.NameToLayer("Anatomy");
	}
	
	/// <summary>
	/// Pairs a queued landmark with the notification that carried its state, so the whole state can
	/// be replayed once the parent exists.
	/// </summary>
	class LandmarkDataAndState
	{
		public LandmarkData Data;
		public Notification State;

		public LandmarkDataAndState(LandmarkData data, Notification state)
		{
			Data = data;
			State = state;
		}
	}
	List<LandmarkDataAndState> waitingForParent = new List<LandmarkDataAndState>();
	void SceneObjectAdded(Notification n)
	{
		// The notification's data is the added object's ID. Each queued entry for that ID makes
		// the parent apply the stored state after a delay, adding a Landmarks component if needed;
		// other entries stay queued.
		if(waitingForParent.Count == 0)
			return;
		string addedID = (string)n.data;
		List<LandmarkDataAndState> stillWaitingForParent = new List<LandmarkDataAndState>();

		foreach(LandmarkDataAndState stillLaa in waitingForParent)
		{
			if(stillLaa.Data.parentObjectID == addedID)
			{
				GameObject parent = SceneObjectController.use.GetGOByID(stillLaa.Data.parentObjectID);
				if(parent == null)
					Debug.LogError("parent object still null.");
				Landmarks landmarks = parent.GetComponent<Landmarks>();
				if(landmarks == null)
					landmarks = parent.AddComponent<Landmarks>();
				landmarks.WaitThenDoStateTransition(stillLaa.State);
			}
			else
				stillWaitingForParent.Add(stillLaa);
		}
		waitingForParent = stillWaitingForParent;
	}

	void DoStateTransition(Notification n)
	{
		// don't do anything if inApp
		if(ProductManager.use.product == ProductManager.Product.inApp)
			return;

		// A new state replaces any entries still waiting from the previous one.
		waitingForParent.Clear();

		TransitionAnatomyState toState = (TransitionAnatomyState)n.data;
		foreach(LandmarkData ld in toState.finalState.landmarks)
		{
			GameObject parent = SceneObjectController.use.GetGOByID(ld.parentObjectID);
			if(parent == null)
			{
				waitingForParent.Add(new LandmarkDataAndState(ld, n));
				continue;
			}
			Landmarks component = parent.GetComponent<Landmarks>();
			// Existing components get this notification through their own observer, so only a
			// newly added component is called directly.
			if(component == null)
			{
				component = parent.AddComponent<Landmarks>();
				component.DoStateTransition(n);
				continue;
			}
		}
	}

	void RestoreLandmarks(Notification n)
	{
		List<LandmarkData> toRestore = (List<LandmarkData>)n.data;
		// Restored data is added only to objects that exist and already have a Landmarks
		// component; the rest are skipped.
		foreach(LandmarkData restore in toRestore)
		{
			GameObject parent = SceneObjectController.use.GetGOByID(restore.parentObjectID);
			if(parent == null)
				continue;
			Landmarks component = parent.transform.GetComponent<Landmarks>();
			if(component == null)
				continue;
			component.AddLandmark(restore);
		}
	}

	void ShowLandmarks(Notification n)
	{
	  List<LandmarkData> ps = (List<LandmarkData>)n.data;
	  foreach(LandmarkData ld in ps)
	  {
	    GameObject parent = SceneObjectController.use.GetGOByID(ld.parentObjectID);
	    if(parent == null)
		  continue;
	    Landmarks component = parent.GetComponent<Landmarks>();
	    if(component == null)
		  continue;
	    // ShowLandmark makes a pin only for a frame already in the component's data.
	    component.ShowLandmark(ld.frame);
	  }
	}

	void LandmarkToggled(Notification n) {
		bool state = (bool)n.data;
		// Pointer notifications are listened for only while landmark mode is on.
		if(state) {
		    NotificationCenter.DefaultCenter().AddObserver(this, "PressOnBackground");
			NotificationCenter.DefaultCenter().AddObserver(this, "PressOnAnatomy");
		    NotificationCenter.DefaultCenter().AddObserver(this, "DragOnAnatomy");
		} else {
		    NotificationCenter.DefaultCenter().RemoveObserver(this, "PressOnAnatomy");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "PressOnBackground");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "DragOnAnatomy");
		}
	}

	void PressOnBackground(Notification n) {
		if(!CAButtonType.IsPrimary())
			return;

		bool state = (bool)n.data;
		// On zSpace, a press on the background makes the stylus buzz.
		if (state)
		{
			if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
			{
				zSpaceStylusController.use.RequestBuzz();
			}
		}
	}

	GameObject _ghost;

	GameObject _initialPickedGO;
	Plane _initialPickPlane;

	void PressOnAnatomy(Notification n) {
		if(!CAButtonType.IsPrimary())
			return;

		bool state = (bool)n.data;

		if(state) {
			// A press creates the ghost at the hit and records the object and a plane through the
			// hit point facing along the camera's forward axis; DragOnAnatomy uses that plane when
			// the pointer leaves the anatomy.
			_ghost = (GameObject)Instantiate(ghostPrefab);
			_initialPickedGO = UICamera.lastHit.transform.gameObject;
			_initialPickPlane = new Plane(UICamera.currentCamera.transform.forward, UICamera.lastHit.point);
			PlaceAtHit(UICamera.lastHit, _ghost);
			listenForDrag = true;
		}
		else if(listenForDrag) 
		{
			listenForDrag = false;

			bool floating = false;
		
			GameObject pickedGO = UICamera.lastHit.transform == null ? null : UICamera.lastHit.transform.gameObject;
			// Releasing off anatomy falls back to the object first pressed and marks the landmark
			// as floating.
			if(pickedGO == null || pickedGO.layer != anatomyLayer)
			{
				pickedGO = _initialPickedGO;
				floating = true;
			}

			Landmarks landmarks = pickedGO.GetComponent<Landmarks>();
			// Only objects with a Landmarks component get a landmark; the ghost is destroyed
			// either way.
			if(landmarks != null)
			{
				Landmark pin = landmarks.MakeNewLandmark(_ghost.transform.position, _ghost.transform.rotation, floating);
				LandmarkMake_Undo undo = new LandmarkMake_Undo(pin.myData);
				undo.RegisterUndo();
				StartCoroutine(WaitThenSelect(pin));
			}
			
			Destroy(_ghost);
		}
	}

	IEnumerator WaitThenSelect(Landmark pin)
	{
		// Waits 0.2 seconds before simulating a click on the new pin.
		yield return new WaitForSeconds(0.2f);
		pin.TriggerOnClick();
	}

	void DragOnAnatomy()
	{
		if(!listenForDrag)
			return;

		// checking if mouse is inside gameobject, if not use initial point
		if(UICamera.lastHit.transform == null || UICamera.lastHit.transform.gameObject.layer != anatomyLayer)
		{
			float distanceToPlane;

			// Uses the stylus ray on zSpace, else the UI camera's ray.
			Ray mouseRay = zSpaceController.isUsingZSpace? zSpaceStylus.use.stylusRay : UICamera.currentRay;
			// Plane.Raycast returns false when the ray is parallel to the plane or points away
			// from it, which leaves the ghost where it was.
			if (_initialPickPlane.Raycast(mouseRay, out distanceToPlane))
			{
				_ghost.transform.position = mouseRay.GetPoint(distanceToPlane);
				_ghost.transform.rotation = UICamera.currentCamera.transform.rotation;
				// The ghost takes the camera's rotation and is tipped 90 degrees about its x axis,
				// so its up axis points along the camera's forward direction.
				_ghost.transform.Rotate(Vector3.right, 90f, Space.Self);
			}
		}
		else
			PlaceAtHit(UICamera.lastHit, _ghost);
	}

	void PlaceAtHit(RaycastHit hit, GameObject go)
	{
		go.transform.position = hit.point;
		// LookRotation aims the z axis along the surface normal; the 90 degree turn about local x
		// then brings the y axis onto the normal, so the object stands upright on the surface.
		go.transform.rotation = Quaternion.LookRotation(hit.normal);
		go.transform.Rotate(Vector3.right, 90f, Space.Self);
	}

	int anatomyLayer = -1;

	void SetLandmarkList(Notification n) 
	{
		List<LandmarkData> landmarks = (List<LandmarkData>)n.data;

		// Landmark lists from notifications are applied with a transition time of -1.
		SetLandmarkList(landmarks, -1f);
	}

	void SetLandmarkList(List<LandmarkData> landmarks, float time) 
	{
		List<LandmarkData> needNew = new List<LandmarkData>();
		List<LandmarkData> neededDelete = new List<LandmarkData>();
		List<LandmarkData> needsMove = new List<LandmarkData>();

		List<int> frames = new List<int>();

		foreach(LandmarkData ld in landmarks)
		{
			PelteTo.Landmark existing;
			// Each listed landmark that already has a pin is moved to its new data; the rest are
			// gathered for creation.
			if(GetLandmarkForData(ld, out existing))
			{
				// our object is still alive, just needs to move/rotate/trans/scale
				existing.transition.DoStateTransition(ld, time);
				frames.Add(existing.frame);
			}
			else
			{
				needNew.Add(ld);
			}
		}

		List<Landmark> ueLMS = GetAllVisibleLandmarks();
		foreach(Landmark go in ueLMS)
		{
			// Visible pins whose frame is not listed are transitioned with show set to false,
			// which changes their own data object.
			if(frames.Contains(go.frame))
				continue;
			LandmarkData ldTemp = go.myData;
			ldTemp.show = false;
			go.transition.DoStateTransition(ldTemp, time);
		}

		// tell whoever is waiting that the ones that didn't change are moved
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateLandmarks", needsMove);

		// need to add the new ones
		foreach(LandmarkData ld in needNew)
		{
			GameObject parent = SceneObjectController.use.GetGOByID(ld.parentObjectID);
			if(parent == null)
				continue;

			Landmarks component = parent.transform.GetComponent<Landmarks>();
			if(component == null)
				continue;

			// New landmarks are stored as copies on objects that exist and have a Landmarks
			// component; the rest are skipped.
			component.AddLandmark(ld.Copy());
		}
	}

}

}
