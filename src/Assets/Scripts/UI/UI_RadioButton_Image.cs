/*
 * Receives UI_RadioButton's state messages and swaps the target's sprite by name, with one field
 * for each state plus a disabled sprite.
 */
using UnityEngine;

[RequireComponent( typeof( UI_RadioButton ))]
public class UI_RadioButton_Image : MonoBehaviour 
{
	public UISprite target;
	
	public string normalSprite;
	
	public string hoverSprite;
	
	public string pressedSprite;
	
	public string normalSprite_toggled;
	
	public string hoverSprite_toggled;
	
	public string pressedSprite_toggled;
	
	public string disabledSprite;
	
	public void SetButtonToNormal(){
		target.spriteName = normalSprite;
		// MakePixelPerfect resizes the widget to the new sprite's native size, so states whose
		// sprites differ in size also change the button's size.
		target.MakePixelPerfect();
	}
	
	public void SetButtonToHover(){
		target.spriteName = hoverSprite;
		target.MakePixelPerfect();
	}
	
	public void SetButtonToPress(){
		target.spriteName = pressedSprite;
		target.MakePixelPerfect();
	}

	public void SetButtonToNoraml_Toggled(){
		target.spriteName = normalSprite_toggled;
		target.MakePixelPerfect();
	}

	public void SetButtonToHover_Toggled(){
		target.spriteName = hoverSprite_toggled;
		target.MakePixelPerfect();
	}

	public void SetButtonToPress_Toggled(){
		target.spriteName = pressedSprite_toggled;
		target.MakePixelPerfect();
	}

	public void SetButtonToDisabled(){
		target.spriteName = disabledSprite;
		target.MakePixelPerfect();
	}
}
