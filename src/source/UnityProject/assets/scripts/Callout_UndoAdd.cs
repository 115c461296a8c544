/*
 * Undoes the adding of a callout by posting its data in a "DeleteCallouts" notification sent from
 * ObvoRaSimState.use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelteTo
{
    public class Callout_UndoAdd
    {
        public List<CalloutData> addingData;

        public Callout_UndoAdd(CalloutData data)
        {
            // The single record is wrapped in a list, the form this notification carries.
            addingData = new List<CalloutData>();  
            addingData.Add(data);
        }

        public void RegisterUndo()
        {
            UndoManager.UndoActionDelegate UndoDelegate = new UndoManager.UndoActionDelegate( UndoAction );
            UndoManager.use.AddUndoAction(UndoDelegate);
        }
        
        public void UndoAction()
        {
            NotificationCenter.DefaultCenter().PostNotification(ObvoRa.ObvoRaSimState.use, "DeleteCallouts", addingData);
        }
    }
}
