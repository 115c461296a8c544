/*
 * Shows a downloaded maintenance message on this object's UILabel. The text is fetched once per
 * run and kept in static fields, so later instances reuse it without another request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CheckForCAMatenance : MonoBehaviour {

	private const string maitanceStringURL = "http://status.vendor.example/maintenance.txt";
	static bool hasChecked = false;
	static string maitenanceString = string.Empty;
	
	IEnumerator Start () {
		if( hasChecked ){
			SetLabel();
			yield break;
		}
		
		WWW www = new WWW(maitanceStringURL);
		
		// Wait for download to complete
		while (!www.isDone) { yield return null; }
		
		// On a download error the cached text becomes empty and the label is cleared; hasChecked
		// is still set, so a failed fetch is not retried.
		if (!string.IsNullOrEmpty(www.error))
		{
			maitenanceString = string.Empty;
			Debug.Log("Error getting maitenance string: " + www.error);
		}
		else
		{
			
			maitenanceString = www.text;
		}
		
		hasChecked = true;
		SetLabel();
		
	}
	
	void SetLabel(){
		UILabel ml = GetComponent<UILabel>();
		ml.text = maitenanceString;
	}
}
