using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using ObvoRa;

public class CA_WebViewerRoot : LoadCommonControllers_CA
{
	public TextAsset session;
	private List<int> frameNumbersToLoad;

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		ObvoRaSimState.use.isAuthoring = false;
		
		Invoke("LoadScene", .5f);
	}
	
	void LoadScene()
	{
		//leave the scene alone if we are given a session as a command line argument
		if(CommandLineArgsManager.loadingSessionAtStartup == true)
		{
			return;
		}

		//load the default session
		AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
		SessionManager.use.ApplySessionString(session.text, false, false, string.Empty);
		SessionManager.use.sessionCanBeSaved = false;
		SessionManager.use.sessionCanBeSavedAs	= false;
	}
}
