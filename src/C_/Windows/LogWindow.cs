/*
 * Shows the PelteTo.Log entries in a label, newest first, and resizes the label's BoxCollider to
 * the label's height so the collider covers the whole text. The text is rebuilt only on Start and
 * on each OnEnable, not as new entries arrive.
 */
using UnityEngine;
using I2.Loc;

public class LogWindow : MonoBehaviour {
	
	public UILabel LogOutput;
	
	private void Start()
	{
		RefreshLogOutput();
	}
	
	
	private void OnEnable()
	{
		RefreshLogOutput();
	}
	
	private void Update()
	{
	}

	
	private string GetMostRecentLog()
	{
		string ret = string.Empty;
		
		// Walks the list backwards so the newest item, the last in logItems, comes first. Every
		// item, including the final one, is followed by a newline.
		for(int i = PelteTo.Log.use.logItems.Count - 1; i >= 0 ; i--)
		{
			PelteTo.LogItem item = PelteTo.Log.use.logItems[i];

            ret += item.ToString();

            ret += "\n";
		}
		
		return ret;
	}
	
	
	private void RefreshLogOutput()
	{
		LogOutput.text = GetMostRecentLog();
		
		BoxCollider bc = LogOutput.gameObject.GetComponent<BoxCollider>();
		if(bc != null)
		{
			Vector3 newSize = bc.size;
			newSize.y = LogOutput.height;
			bc.size = newSize;
			
			Vector3 newCenter = bc.center;
			// A center at minus half the height makes the collider run from y = 0 down to y =
			// -height; for a label 300 high the center goes to -150.
			newCenter.y = LogOutput.height / -2f;
			bc.center = newCenter;
		}
		else
		{
			Debug.Log("box collider is null");
		}
	}


	public void CopyLogToClipboard()
	{
		PelteTo.Log.use.CopyToClipboard();
	}

		
}
