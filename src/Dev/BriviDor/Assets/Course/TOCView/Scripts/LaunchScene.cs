/*
 * Loads the named scene on click; the ClickOnOpenTOC notification switches the target to
 * TOC_Desktop and loads it at once.
 */
using UnityEngine;

public class LaunchScene : MonoBehaviour
{	
  public string collectionName;
  public string levelName = "CA_Desktop";
	public bool systemPicker = true;
	
	void Start()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnOpenTOC");
	}
	
	void ClickOnOpenTOC(Notification n)
	{
    levelName = "TOC_Desktop";
		
		OnClick();
	}
	
	void OnClick()
	{
		Application.LoadLevel(levelName);
	}
}
