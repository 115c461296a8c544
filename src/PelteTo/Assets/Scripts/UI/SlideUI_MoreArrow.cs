/*
 * Arrow button that toggles the manager's showDetail on click and rotates to match: 0° on z while
 * details are shown, 180° while they are hidden.
 */
using UnityEngine;

public class SlideUI_MoreArrow : MonoBehaviour {

	SlideUI_ManageUI _myManager;
	bool isPointingDown = true;

	// Use this for initialization
	void Start () {

		_myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);
		_myManager.OnChange += HandleOnChange;

		// Hidden details at start snap the arrow to 180° with no tween.
		if(!_myManager.showDetail) {
			Vector3 rot = Vector3.zero;
			rot.z = 180;
			transform.localRotation = Quaternion.Euler(rot);
			isPointingDown = false;
		}

	}

	void HandleOnChange() {
		// isPointingDown ensures that only a real flip starts the one-second rotation.
		if(_myManager.showDetail && !isPointingDown) {
			iTween.RotateTo(gameObject, iTween.Hash("z", 0, "islocal", true, "time", 1, "easetype", iTween.EaseType.easeInOutCubic)); 
			isPointingDown = true;
		} else if(!_myManager.showDetail && isPointingDown) {
			iTween.RotateTo(gameObject, iTween.Hash("z", 180, "islocal", true, "time", 1, "easetype", iTween.EaseType.easeInOutCubic)); 
			isPointingDown = false;
		}
	}

	void OnClick() {
		_myManager.showDetail = !_myManager.showDetail;
	}
}
