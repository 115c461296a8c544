/*
 * Captures the NoteData of the given objects' notes when constructed. Once RegisterUndo hands
 * UndoAction to UndoManager, running the undo posts that list to NoteController in a ModifyNotes
 * notification.
 */
using System.Collections.Generic;
using UnityEngine;
using PelteTo;

namespace PelteTo
{
    public class Note_Undo
    {
        public List<NoteData> startNoteData;

        public Note_Undo(List<GameObject> gos)
        {
            startNoteData = new List<NoteData>();
            foreach (GameObject go in gos)
            {
                Note myNote = NoteController.use.GetNote(go);
                // Objects NoteController has no note for are skipped, so the list can be shorter
                // than gos or empty.
                if (myNote == null)
                {
                    continue;
                }
                startNoteData.Add(myNote.myData);
            }
        }

        public void RegisterUndo()
        {
            UndoManager.UndoActionDelegate UndoDelegate = new UndoManager.UndoActionDelegate(UndoAction);
            UndoManager.use.AddUndoAction(UndoDelegate);
        }

        public void UndoAction()
        {
            NotificationCenter.DefaultCenter().PostNotification(NoteController.use, "ModifyNotes", startNoteData);
        }
    }
}
