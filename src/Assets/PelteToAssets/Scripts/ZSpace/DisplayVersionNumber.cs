/*
 * Shows the localized word for "Version" followed by the version string, and rebuilds that text
 * whenever a NewLanguageSelected notification arrives.
 */
using UnityEngine;
using I2.Loc;
public class DisplayVersionNumber : MonoBehaviour 
{
	void Start () 
	{
		SetVersionLabel();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "NewLanguageSelected");	
	}
	
	void SetVersionLabel()
	{
		UILabel label = this.GetComponent<UILabel>();
		label.text = ScriptLocalization_CS.Get("Version") + " " + PelteTo.Version.use.versionString;
		label.MarkAsChanged();
	}
	
	void NewLanguageSelected()
	{
		SetVersionLabel();
	}
}
