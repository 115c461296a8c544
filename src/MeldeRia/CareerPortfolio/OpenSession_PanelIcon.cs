/*
 * Tab icon for one panel state: clicking it sets the parent manager's state. Each state change
 * gives it a white default color when its state is current and a clear one otherwise. Start
 * applies this once and then refreshes the button color.
 */
using UnityEngine;

public class OpenSession_PanelIcon : MonoBehaviour {

	public OpenSession_PanelManager.State myPanelGroup;
	
	// Reference to manager:
	OpenSession_PanelManager myManager;
	
	// Reference to this tweener:
	UIButton myButton;
    //==================

	private void Start () {
		myManager = NGUITools.FindInParents<OpenSession_PanelManager>(gameObject);
		myManager.OnPanelChange += HandleOnPanelChange;
 		myButton = GetComponent<UIButton>();
        HandleOnPanelChange();
        myButton.UpdateColor( false );
	}
    //==================

    void HandleOnPanelChange(){
		if(myManager.state == myPanelGroup){
			myButton.defaultColor = Color.white;
		}
		else{
			myButton.defaultColor = Color.clear;
			myButton.UpdateColor( false );
		}
	}
    //==================

    void OnClick()
    {
        myManager.state = myPanelGroup;
    }
}
