/*
 * Starts a scene with saving turned off. After 0.2 seconds it deserializes a list of frame numbers
 * from a text asset, posts the list as SetActiveFrameList, and then allows Save As again.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using ObvoRa;

public class CA_EmptySceneRoot : LoadCommonControllers_CA
{
	public TextAsset frameList = new TextAsset();

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		//tell the SessionManager not to save anything
		SessionManager.use.sessionCanBeSaved = false;
		SessionManager.use.sessionCanBeSavedAs = false;

		if(frameList != null)
		{
			Invoke("LoadFrameList", .2f);
		}
		
	}
	
	void LoadFrameList()
	{
		List<int> frames = Utilities.Deserialize<List<int>>(frameList.text);
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveFrameList", frames);
		SessionManager.use.sessionCanBeSavedAs = true;
	}
}
