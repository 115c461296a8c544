using UnityEngine;
using PelteTo;

public class AnimationButton_Rigged : MonoBehaviour {

	public UIToggle myToggle;
	public UILabel labelOn;
	public UILabel labelOff;
	public SetAllButtonsEnabledState myButtonState;
	public CSModelAnimation myModelAnimation;
	public AnimationGUI_Rigged myGUI;
	
	
	// Use this for initialization
	void Start () 
	{
		

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void AnimationButtonClicked()
	{				
		Debug.Log("clickedly click");
		myGUI.AnimationClicked(myModelAnimation);	//call the annimation GUI to toggle the current animation
	}	
	
	//	display the current text options, reset everything to the starting point
	public void SetButtonLabel(string newLabel) {
		labelOn.text = newLabel;
		labelOff.text = newLabel;	
	}
	
	
}
