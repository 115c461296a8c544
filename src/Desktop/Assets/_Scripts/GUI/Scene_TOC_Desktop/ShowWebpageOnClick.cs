/*
 * Opens URL on click: a web build runs a JavaScript window.open call into a new tab, and every
 * other platform uses Application.OpenURL.
 */
using UnityEngine;

public class ShowWebpageOnClick : MonoBehaviour {
	public string URL;
	//------------------------------------------------------------
	void OnClick()
	{
		if (PelteTo.ApplicationVariables.use.osPlatform == PelteTo.ApplicationVariables.OSPlatform.Web)
		{
			string jsCommand = string.Format("window.open('{0}','_blank')", URL);
			Application.ExternalCall(jsCommand);
		}
		else
		{
			Application.OpenURL(URL);
		}
	}
}
