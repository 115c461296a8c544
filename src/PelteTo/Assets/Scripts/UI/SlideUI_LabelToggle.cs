/*
 * Button that flips the slide's labelsAreEnabled flag through the parent SlideUI_ManageUI. It
 * redraws its text and colors whenever the manager raises OnChange or a NewLanguageSelected
 * notification arrives.
 */
using UnityEngine;

public class SlideUI_LabelToggle : MonoBehaviour {

	public Color textColor_enabled;
	public Color textColor_disabled;
	public Color iconColor_enabled;
	public Color iconColor_disabled;

	public GameObject myIcon;
	public UILabel myLabel;

	public string enabledText = "Labels are enabled";
	public string disabledText = "Labels are disabled";

	SlideUI_ManageUI _myManager;

	public void ClickOnToggle() {
		// The manager's setter raises OnChange, which calls HandleOnChange back to redraw this
		// toggle.
		_myManager.labelsAreEnabled = !_myManager.labelsAreEnabled;
	}

	void HandleOnChange () {

		// Both texts are fetched from localization on every redraw, so the serialized defaults are
		// overwritten and a language switch shows up.
		enabledText = I2.Loc.ScriptLocalization_CS.Get("Labels are enabled");
		disabledText = I2.Loc.ScriptLocalization_CS.Get("Labels are disabled");

		Color c = _myManager.labelsAreEnabled ? textColor_enabled : textColor_disabled;
		Color ic = _myManager.labelsAreEnabled ? iconColor_enabled : iconColor_disabled;

		myLabel.text = _myManager.labelsAreEnabled ? enabledText : disabledText;
		// The icon and label colors tween over 0.5 s instead of snapping.
		TweenColor.Begin(myIcon, 0.5f, ic);
		TweenColor.Begin(myLabel.gameObject, 0.5f, c);
	}

		private void NewLanguageSelected(){
			HandleOnChange();
		}

	void Start() {

			// The observer is registered by method name; OnDestroy removes it.
			NotificationCenter.DefaultCenter().AddObserver(this, "NewLanguageSelected");
		_myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);
		_myManager.OnChange += HandleOnChange;
		HandleOnChange();
		
	}

void OnDestroy(){
	NotificationCenter.DefaultCenter().RemoveObserver(this, "NewLanguageSelected");
}
}
