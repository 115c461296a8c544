/*
 * Drives the desktop, VR and zSpace radio buttons and keeps SceneManager.use.caSceneToUse in step
 * with them. When PelteTo.VRController.canDoVR is true, the VR and zSpace buttons are enabled
 * according to authorization. A stored scene that is no longer authorized falls back to desktop,
 * and toggle notifications are observed until OnDestroy. Otherwise the extra buttons are hidden
 * and the scene is forced to the web or desktop scene.
 */
using UnityEngine;

using ObvoRa;

public class PlatformToggles : MonoBehaviour
{
	public UI_RadioButton desktop;
	public UI_RadioButton vr;
	public UI_RadioButton zSpace;
	UI_RadioButton myRadio;
	
	//------------------------------------------------------------
	void Start () 
	{
		myRadio = GetComponent<UI_RadioButton>();

		if (PelteTo.VRController.canDoVR)
		{
			vr.SetEnabledState( AuthorizeApplication.use.isAuthorizedForVR );
			zSpace.SetEnabledState( AuthorizeApplication.use.isAuthorizedForZSpace);
			
			// make sure that the scene we setup for matches authorization
			if (SceneManager.use.caSceneToUse == SceneManager.use.caDesktop)
			{
				desktop.SetToggle(true);
			}
			else if (SceneManager.use.caSceneToUse == SceneManager.use.caVR)
			{
				if (AuthorizeApplication.use.isAuthorizedForVR)
				{
					vr.SetToggle(true);
				}
				else
				{
					desktop.SetToggle(true);
					// Falling back to desktop also overwrites the saved CA_LastCAScene preference.
					SetScene(SceneManager.use.caDesktop);
				}
			}
			else if (SceneManager.use.caSceneToUse == SceneManager.use.caZSpace)
			{
				if (AuthorizeApplication.use.isAuthorizedForZSpace)
				{
					zSpace.SetToggle(true);
				}
				else
				{
					desktop.SetToggle(true);
					SetScene(SceneManager.use.caDesktop);
				}
			}
			
			
			NotificationCenter.DefaultCenter().AddObserver(this, "DesktopToggled");
			NotificationCenter.DefaultCenter().AddObserver(this, "VRToggled");
			NotificationCenter.DefaultCenter().AddObserver(this, "zSpaceToggled");
		}
		else
		{
			vr.gameObject.SetActive(false);
			zSpace.gameObject.SetActive(false);
			
			UIWidget myWidget = GetComponent<UIWidget>();
			// Shrinks the panel to 65 units, since only the desktop button stays visible.
			myWidget.height = 65;
			
			desktop.SetToggle(true);
			if (PelteTo.ApplicationVariables.use.osPlatform == PelteTo.ApplicationVariables.OSPlatform.Web)
			{
				SetScene(SceneManager.use.caWeb);
			}
			else
			{
				SetScene(SceneManager.use.caDesktop);
			}
		}
	}
	
	//------------------------------------------------------------
	void OnDestroy()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "DesktopToggled");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "VRToggled");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "zSpaceToggled");
	}
	
	//------------------------------------------------------------
	void DesktopToggled(Notification n)
	{
		// n.data must hold a bool. Only an 'on' notification changes the scene, so a button being
		// turned off does nothing here.
		bool isOn = (bool)n.data;
		if (!isOn)
			return;
		SetScene(SceneManager.use.caDesktop);
	}
	
	//------------------------------------------------------------
	void VRToggled(Notification n)
	{
		bool isOn = (bool)n.data;
		if (!isOn)
			return;
		SetScene(SceneManager.use.caVR);
	}
	
	//------------------------------------------------------------
	void zSpaceToggled(Notification n)
	{
		bool isOn = (bool)n.data;
		if (!isOn)
			return;
		SetScene(SceneManager.use.caZSpace);
	}
	
	//------------------------------------------------------------
	void SetScene(string sceneName)
	{
		// Skips the write when the scene is unchanged, so repeated toggles leave PlayerPrefs
		// untouched.
		if (SceneManager.use.caSceneToUse == sceneName)
			return;
		
		SceneManager.use.caSceneToUse = sceneName;
		PlayerPrefs.SetString("CA_LastCAScene", sceneName);
	}
	
}
