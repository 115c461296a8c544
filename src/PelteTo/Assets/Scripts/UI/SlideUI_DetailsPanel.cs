/*
 * Keeps the sibling NestedExpando's expanded state in step with the parent SlideUI_ManageUI's
 * showDetail flag, both at start and on every change event where the two differ.
 */
using UnityEngine;

public class SlideUI_DetailsPanel : MonoBehaviour {

	SlideUI_ManageUI _myManager;
	NestedExpando _myExpando;

	// Use this for initialization
	void Start () {

		_myExpando = GetComponent<NestedExpando>();

		_myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);
		_myManager.OnChange += HandleOnChange;

		if(!_myManager.showDetail) {
			_myExpando.isExpanded = false;
		}

	}

	void HandleOnChange() {
		if(_myManager.showDetail != _myExpando.isExpanded) {
			_myExpando.isExpanded = _myManager.showDetail;
		}
	}
}
