/*
 * Holds the app-wide Viewer/Editor mode in a lazily created singleton under
 * PelteTo.Controller.rootGO and raises OnChange when it changes. The mode mirrors
 * ObvoRaSimState.use.isAuthoring. ToggleMode sets both together, and Start subscribes to the sim
 * state's change event so that outside changes to isAuthoring also update the mode.
 */
using UnityEngine;

using System;

using ObvoRa;

public class ViewerEditorController : MonoBehaviour {
	public enum Mode {
		Viewer,
		Editor
	}

	//Singleton
	protected static bool ApplicationShuttingDown = false;
	
	static ViewerEditorController _use = null;
	public static ViewerEditorController use {
		get {
				// Once ApplicationShuttingDown is set, no new object is created and null is
				// returned.
				if (ApplicationShuttingDown) {
						return null;
				} 
				
				if(_use == null && !Init())
					return null;
					
				return _use;
		}   
	}
	
	//EVENT
	public event Action OnChange;

	/// <summary>
	/// Returns false without creating anything while the root object is missing, so use returns
	/// null then.
	/// </summary>
	public static bool Init() {
		if(!_use) {
			if (PelteTo.Controller.rootGO == null)
				return false;

			_use = new GameObject ("_ViewerEditorController").AddComponent<ViewerEditorController> ();
			_use.transform.parent = PelteTo.Controller.rootGO.transform;
		}
return true;
	}

	/// <summary>
	/// Defaults to Viewer, the first enum value.
	/// </summary>
	Mode _mode;

	public Mode mode {
		get { return _mode; }
		set {
			// Setting the mode it already has does not fire OnChange.
			if(value != _mode) {
				_mode = value;
				if(OnChange != null)
					OnChange();
			}
		}
	}

	public bool isInEditorMode {
		get { return _mode == Mode.Editor; }
	}

	public bool isInViewerMode {
		get { return _mode == Mode.Viewer; }
	}

	public void ToggleMode() {
		if(isInViewerMode) {
			mode = Mode.Editor;
			ObvoRaSimState.use.isAuthoring = true;
		}
		else {
			mode = Mode.Viewer;
			ObvoRaSimState.use.isAuthoring = false;
		}
	}
	
	void Start () {
		if(ObvoRaSimState.use.isAuthoring)
			mode = Mode.Editor;
	
		ObvoRaSimState.use.OnSimStateChange += HandleOnSimStateChange;
		HandleOnSimStateChange();
	}

	void HandleOnSimStateChange() {
		mode = ObvoRaSimState.use.isAuthoring ? Mode.Editor : Mode.Viewer;
	}
}
