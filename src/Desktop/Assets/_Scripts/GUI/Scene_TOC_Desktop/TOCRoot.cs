/*
 * On start, initializes scenes, then loads the zSpace table-of-contents scene on Windows when the
 * VR preference is 1, and the desktop one otherwise.
 */
using UnityEngine;

public class TOCRoot : MonoBehaviour {
	//------------------------------------------------------------
	void Start()
	{
		ObvoRa.SceneManager.use.InitScenes();
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{
			// GetInt returns 0 for a missing key, so the desktop scene loads until the preference
			// is saved as 1.
			if (PlayerPrefs.GetInt("ObvoRa_VREnable") == 1)
			{
				Application.LoadLevel ("TOC_zSpace");
			}
			else
			{
				Application.LoadLevel ("TOC_Desktop");
			}
		}
		else
		{
			Application.LoadLevel ("TOC_Desktop");
		}
	}
}
