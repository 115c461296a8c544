/*
 * Settings panel for label-match mode, which the base class shows only in that mode. It toggles
 * LabelDropModeController's pick-for-setup flag and tints the pick button to reflect that flag.
 */
using UnityEngine;

public class SlideUI_LabelMatchMode : SlideUI_ModeContent {

	public UIButton pickObjectBTN;
	public Color toggledColor;

	Color normalColor;

	public void TogglePickObjectBTN() {

		LabelDropModeController.use.allowPickForSetup = !LabelDropModeController.use.allowPickForSetup;

		// After each toggle, the ActionPanel radio selection is reset to Move on zSpace hardware
		// and to Pan on any other platform.
		if(PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace) {
			UI_RadioButton.SetButtonActive("ActionPanel", "Move");
		} else {
			UI_RadioButton.SetButtonActive("ActionPanel", "Pan");
		}
	
		UpdateUI();
	}

	public void AddFalseAnswer() {
		LabelDropModeController.use.Setup_AddFalseAnswer();
	}

	public override void HandleOnChange() {

		base.HandleOnChange();
		// Any slide change turns pick-for-setup off again.
		LabelDropModeController.use.allowPickForSetup = false;

		UpdateUI();

	}

	public override void Start () {

		base.Start();
		// The inspector color is saved first, because UpdateUI overwrites defaultColor and needs
		// the original to restore the untoggled look.
		normalColor = pickObjectBTN.defaultColor;
		LabelDropModeController.use.allowPickForSetup = false;
		UpdateUI();

	}

	void UpdateUI() {

		Color c = LabelDropModeController.use.allowPickForSetup ? toggledColor : normalColor;

		pickObjectBTN.defaultColor = c;
		pickObjectBTN.UpdateColor(false);

	}
}
