/*
 * Starts the file browser's open action shortly after the scene starts. The coroutine hides the
 * loading text, waits 0.3 seconds, and restores the last saved directory from PlayerPrefs when one
 * exists. It then calls the child controller's open handler, and ShowLoadingText can reveal the
 * text again later.
 */
using UnityEngine;
using System.Collections;

public class TOCFileBrowser : MonoBehaviour
{
	public GameObject loadingText;
	
	//------------------------------------------------------------
	void Start()
	{
		StartCoroutine(StartOpenSession());
	}
	
	//------------------------------------------------------------
	IEnumerator StartOpenSession()
	{
		loadingText.SetActive(false);
		
		yield return new WaitForSeconds(0.3f);
		
		UniFileBrowserNGUIVersionViewController fileBrowserController = GetComponentInChildren<UniFileBrowserNGUIVersionViewController>();
		
		// If no controller is found among the children, the coroutine ends without opening
		// anything.
		if (fileBrowserController != null)
		{
			if (PlayerPrefs.HasKey("lastSavedDirectory"))
			{
				string previousPath = PlayerPrefs.GetString("lastSavedDirectory");
				UniFileBrowserModelLogic.use.SetPath(previousPath);
			}
			Debug.Log("file browser controller isn't null");
			fileBrowserController.onMainMenu_Button_1_OpenClick();
		}
	}
	
	//------------------------------------------------------------
	public void ShowLoadingText()
	{
		loadingText.SetActive(true);
	}
}
