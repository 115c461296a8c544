/*
 * A colour swatch button. Setting color derives the UIButton's state colours from one colour,
 * varying only alpha. SetupSwatch applies the colour and the tooltip text, and can switch to the
 * outline sprite.
 */
using UnityEngine;

namespace BrideDor
{
	public class ColorSwatch : MonoBehaviour 
	{
		public UILabel myTooltip;
		/// <summary>
		/// The getter returns the hover colour, which is stored with alpha 1. Setting (1,0,0,0.3)
		/// gives default alpha 0.75, hover 1, pressed 0.5 and disabled 0.25, so reading color back
		/// returns (1,0,0,1).
		/// </summary>
		public Color color
		{
			get { return myButton.hover; }
			set
			{
				Color localC = value;
				localC.a = 0.75f;
				myButton.defaultColor = localC;
				
				localC.a = 1;
				myButton.hover = localC;
				
				localC.a = 0.5f;
				myButton.pressed = localC;
				
				localC.a = 0.25f;
				myButton.disabledColor = localC;
	            myButton.UpdateColor(true);
			}
		}
		
		private UISprite mySprite;
		private UIButton myButton;
		
		void Awake()
		{
			mySprite = GetComponent<UISprite>();
			myButton = GetComponent<UIButton>();
		}
		
		public void SetToOutline()
		{
			mySprite.spriteName = "SimpleRoundedBoxStroke";
			mySprite.MakePixelPerfect();
		}
		
		public void SetupSwatch(Color swatchColor, string swatchTooltip, bool isOutline)
		{
			color = swatchColor;
			tooltip = swatchTooltip;
	
			if(isOutline) SetToOutline();
		}
		
		public string tooltip {
			get { return myTooltip.text; }
			set { myTooltip.text = value; }	
		}
	}
}
