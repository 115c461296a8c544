/*
 * Keeps the landmark data stored for one scene object and the pin objects that show some of it.
 * myLandmarks holds the data, and myPins maps a frame number to its live pin. myPins is filled
 * only through RegisterLandmark, never by MakePin itself. DoStateTransition drives the pins from
 * scene-state notifications: it updates the pins that match, pops out the rest and creates the
 * missing ones. While enabled, the component is registered with LandmarksController so the
 * controller can query it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelteTo;

public class Landmarks : MonoBehaviour
{
	public List<LandmarkData> myLandmarks = new List<LandmarkData>();
	/// <summary>
	/// Keyed by frame, which identifies a landmark within this object.
	/// </summary>
	private Dictionary<int, Landmark> myPins = new Dictionary<int, Landmark>();
	private string _myID = string.Empty;
	private int _lastStateTransition = -1;
	/// <summary>
	/// Multiplier for new pins' scale: it stays 1 for the in-app product and becomes 25 otherwise.
	/// </summary>
	private float defaultScale = 1f;

	public string myID {
		get {
			return(_myID);
		}
	}

	void Start()
	{
		// Without a SceneObject the ID stays empty, so the parentObjectID checks below will only
		// match data with an empty parent ID.
		SceneObject sceneObject = GetComponent<SceneObject>();
		if(sceneObject != null)
			_myID = sceneObject.myID;

		if(ProductManager.use.product != ProductManager.Product.inApp)
			defaultScale = 25f;
	}

	public void RegisterLandmark(Landmark landmark)
	{
		// The first pin registered for a frame wins; a later pin with the same frame is ignored
		// and is not subscribed to.
		if(myPins.ContainsKey(landmark.frame) == false)
		{
			myPins.Add(landmark.frame, landmark);	
			landmark.OnChange += HandleOnChange;
		}
	}

	public void UnregisterLandmark(Landmark landmark)
	{
		// Only the exact pin that was registered is removed, so another pin carrying the same
		// frame cannot evict it.
		if(myPins.ContainsKey(landmark.frame) && myPins[landmark.frame] == landmark)
		{
			myPins.Remove(landmark.frame);
			landmark.OnChange -= HandleOnChange;
		}
	}

	public void SetAllLandmarksVisible(bool visible)
	{
		if(visible)
			ShowAllLandmarks();
		else
			HideAllLandmarks();
	}

	public void ShowAllLandmarks()
	{
		foreach(LandmarkData ld in myLandmarks)
		{
			if(myPins.ContainsKey(ld.frame))
				continue; // already showing it

			Landmark pin = MakePin(ld);
		}
	}

	/// <summary>
	/// Copies a pin's edited data into the stored entry with the same frame, so myLandmarks follows
	/// the pin; data with no matching frame is ignored.
	/// </summary>
	void HandleOnChange (LandmarkData changedData)
	{
		foreach(LandmarkData ld in myLandmarks)
		{
			if(ld.frame == changedData.frame)
			{
				ld.SetFromData(changedData);
				break;
			}
		}
	}

	public Landmark ShowLandmark(int frame)
	{
		// An existing pin is returned as is. Otherwise a pin is made only if the data list holds
		// this frame, else null is returned, which DoStateTransition uses to decide whether to add
		// the data.
		if(myPins.ContainsKey(frame))
			return(myPins[frame]);

		foreach(LandmarkData ld in myLandmarks)
		{
			if(ld.frame != frame)
				continue;

			Landmark pin = MakePin(ld);

			return(pin);
		}

		return(null);
	}

	public void HideAllLandmarks()
	{
		foreach(LandmarkData ld in myLandmarks)
		{
			Landmark pin;
			// Pins are only told to pop out here; this method does not remove them from myPins.
			if(myPins.TryGetValue(ld.frame, out pin))
			{
				pin.transition.PopOutAndDie();
			}
		}
	}

	public List<Landmark> GetVisibleLandmarks()
	{
		List<Landmark> visibles = new List<Landmark>();

		foreach(Landmark pin in myPins.Values)
			visibles.Add(pin);

		return(visibles);
	}

	public List<LandmarkData> GetVisibleLandmarkData()
	{
		List<LandmarkData> result = new List<LandmarkData>();
		foreach(Landmark pin in myPins.Values)
		{
			result.Add(pin.myData);
		}

		return(result);
	}

	public bool AllPinsAreShown()
	{
		foreach(LandmarkData landmark in myLandmarks)
		{
			if(myPins.ContainsKey(landmark.frame) == false)
				return(false);
		}

		return(true);
	}

	public bool GetLandmarkForData(LandmarkData ld, out PelteTo.Landmark landmark)
	{
		landmark = null;

		// Data belonging to another object is rejected before the frame lookup, since frames are
		// only unique within one object.
		if(ld.parentObjectID != myID)
			return(false);

		return(GetLandmarkForFrame(ld.frame, out landmark));
	}

	public bool GetLandmarkForFrame(int frame, out PelteTo.Landmark landmark)
	{
		landmark = null;

		if(!myPins.TryGetValue(frame, out landmark))
			return(false);

		return(true);
	}

	void OnEnable()
	{
		LandmarksController.use.RegisterLandmarks(this);

		NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
	}

	void OnDisable()
	{
		// The controller is unregistered only if it can still be obtained, since its accessor
		// returns null when it has no root object.
		HideAllLandmarks();

		if(LandmarksController.use != null)
			LandmarksController.use.UnregisterLandmarks(this);

		NotificationCenter.DefaultCenter().RemoveObserver(this, "DoStateTransition");
	}

	public void SetTo(Landmarks setTo)
	{
		// Replaces this object's data with copies of the other component's data and leaves
		// existing pins untouched.
		myLandmarks.Clear();
		foreach(LandmarkData ld in setTo.myLandmarks)
		{
			myLandmarks.Add(ld.Copy());
		}
	}

	public void RemoveLandmarkData(LandmarkData ld)
	{
		if(ld.parentObjectID != myID)
			return;

		foreach(LandmarkData ld2 in myLandmarks)
		{
			if(ld.frame == ld2.frame)
			{
				// Returning right after Remove keeps the foreach from moving on over a modified
				// list, which would throw.
				myLandmarks.Remove(ld2);
				return;
			}
		}
	}

	public void WaitThenDoStateTransition(Notification n)
	{
		StartCoroutine(DoWaitThenDoStateTransition(n));
	}

	/// <summary>
	/// Waits 0.2 seconds and then applies the state; SceneObjectAdded uses this when the parent
	/// object appears after the state notification.
	/// </summary>
	IEnumerator DoWaitThenDoStateTransition(Notification n)
	{
		yield return new WaitForSeconds(0.2f);

		DoStateTransition(n);
	}

	public void DoStateTransition(Notification n)
	{
		// don't do any work if we've already been here :-)
		if(Time.frameCount == _lastStateTransition)
			return;
		// Repeated calls in one frame do the work only once, whether they come from this
		// component's observer, the controller or delayed coroutines.
		_lastStateTransition = Time.frameCount;

		TransitionAnatomyState toState = (TransitionAnatomyState)n.data;

		float transitionTime = 0f;
		if(!toState.doImmediate)
			transitionTime = toState.transitionDuration;

		// Dictionary.Add throws on a duplicate key, so the final state must not list two landmarks
		// with this parent and the same frame.
		Dictionary<int, LandmarkData> correctLandmarks = new Dictionary<int, LandmarkData>();
		// find our child of anatomyState
		foreach(LandmarkData ld in toState.finalState.landmarks)
		{
			if(ld.parentObjectID == _myID)
			{
				correctLandmarks.Add(ld.frame, ld);
			}
		}

		// An empty result hides every pin and leaves the data list as it is.
		if(correctLandmarks.Count == 0)
		{
			HideAllLandmarks();
			return;
		}

		// transition the ones that should stay
		List< PelteTo.LandmarkTransition> toDie = new List<PelteTo.LandmarkTransition>();
		// look at all contained landmarks
		foreach(int frame in myPins.Keys)
		{
			PelteTo.LandmarkTransition trans = myPins[frame].transition;
			// Pins without a transition are neither updated nor killed.
			if(trans == null)
				continue;

			LandmarkData toUse;
			if(correctLandmarks.TryGetValue(frame, out toUse))
			{
				trans.DoStateTransition(toUse, transitionTime);
				// Matched frames are removed, so the dictionary ends up holding only frames that
				// still need a pin.
				correctLandmarks.Remove(frame);
			}
			else
			{
				// Killing waits until the loop over myPins.Keys has finished, so nothing the kill
				// does to myPins happens during that enumeration.
				toDie.Add(trans);
			}
		}

		// kill the ones that don't belong
		foreach(PelteTo.LandmarkTransition trans in toDie)
		{
			trans.PopOutAndDie();
		}

		// add the ones that are missing
		foreach(LandmarkData ld in correctLandmarks.Values)
		{
			// ShowLandmark makes a pin when the frame is already in myLandmarks; only frames
			// missing from the data list go through AddLandmark, which also stores the data.
			if(ShowLandmark(ld.frame) == null)
				AddLandmark(ld);
		}
	}

	Landmark MakePin(LandmarkData data)
	{
		// Without a pin prefab no pin is made and null is returned.
		if(LandmarksController.use.pinPrefab == null)
			return(null);
		GameObject go = (GameObject)Instantiate(LandmarksController.use.pinPrefab);
		go.transform.parent = transform;

		Landmark newPin = go.GetComponent<Landmark>();
		newPin.frame = data.frame;
		// The pin holds the same LandmarkData instance as myLandmarks, not a copy.
		newPin.myData = data;

		if(defaultScale != 1f)
		{
			// The multiplier is divided by the combined x scale of the parent and grandparent, so
			// both must exist. Example: parent 5 and grandparent 1 give 5, so the pin's scale
			// grows by 25 / 5 = 5.
			float scale = transform.parent.localScale.x * transform.parent.parent.localScale.x;
			go.transform.localScale = go.transform.localScale * defaultScale / scale;
		}

		return(newPin);
	}

	public Landmark AddLandmark(LandmarkData ld)
	{
		Landmark pin = MakePin(ld);

		myLandmarks.Add(ld);

		return(pin);
	}

	public Landmark MakeNewLandmark(Vector3 worldPosition, Quaternion worldOrientation, bool floating)
	{
		LandmarkData ld = new LandmarkData();
		ld.parentObjectID = _myID;
		ld.localPosition = transform.InverseTransformPoint(worldPosition);
		ld.localRotaion = Utilities.MakeQuaternionLocal(worldOrientation, transform);
		ld.label = "New Landmark";
		ld.localScale = Vector3.one;
		ld.isFloating = floating;

		// find unique frame #
		bool unique = false;
		// The search starts at the current frame count and steps up until no stored entry uses
		// that value. Example: with frameCount 100 and stored frames 100 and 101, the result is
		// 102.
		int potential = Time.frameCount;
		while(unique == false)
		{
			ld.frame++;
			unique = true;
			foreach(LandmarkData check in myLandmarks)
			{
				if(check.frame == potential)
				{
					unique = false;
					potential++;
					break;
				}
			}
		}
		ld.frame = potential;

		// The data is added before ShowLandmark runs, so ShowLandmark finds this frame and makes
		// the pin.
		myLandmarks.Add(ld);

		return(ShowLandmark(potential));
	}
}
