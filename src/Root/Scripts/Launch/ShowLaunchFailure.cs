/*
 * Shows the collected PelteTo log on screen after a launch failure. It uses an 800 by 200 box on
 * the bottom edge with a scrollable text area and a button that calls Log.use.CopyToClipboard.
 * Nothing is drawn until HandleFail has been called.
 */
using UnityEngine;
using PelteTo;


public class ShowLaunchFailure : MonoBehaviour {
	public GUISkin skin;
	
	private bool showGUI;
	private string logString = string.Empty;
	
	private Vector2 scrollview = Vector2.zero;
	
	public void HandleFail()
	{
		// Each call appends the whole log again, so calling it twice repeats every item.
		foreach (LogItem item in Log.use.logItems)
		{
			this.logString += item.ToString();
			this.logString += "\n";
		}
		this.showGUI = true;
	}

	private void OnGUI()
	{
		if ( ! this.showGUI )
			return;
		
		Vector2 size = new Vector2( 800f, 200f );
		
		// Centred horizontally and placed flush with the bottom edge of the screen.
		Rect rect = new Rect( 0.5f * (Screen.width - size.x), Screen.height - size.y, size.x, size.y );
		
		GUI.skin = this.skin;
		GUILayout.BeginArea( rect );
		GUILayout.Label("Blast! Something went wrong. Please copy the following into an email and send it to support@help.example and we will figure it out");
		
		this.scrollview = GUILayout.BeginScrollView( this.scrollview );
		GUILayout.TextArea( this.logString );
		GUILayout.EndScrollView();

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if ( GUILayout.Button("Copy to Clopboard") )
			Log.use.CopyToClipboard();
		GUILayout.EndHorizontal();

		GUILayout.EndArea();
	}
}
