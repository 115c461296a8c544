/*
 * Swaps the button's defaultColor to selectColor while the button is selected, and back to the
 * colour captured at Start otherwise.
 */
using UnityEngine;

[RequireComponent( typeof( UIButton ))]
public class UI_HighlightOnSelect_Color : MonoBehaviour
{
	public Color selectColor = Color.yellow;
	
	private UIButton myButton;
	private Color unselectedColor;

	// Use this for initialization
	void Start () {
		
		myButton = GetComponent<UIButton>();
		unselectedColor = myButton.defaultColor;
	}
	
	void OnSelect( bool isSelected )
	{
		// Selection changes on a disabled button are ignored, so its colour stays as it was.
		if( !myButton.isEnabled ) return;
		
		if( isSelected ){
			myButton.defaultColor = selectColor;
		}
		else
		{
			myButton.defaultColor = unselectedColor;
		}
		myButton.UpdateColor(false);
	}
}
