/*
 * On start, requests the configured `url` once and logs either the response text or the request
 * error.
 */
using UnityEngine;
using System.Collections;

public class firstCallToPhp : MonoBehaviour 
{
	#region Public
	public string url;
	#endregion
	
	
	
	
	#region MonoBehaviour callbacks
	void Start () 
	{
		StartCoroutine(CallPage ());
	}
	#endregion
	
	
	#region Private
	private IEnumerator CallPage()
	{
		WWW www = new WWW (url);
		
		// wait for call to return
		yield return www;
		
		// error?
		if (www.error != null)
		{
			Debug.Log ("There was an error getting the high score: " + www.error);
		}
		else
		{
			Debug.Log (www.text);
		}
		
	
		
	}

	#endregion
	
}
