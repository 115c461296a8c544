using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using ObvoRa;

public class CA_IntroSceneRoot : LoadCommonControllers_CA
{
	public TextAsset blankScene;//to use when there is a session specified by the user
	private List<int> frameNumbersToLoad;
	public bool DoLoadScene = true;
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
				
		if(DoLoadScene == true)
		{
			Invoke("LoadScene", .5f);
		}
		
	}
	
	void LoadScene()
	{
		//load a blank scene if we are given a session as a command line argument
		if(CommandLineArgsManager.loadingSessionAtStartup == true)
		{
			AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
			SessionManager.use.ApplySessionString(blankScene.text, false, false, string.Empty);
			SessionManager.use.sessionCanBeSaved = false;
			SessionManager.use.sessionCanBeSavedAs	= true;

		}
		else//load the default session specified in ProductManager
		{
			AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
			SessionManager.use.ApplySessionString(ProductManager.use.introScene.text, false, false, string.Empty);
			SessionManager.use.sessionCanBeSaved = false;
			SessionManager.use.sessionCanBeSavedAs	= true;
		}
	}
}
