/*
 * zView settings. On a zSpace platform it shows a connect toggle, plus a mode switch or a label,
 * depending on whether a ZView instance exists and is initialized and on the GUI modes available.
 * The toggle is synced to the connection state, and the switch is synced to the current mode. On
 * any other platform it hides that UI and disconnects. UpdateUI runs from Start, after a 0.1 s
 * delay, from both OnChange events and from LateUpdate every frame.
 */
using UnityEngine;
using PelteTo;

public class Settings_UpdateZViewUI : MonoBehaviour {

	public UI_ToggleEvent toggle;
	public UI_Switch modeSwitch;
	public GameObject standardLabel;
	public GameObject standardNoAugmentedLabel;
	public GameObject discription;
	public GameObject zViewUI;
	public GameObject installWarning;
	public bool zViewInstalled = false;

	public void ClickOnToggle() {
		zViewManager.use.ToggleZViewConnection();
	}

	void Start () {
		UpdateUI();
		zViewManager.use.OnChange += UpdateUI;
		ApplicationVariables.use.OnChange += UpdateUI;

		// Sets the toggle's starting value to the current connection state.
		toggle.initalState = zViewManager.use.isConnected;

		modeSwitch.OnSwitchChange += HandleOnSwitchChange;

		var zviewInstance = GameObject.FindObjectOfType<zSpace.zView.ZView>();
		// The same check is repeated in UpdateUI on each zSpace pass, so the value here can be
		// replaced.
		zViewInstalled = zviewInstance != null && zviewInstance.IsInitialized();

		Invoke ("UpdateUI", 0.1f);
	}

	private void HandleOnSwitchChange(int mode) {
		Debug.Log("Settings_UpdateZViewUI - HandleOnSwitchChange: " + mode);
		// Option 1 of the switch is standard. Any other value selects augmented, which matches
		// SelectOption2 in UpdateUI.
		if (mode == 1) {
			zViewManager.use.SetZViewModeStandard();
		} else {
			zViewManager.use.SetZViewModeAugmented();
		}
	}

	void OnDestroy () {
		if( zViewManager.use != null ) {
			zViewManager.use.OnChange -= UpdateUI;
		}
		if(ApplicationVariables.use != null ) {
			ApplicationVariables.use.OnChange -= UpdateUI;
		}
	}

	// Had to do this because you can't receive a notification when it's not active.
	void LateUpdate () {
		UpdateUI();
	}

	void UpdateUI () {
		if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace) {
			discription.SetActive(false);
			zViewUI.SetActive(true);
			var zviewInstance = GameObject.FindObjectOfType<zSpace.zView.ZView>();
			zViewInstalled = zviewInstance != null && zviewInstance.IsInitialized();

			// Exactly one of four layouts is chosen. With no initialized ZView, only the install
			// warning shows. If ZView is there, the toggle always shows, and the mode switch
			// appears only for standardAndAugmented.
			if(!zViewInstalled){
				toggle.gameObject.SetActive(false);
				modeSwitch.gameObject.SetActive(false);
				standardLabel.SetActive(false);
				standardNoAugmentedLabel.SetActive(false);
				installWarning.SetActive(true);
			}else if (zViewManager.use.availableGUI == zViewManager.AvailableGUIMode.standardAndAugmented) {
				toggle.gameObject.SetActive(true);
				modeSwitch.gameObject.SetActive(true);
				standardLabel.SetActive(false);
				standardNoAugmentedLabel.SetActive(false);
				installWarning.SetActive(false);
			} else if (zViewManager.use.availableGUI == zViewManager.AvailableGUIMode.standardNoAugmented) {
				toggle.gameObject.SetActive(true);
				modeSwitch.gameObject.SetActive(false);
				standardLabel.SetActive(false);
				standardNoAugmentedLabel.SetActive(true);
				installWarning.SetActive(false);
			} else if (zViewManager.use.availableGUI == zViewManager.AvailableGUIMode.standard) {
				toggle.gameObject.SetActive(true);
				modeSwitch.gameObject.SetActive(false);
				standardLabel.SetActive(true);
				standardNoAugmentedLabel.SetActive(false);
				installWarning.SetActive(false);
			} else {
				toggle.gameObject.SetActive(true);
				modeSwitch.gameObject.SetActive(false);
				standardLabel.SetActive(false);
				standardNoAugmentedLabel.SetActive(false);
				installWarning.SetActive(false);
			}

			if (toggle.gameObject.activeSelf) {
				// The quiet call only syncs what the toggle shows. As the name suggests, this
				// avoids a toggle event that would change the connection.
				toggle.ForceToggle_Quiet(zViewManager.use.isConnected);
			}

			if (zViewManager.use.mode == zViewManager.Mode.augmented) {
				modeSwitch.SelectOption2();
			} else {
				modeSwitch.SelectOption1();
			}
		} else {
			// Because LateUpdate runs this every frame, Disconnect is called on each frame while
			// another platform is selected.
			discription.SetActive(true);
			zViewUI.SetActive(false);
			modeSwitch.gameObject.SetActive(false);
			standardLabel.SetActive(true);
			standardNoAugmentedLabel.SetActive(false);
			zViewManager.use.Disconnect();
		}
	}
}
