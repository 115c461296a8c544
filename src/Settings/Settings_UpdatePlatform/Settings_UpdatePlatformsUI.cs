/*
 * Platform chooser (Desktop, VR, zSpace) that writes the choice to
 * ApplicationVariables.use.hardwarePlatform. UpdateUI runs at Start and on each shared OnChange.
 * It hides the whole panel unless the OS is PC, VR is possible, and the license allows VR or
 * zSpace. Otherwise it shows the items the license allows and marks the current platform. The
 * handler stays subscribed while the object is inactive, so a later change can show the panel
 * again.
 */
using UnityEngine;
using ObvoRa;
using PelteTo;

public class Settings_UpdatePlatformsUI : MonoBehaviour {

	public GameObject desktopItem;
	public GameObject vrItem;
	public GameObject zSpaceItem;
	
	public UISprite desktopCheck;
	public UISprite vrCheck;
	public UISprite zSpaceCheck;


	
	public void SetPlatformToZSpace() {
		ApplicationVariables.use.hardwarePlatform = ApplicationVariables.HardwarePlatform.zSpace;
	}
	public void SetPlatformToVR() {
		ApplicationVariables.use.hardwarePlatform = ApplicationVariables.HardwarePlatform.VR;
	}
	public void SetPlatformToDesktop() {
		ApplicationVariables.use.hardwarePlatform = ApplicationVariables.HardwarePlatform.Desktop;
	}

	private void UpdateUI() {
		// This check comes first. Even with only a zSpace license, the panel stays hidden unless
		// VRController.canDoVR is true.
		if (ApplicationVariables.use.osPlatform != ApplicationVariables.OSPlatform.PC || !VRController.canDoVR) {
			gameObject.SetActive(false);
			return;
		}

		bool displayChoice = false;
		// Both optional items are reset to hidden on each pass, so losing a license removes its
		// item. The desktop item is turned on only when some other choice exists.
		vrItem.SetActive(false);
		zSpaceItem.SetActive(false);

		if (AuthorizeApplication.use.isAuthorizedForVR) {
			desktopItem.SetActive(true);
			vrItem.SetActive(true);
			displayChoice = true;
		}

		// With a zSpace license but no VR license, the desktop and zSpace items show and VR stays
		// hidden.
		if (AuthorizeApplication.use.isAuthorizedForZSpace) {
			desktopItem.SetActive(true);
			zSpaceItem.SetActive(true);
			displayChoice = true;
		}

		if (!displayChoice) {
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);

		// Only the sprite for the current platform is opaque; the other two are transparent.
		if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.Desktop) {
			desktopCheck.color  = Color.white;
		} else {
			desktopCheck.color = Color.clear;
		}

		if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.VR) {
			vrCheck.color = Color.white;
		} else {
			vrCheck.color = Color.clear;
		}

		if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace) {
			zSpaceCheck.color = Color.white;
		} else {
			zSpaceCheck.color = Color.clear;
		}

	}
		
////////////
// UNITY FUNCS
//////////// START/AWAKE

	void Start () {
		PelteTo.ApplicationVariables.use.OnChange += UpdateUI;
		UpdateUI();
	}

////////////
// UNITY FUNCS
//////////// ON DESTROY

	void OnDestroy () {
		if(PelteTo.ApplicationVariables.use != null ) {
			PelteTo.ApplicationVariables.use.OnChange -= UpdateUI;
		}
	}

}
