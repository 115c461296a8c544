/*
 * Receives the state messages that UI_RadioButton broadcasts and tints the target sprite with the
 * matching colour. The method names must stay identical to the strings UI_RadioButton sends.
 */
using UnityEngine;

[RequireComponent( typeof( UI_RadioButton ))]
public class UI_RadioButton_Color : MonoBehaviour 
{
	public UISprite target;
	
	public Color normalColor;
	
	public Color hoverColor;
	
	public Color pressedColor;
	
	public Color normalColor_toggled;
	
	public Color hoverColor_toggled;
	
	public Color pressedColor_toggled;
	
	public Color disabledColor;
	
	public void SetButtonToNormal(){
		target.color = normalColor;
	}
	
	public void SetButtonToHover(){
		target.color = hoverColor;
	}
	
	public void SetButtonToPress(){
		target.color = pressedColor;
	}

	public void SetButtonToNoraml_Toggled(){
		target.color = normalColor_toggled;
	}

	public void SetButtonToHover_Toggled(){
		target.color = hoverColor_toggled;
	}

	public void SetButtonToPress_Toggled(){
		target.color = pressedColor_toggled;
	}

	/// <summary>
	/// Used for every state while the button's collider is disabled.
	/// </summary>
	public void SetButtonToDisabled(){
		target.color = disabledColor;	
	}
}
