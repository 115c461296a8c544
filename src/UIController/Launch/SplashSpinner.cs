/*
 * Ends the launch splash once the table-of-contents level can run. On the web platform, while that
 * streamed level is still downloading, it shows progress as a percent label. Otherwise it waits 2
 * seconds. It then fades the parent out over 2 seconds and posts "LaunchTOC".
 */
using UnityEngine;
using System.Collections;
using ObvoRa;
using PelteTo;

public class SplashSpinner : MonoBehaviour {
	
	public UILabel myLabel;
	
	public void HandleSpinner()
	{
		// Does nothing after a failed startup, so the splash is never faded over a failure screen.
		if ( ! LaunchSequence.startupIsSuccess ) return;

		// if is not loaded, then continue, otherwise, fade it quick
		if ( PelteTo.ApplicationVariables.use.osPlatform == PelteTo.ApplicationVariables.OSPlatform.Web && ! Application.CanStreamedLevelBeLoaded(SceneManager.use.tocWeb) )
		{
			this.StartCoroutine(this.WaitForLoad());
		}
		else
		{
			this.Invoke("FadeSplash", 2f);
		}
    }
	private void FadeSplash()
	{
		Transform parent = this.transform.parent;
		TweenAlpha.Begin(parent.gameObject, 2f, 0f);
		// The delay matches the 2 second fade, so the notification fires once the splash is fully
		// transparent.
		this.Invoke("TriggerTOCLaunch", 2f);
	}

	private void TriggerTOCLaunch()
	{
		NotificationCenter.DefaultCenter().PostNotification(this, "LaunchTOC");
	}

	private IEnumerator WaitForLoad()
	{
		TweenAlpha.Begin( this.gameObject, 0.5f, 1 );
		
		// The label is refreshed once per frame until the level is streamable.
		while ( ! Application.CanStreamedLevelBeLoaded( SceneManager.use.tocWeb ) )
		{
			float p = Application.GetStreamProgressForLevel( SceneManager.use.tocWeb );
			string label = "Downloading..." + this.FloatToPercent( p );
			this.myLabel.text = label;
			yield return null;
		}

		this.FadeSplash();
		
	}
	
	private string FloatToPercent( float val )
	{
		// Truncates and clamps the value; 0.456 becomes 45.6, then 45, then "45%".
		val *= 100;
		int x = (int) val;
		x = Mathf.Clamp( x, 0, 100 );
		string dummy = x.ToString() + "%";
		return dummy;
	}
}
