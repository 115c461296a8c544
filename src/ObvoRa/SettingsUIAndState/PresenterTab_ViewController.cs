/*
 * Switches to viewer mode and turns off presenter editing if it is on.
 */
using UnityEngine;

public class PresenterTab_ViewController : MonoBehaviour 
{
	public void ClickOnPlayViewer()
	{
		ViewerEditorController.use.mode = ViewerEditorController.Mode.Viewer;
		
		if(PresenterController.use.isEditing)
		{
			PresenterController.use.isEditing = false;
		}
	}
}
