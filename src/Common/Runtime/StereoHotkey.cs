/*
 * Switches the hardware platform between desktop and a stereo mode when F6 or Alt+S is pressed.
 * Leaving a stereo mode saves it in lastStereoPlatform, so the next press from desktop goes back
 * to it. Until that happens, the choice from desktop depends on VR capability, authorization and
 * the player config default.
 */
using UnityEngine;
using ObvoRa;
using PelteTo;

public class StereoHotkey : MonoBehaviour
{
	/// <summary>
	/// NA means no stereo mode has been left yet. Once set, it never goes back to NA, so later
	/// presses from desktop always return to the saved mode.
	/// </summary>
	ApplicationVariables.HardwarePlatform lastStereoPlatform = ApplicationVariables.HardwarePlatform.NA;
  
  void Update()
  {
    // F6 is checked first, so Alt+F6 acts as plain F6. Alt+S fires once per press of S.
    if (Input.GetKeyDown(KeyCode.F6))
    {
      HandleHotkey();
    }
    else if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
    {
      if (Input.GetKeyDown(KeyCode.S))
      {
        HandleHotkey();
      }
    }
  }

	void switchToDesktop()
	{
			ApplicationVariables.use.hardwarePlatform = ApplicationVariables.HardwarePlatform.Desktop;
			// Only the switch to desktop restores the cursor and mouse input on every UICamera;
			// the stereo switches change only the platform value.
			Cursor.visible = true;
			foreach (UICamera cam in UICamera.list)
			{
				cam.useMouse = true;
			}
	}

void switchToVR()
{
	ApplicationVariables.use.hardwarePlatform = ApplicationVariables.HardwarePlatform.VR;
}

void switchToZSpace()
{
	ApplicationVariables.use.hardwarePlatform = ApplicationVariables.HardwarePlatform.zSpace;
}

void HandleHotkey()
{
	Debug.Log("F6 hotkey pressed...");
	ApplicationVariables.HardwarePlatform currentPlatform = ApplicationVariables.use.hardwarePlatform;

	switch (currentPlatform)
		{
		case ApplicationVariables.HardwarePlatform.Desktop:
		{
			// Returning to the saved mode skips the canDoVR and authorization checks done below.
			if (lastStereoPlatform != ApplicationVariables.HardwarePlatform.NA)
			{
				// if we have a last stereo platform, always switch back to it
				if (lastStereoPlatform == ApplicationVariables.HardwarePlatform.VR)
				{
					Debug.Log("switching to VR");
					switchToVR();
				}
				else if (lastStereoPlatform == ApplicationVariables.HardwarePlatform.zSpace)
				{
					Debug.Log("switching to zSpace");
					switchToZSpace();
				}
			}
			else // no last stereo platform, so select one base on game state
			{
				// canDoVR must be true for either stereo mode to be chosen, including the non-VR
				// one.
				if (PelteTo.VRController.canDoVR)
				{
					// The non-VR stereo mode wins only when it is authorized and is the config
					// default. Otherwise VR is used if authorized, and then the non-VR mode if
					// that alone is authorized.
					if (ObvoRa.AuthorizeApplication.use.isAuthorizedForZSpace && AdditionalPlayerConfig.use.currentConfig.zSpaceDefault) // zSpace is authorized as well, switch to zSpace
					{
						Debug.Log("switching to zSpace");
						switchToZSpace();
					}
					else if (ObvoRa.AuthorizeApplication.use.isAuthorizedForVR) // switch to VR
					{
						Debug.Log("switching to VR");
						switchToVR();
					}
					else if (ObvoRa.AuthorizeApplication.use.isAuthorizedForZSpace) // don't do VR, zSpace is authorized, switch to that
					{
						Debug.Log("switching to zSpace");
						switchToZSpace();
					}
					else
					{
						Debug.Log("can do VR, but not authorized for anything else; staying in desktop mode");
					}
				}
				else
				{
					Debug.Log("can't do VR; staying in desktop mode");
				}
		
			}
		}
		break;
		
			case ApplicationVariables.HardwarePlatform.VR:
				{
					Debug.Log("setting back to desktop");
					lastStereoPlatform = ApplicationVariables.HardwarePlatform.VR;
					switchToDesktop();
				}
			break;
		
			case ApplicationVariables.HardwarePlatform.zSpace:
				{
					Debug.Log("setting back to desktop");
					lastStereoPlatform = ApplicationVariables.HardwarePlatform.zSpace;
					switchToDesktop();
				}
			break;
			// Any other value, including NA, logs a warning and leaves the platform unchanged.
			default:
				{
					Debug.LogWarning("current platform is NA; can't switch to anything");
				}
			break;
		}
	}
}
