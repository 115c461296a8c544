/*
 * Mirrors the button text into a label and the sibling UIInput; reading the text returns the
 * input's value, which is looked up in Awake.
 */
using UnityEngine;

public class QuizButton_Setup : MonoBehaviour 
{
	
	private UIInput	myInput;
	
	public UILabel myLabel;	
	
	public string buttonText
	{
		get {return myInput.value;}
		set 
		{
			myLabel.text = value;
			myInput.value = value;
		}
	}
	
	
	public void ClickOnDelete()
	{
	}
	
	void Awake()
	{
		myInput = GetComponent<UIInput>();
	}
}
