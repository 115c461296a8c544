/*
 * Makes the stylus buzz when a press lands on the background, except in editor mode with Mark
 * toggled.
 */
using UnityEngine;

public class Stylus_BuzzOnBG : FCam_StylusBase {

	public Stylus_BuzzOnBG () {}
	
	public override void  OnPressDown () {
		bool inBrushingMode = false;
	
		if (pressOnBG) {
			if (ViewerEditorController.use.isInEditorMode) {
				string buttonName = UI_RadioButton.GetToggledButtonName ("ActionPanel");
							
				if (buttonName != "Mark") {
					inBrushingMode = true;
				}	
			} else
				inBrushingMode = true;
		}
		// Nothing happens when the press misses the background.
		if (inBrushingMode) {			
			zSpaceStylusController.use.RequestBuzz();
		}
	}
}
