/*
 * Records the data of the callouts on one object or on a list of objects so an edit can be undone.
 * When UndoAction runs, it posts the recorded data in an "UpdateCallouts" notification with
 * LandmarksController.use as sender. Objects without a callout are skipped; in the single-object
 * case this leaves the list empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelteTo
{	
    public class Callout_Undo
	{
        public List<CalloutData> startCalloutData;

        public Callout_Undo(List<GameObject> gos)
        {
            startCalloutData = new List<CalloutData>();  
            foreach(GameObject go in gos)
            {
                Callout myCallout = CalloutController.use.GetCallout(go);
                if(myCallout == null)
                {
                    continue;
                }
                startCalloutData.Add(myCallout.myData);
            }
        }

        public Callout_Undo(GameObject go)
        {
            startCalloutData = new List<CalloutData>();  
            Callout myCallout = CalloutController.use.GetCallout(go);
            if(myCallout == null)
            {
                return;
            }
            startCalloutData.Add(myCallout.myData);

        }

        public void RegisterUndo()
        {
            // The snapshot is taken in the constructor, so it must be built before the edit
            // starts. DragCallout_Mouse builds it on press and registers it on release.
            UndoManager.UndoActionDelegate UndoDelegate = new UndoManager.UndoActionDelegate( UndoAction );
            UndoManager.use.AddUndoAction(UndoDelegate);
        }
        
        public void UndoAction()
        {
            NotificationCenter.DefaultCenter().PostNotification(PelteTo.LandmarksController.use, "UpdateCallouts", startCalloutData);
        }
	}
}
