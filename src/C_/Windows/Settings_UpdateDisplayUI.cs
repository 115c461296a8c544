/*
 * Connects the display settings controls to DisplayManager. The buttons and toggles call it
 * directly. UpdateUI rewrites both resolution labels and sets the force-fullscreen toggle's
 * visibility whenever ApplicationVariables or DisplayManager raises OnChange. The subscriptions
 * are made in Start and removed in OnDestroy.
 */
using UnityEngine;
using PelteTo;
using I2.Loc;

public class Settings_UpdateDisplayUI : MonoBehaviour 
{
	public UI_ToggleEvent forceFullscreenToggle;


	public UILabel windowedResLbl;
	public UILabel fullscreenResLbl;


	public void ResetWindowSize()
	{
		DisplayManager.use.ResetWindowSize();

		// The label turns green and fades back to white over one second to confirm the reset.
		windowedResLbl.color = Color.green;
		TweenColor.Begin(windowedResLbl.gameObject, 1f, Color.white);
	}

	public void ResetFullscreenSize()
	{
		DisplayManager.use.ResetFullscreenSize();

		fullscreenResLbl.color = Color.green;
		TweenColor.Begin(fullscreenResLbl.gameObject, 1f, Color.white);
	}

	public void ClickFullscreenToggle()
	{
		DisplayManager.use.ToggleFullscreen();
	}


	public void ToggleForceFullscreen()
	{
		DisplayManager.use.ToggleForceFullscreen();
	}
	
	
	
	void UpdateUI()
	{
		if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
		{
			forceFullscreenToggle.gameObject.SetActive(false);
		}
		else
		{
			forceFullscreenToggle.gameObject.SetActive(true);
		}

		// Only the prefix is localized; the size is appended as width x height, for example
		// "Windowed Resolution: 1280x720".
		windowedResLbl.text = string.Format(ScriptLocalization_CS.Get("Windowed Resolution:") + " {0}x{1}", DisplayManager.use.myData.lastWindowedWidth, DisplayManager.use.myData.lastWindowedHeight);
		fullscreenResLbl.text = string.Format(ScriptLocalization_CS.Get("Fullscreen Resolution:") + " {0}x{1}", DisplayManager.use.myData.fullscreenWidth, DisplayManager.use.myData.fullscreenHeight);
	}
	
	
	void Start()
	{
		// The toggle starts from the stored forceFullscreen setting.
		forceFullscreenToggle.initalState = DisplayManager.use.myData.forceFullscreen;
		
		ApplicationVariables.use.OnChange += UpdateUI;
		DisplayManager.use.OnChange += UpdateUI;

		UpdateUI();
	}
	
	void OnDestroy()
	{
		if(ApplicationVariables.use != null)
		{
			ApplicationVariables.use.OnChange -= UpdateUI;
		}

		if(DisplayManager.use != null)
		{
			DisplayManager.use.OnChange -= UpdateUI;
		}
	}
}
