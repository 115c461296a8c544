/*
 * A button that toggles the Viewer/Editor mode on click and flips its icon and tooltip to match.
 * On a mode change it runs a half-second tween from 0 to 2. In the first half the widget rotates
 * away about the X axis and fades out. At the midpoint the sprite and the localized tooltip are
 * swapped, and in the second half the widget rotates back in and fades up. Start picks the
 * UIButton whose tweenTarget is the icon, so that button's normal sprite stays in step.
 */
using UnityEngine;

public class ViewerEditorUI_UpdateIcon : MonoBehaviour {
	public string editorIcon;
	public string viewerIcon;
	
	public string editorTooltip;
	public string viewerTooltip;
	
	public UISprite icon;
	public UILabel label;
	
	bool _isShowingEditor;
	
	UIWidget _myWidget;
	UIButton _myButton;
	
	void OnClick () {
		ViewerEditorController.use.ToggleMode();
	}
	
	void Start () {
		_myWidget = GetComponent<UIWidget>();
		UIButton[] bs = GetComponents<UIButton>();
		foreach(UIButton b in bs) {
			if(b.tweenTarget == icon.gameObject) {
				_myButton = b;
				break;
			}
		}	
			
		_isShowingEditor = ViewerEditorController.use.isInEditorMode;
		SetIconAndTooltip();
		ViewerEditorController.use.OnChange += HandleOnChange;
	}

	void HandleOnChange() {
		if(_isShowingEditor != ViewerEditorController.use.isInEditorMode) {
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0,
				"to", 2,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeInOutQuart,
				"onupdate", "OnTweenUpdate",
				"oncomplete", "OnTweenFinish"
			));
		}
	}
	
	void SetIconAndTooltip() {
		icon.spriteName = _isShowingEditor ? editorIcon : viewerIcon;
		_myButton.normalSprite = _isShowingEditor ? editorIcon : viewerIcon;
		string tooltip = _isShowingEditor ? editorTooltip : viewerTooltip;
		label.text = I2.Loc.ScriptLocalization_CS.Get(tooltip);
	}
	
	/// <summary>
	/// Example: val 0.5 gives t 0.5, halfway to 90° at alpha 0.5; val 1.5 gives t 0.5, halfway back
	/// from −90° at alpha 0.5.
	/// </summary>
	void OnTweenUpdate(float val) {
		float t = val;
		float alphaBefore = 1f;
		float alphaAfter = 0f;
		Quaternion beginRotation = Quaternion.identity;
		Quaternion endRotation = Quaternion.AngleAxis(90, new Vector3(1,0,0));
					
		if(val > 1) {
			// The mode is read again at the midpoint, so the swapped icon matches the mode current
			// at that moment.
			if(_isShowingEditor != ViewerEditorController.use.isInEditorMode) {		
				_isShowingEditor = ViewerEditorController.use.isInEditorMode;
				SetIconAndTooltip();
			}

			t = val - 1;
			alphaBefore = 0f;
			alphaAfter = 1f;
			beginRotation = Quaternion.AngleAxis(-90, new Vector3(1,0,0));
			endRotation = Quaternion.identity;
		}

		transform.localRotation = Quaternion.Slerp(beginRotation, endRotation, t);
		_myWidget.alpha = Mathf.Lerp(alphaBefore, alphaAfter, t);
	}
	
	/// <summary>
	/// Snaps rotation and alpha to their resting values in case the last update stopped short of t
	/// = 1.
	/// </summary>
	void OnTweenFinish() {
		transform.localRotation = Quaternion.identity;
		_myWidget.alpha = 1f;
	}
}
