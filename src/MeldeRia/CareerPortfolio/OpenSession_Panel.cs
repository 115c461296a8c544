/*
 * Shows its panel only while the parent OpenSession_PanelManager is in this panel's state, and
 * hides it otherwise. Deactivating the object keeps the event subscription, so a later state
 * change can reactivate it. Start calls the handler once to set the initial visibility.
 */
using UnityEngine;

public class OpenSession_Panel : MonoBehaviour {

	public OpenSession_PanelManager.State myPanelGroup; 
	
	// Reference to manager:
	OpenSession_PanelManager myManager;	
	
	// Reference to panel:
	UIPanel myPanel;

	void Start () {
		myManager = NGUITools.FindInParents<OpenSession_PanelManager>(gameObject);
		myManager.OnPanelChange += HandleOnPanelChange;
		myPanel = GetComponent<UIPanel>();
		HandleOnPanelChange();
    }

    void HandleOnPanelChange(){
		if(myManager.state == myPanelGroup){
			myPanel.alpha = 1;
            gameObject.SetActive(true);
        }
		else{
			myPanel.alpha = 0;
            gameObject.SetActive(false);
		}
	}
}
