/*
 * On start, sends one request carrying the `frame` value and logs the response text or the error.
 */
using UnityEngine;
using System.Collections;

public class getNameByFrame : MonoBehaviour 
{
	#region Public
	public string url;
	public int frame;
	#endregion

	
	#region MonoBehaviour Callbacks
	void Start () 
	{
		StartCoroutine(CallPage () );
	}
	#endregion
	
	#region Private
	private IEnumerator CallPage()
	{
		// `url` is joined directly to "frame=", so it must already end with "?" or "&". For
		// example, frame 12 appends "frame=12".
		string post_url = url + "frame=" + frame;
		
		WWW www = new WWW (post_url);
		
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
