/*
 * Copies each fade alpha onto this object's UIPanel and marks the panel dirty so NGUI rebuilds it.
 */
using UnityEngine;

public class FocusMenuUpdate_PanelAlpha : FocusMenuUpdate {
	
	UIPanel myPanel;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		myPanel = GetComponent<UIPanel>();
	}
	
	protected override void HandleOnFadeUpdate (float alpha)
	{
		myPanel.alpha = alpha;
		Debug.Log(alpha);
		Debug.Log(myPanel.alpha);
		
		myPanel.SetDirty();
	}
}
