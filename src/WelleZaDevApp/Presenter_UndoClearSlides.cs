/*
 * Saves a slide's data when it is constructed. Its undo action posts "RestoreSlideState", which
 * PresenterController applies to the slide with the same guid.
 */
using UnityEngine;

using ObvoRa;

namespace PelteTo
{
	public class PresenterSlide_Undo
	{
		public PresenterSlideData_v1 data;
		
		public PresenterSlide_Undo(PresenterSlide slideToBackup)
		{
			data = new PresenterSlideData_v1(slideToBackup);
		}
		
		public void RegisterUndo()
		{
			UndoManager.UndoActionDelegate del = new UndoManager.UndoActionDelegate(UndoAction);
			UndoManager.use.AddUndoAction(del);
		}
		
		public void UndoAction()
		{
			// No slide is restored if the slide with that guid no longer exists.
			NotificationCenter.DefaultCenter().PostNotification(PresenterController.use, "RestoreSlideState", data);
		}
	}
}
