/*
 * Undo entry for deleting notes. The constructor snapshots the data of every registered note among
 * the given objects, and the undo action posts RestoreNotes so NoteController recreates them with
 * their saved guids.
 */
using System.Collections.Generic;
using UnityEngine;
using PelteTo;

namespace PelteTo
{
    public class NoteDelete_Undo
    {
        public List<NoteData> startNoteData;

        public NoteDelete_Undo(List<GameObject> gos)
        {
            startNoteData = new List<NoteData>();

            foreach (var go in gos)
            {
                var note = NoteController.use.GetNote(go);
                if (note == null)
                {
                    continue;
                }

                startNoteData.Add(note.myData);
            }
        }

        /// <summary>
        /// The snapshot is taken at construction, so the object must be built before the notes are
        /// removed. This call only hands UndoAction to UndoManager.
        /// </summary>
        public void RegisterUndo()
        {
            UndoManager.UndoActionDelegate undoAction = UndoAction;
            UndoManager.use.AddUndoAction(undoAction);
        }

        public void UndoAction()
        {
            NotificationCenter.DefaultCenter().PostNotification(LandmarksController.use, "RestoreNotes", startNoteData);
        }
    }
}
