/*
 * Keeps this object at one of two local positions set by the Viewer/Editor mode. It snaps there on
 * Start. After that, each OnChange that differs from the stored flag moves it there with a
 * half-second tween.
 */
using UnityEngine;

public class ViewerEditor_SetUIPosition : MonoBehaviour {
	public Vector3 editorPosition;
	public Vector3 viewerPosition;

	bool _isInEditorPosition;
	
	void Start () {
		_isInEditorPosition = ViewerEditorController.use.isInEditorMode;
		transform.localPosition = _isInEditorPosition ? editorPosition : viewerPosition;
		ViewerEditorController.use.OnChange += HandleOnChange;
	}
	
	void HandleOnChange() {
		if(_isInEditorPosition != ViewerEditorController.use.isInEditorMode) {
			_isInEditorPosition = ViewerEditorController.use.isInEditorMode;
			Vector3 pos = _isInEditorPosition ? editorPosition : viewerPosition;
			iTween.MoveTo(gameObject, iTween.Hash(
				"position", pos,
				"time", 0.5f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutCubic
			));
		}
	}
}
