/*
 * Applies the current hardware mode to stereo rendering, zSpace and the 3D mouse once the focus
 * camera exists, and again after each ApplicationVariables.OnChange.
 */
using UnityEngine;
using System.Collections;
using PelteTo;

public class ApplyPlatformHardwareSettings : MonoBehaviour
{
	// @cond Doxygen_Suppress
	IEnumerator Start()
	{
		// Polls every frame; subscribing and the first apply both wait until FocusCamera and its
		// camera exist.
		while(FocusCamera.use == null || FocusCamera.use.focusCamera == null)
			yield return null;
		
		ApplicationVariables.use.OnChange += ApplyHardwarePlatform;
		ApplyHardwarePlatform();
		yield break;
	}
	
	void ApplyHardwarePlatform()
	{
		// NA matches no branch, so web mode leaves all three settings unchanged.
		if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.Desktop)
		{
			VRController.use.enableStereoscopic = false;
			zSpaceController.isUsingZSpace = false;
			Mouse3DController.use.enable3DMouse = false;
		}
		else if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.VR)
		{
			VRController.use.enableStereoscopic = true;
			zSpaceController.isUsingZSpace = false;
			Mouse3DController.use.enable3DMouse = true;
		}
		else if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
		{
			VRController.use.enableStereoscopic = true;
			zSpaceController.isUsingZSpace = true;
			Mouse3DController.use.enable3DMouse = false;
		}
	}
}
