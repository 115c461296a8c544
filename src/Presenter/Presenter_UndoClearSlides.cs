/*
 * Defines two undo records that keep a snapshot and post it back as a notification when undone.
 * One holds a slide list and sends SetSlideList on behalf of the presenter controller. The other
 * holds a session title and sends RestoreSessionTitle on behalf of the session manager.
 * RegisterUndo hands UndoAction to the undo manager, so the snapshot must be taken before the
 * change it undoes.
 */
using PelteTo;
using System.Collections.Generic;
using UnityEngine;


namespace PelteTo
{
    public class Presenter_UndoClearSlides
    {
        public List<PresenterSlideData_v1> slidesToRestore = new List<PresenterSlideData_v1>();

        public Presenter_UndoClearSlides(List<PresenterSlideData_v1> slides)
        {
            // Copies the list so later changes to the caller's list do not alter the snapshot; the
            // slide data objects themselves are shared, not copied.
            this.slidesToRestore = new List<PresenterSlideData_v1>(slides);
        }

        public void RegisterUndo()
        {
            UndoManager.UndoActionDelegate action = new UndoManager.UndoActionDelegate(UndoAction);
            UndoManager.use.AddUndoAction(action);
        }

        public void UndoAction()
        {
            NotificationCenter.DefaultCenter().PostNotification(PresenterController.use, "SetSlideList", slidesToRestore);
        }
    }

    public class SessionTitle_Undo
    {
        public string title;

        public SessionTitle_Undo(string titleToBackup)
        {
            this.title = titleToBackup;
        }

        public void RegisterUndo()
        {
            UndoManager.UndoActionDelegate action = new UndoManager.UndoActionDelegate(UndoAction);
            UndoManager.use.AddUndoAction(action);
        }

        public void UndoAction()
        {
            NotificationCenter.DefaultCenter().PostNotification(SessionManager.use, "RestoreSessionTitle", title);
        }
    }

}
