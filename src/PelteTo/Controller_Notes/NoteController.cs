/*
 * Keeps the registry of live notes, mapping each note GameObject to its Note, and turns editing
 * commands into NotificationCenter broadcasts that the notes apply to themselves. Each edit method
 * snapshots myData for the given objects, skips unknown objects and unchanged values, and
 * registers an undo entry while the notes still hold their old values. It then posts ModifyNotes
 * or DeleteNotes with the changed snapshots. MakeNote and RestoreNotes instantiate notePrefab and
 * apply saved data, and DoStateTransition creates notes that exist only in the target state. Notes
 * join and leave through Register and UnRegister, which raise OnNoteListChange.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using ObvoRa;

namespace PelteTo
{
	public class NoteController : Controller
	{
        public event Action OnNoteListChange;
		/// <summary>
		/// Returns the instance set in Awake. Otherwise it adds a NoteController to rootGO, or
		/// returns null when rootGO is null, which callers such as Note.OnDestroy check for.
		/// </summary>
		public static NoteController use{
			get {
                if (_use == null)
                {
                    if (rootGO == null)
                        return null;

                    _use = rootGO.AddComponent<NoteController>();
                }
                return _use;
            }
		}
		protected static NoteController _use;

		public GameObject notePrefab;
		public GameObject noteRoot;		
		/// <summary>
		/// Keys are note GameObjects, filled by Note.Start and emptied by Note.OnDestroy.
		/// </summary>
		Dictionary<GameObject, Note> noteLookup = new Dictionary<GameObject, Note>();
		bool selectionIsEmpty = true;
		
		public int noteCount
		{
			get{return noteLookup.Count;}
		}
		
		public void Register(Note note, GameObject go)
		{
			// Dictionary.Add throws ArgumentException on a duplicate key, so each note must
			// register only once.
			noteLookup.Add(go, note);

            if (OnNoteListChange != null)
                OnNoteListChange();
		}

		public void UnRegister(GameObject go)
		{
			// Unknown objects are ignored and raise no event.
			if(noteLookup.ContainsKey(go))
            {
				noteLookup.Remove(go);

                if (OnNoteListChange != null)
                    OnNoteListChange();
			}
		}

        #region undo
        NoteData newData;

        public Note_Undo bufferedUndoAction;
        /// <summary>
        /// BufferUndoState must be called before RegisterBufferedUndo. Otherwise bufferedUndoAction
        /// is null or holds an older snapshot.
        /// </summary>
        public void BufferUndoState(List<GameObject> gos)
        {
            bufferedUndoAction = new Note_Undo(gos);
        }

        public void RegisterBufferedUndo()
        {
            bufferedUndoAction.RegisterUndo();
        }

        #endregion

        #region utility
        public bool DoesIDMatch(NoteData data1, NoteData data2)
        {
            if (data1.guid.CompareTo(data2.guid) != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Deletes through DeleteNotes, so an undo entry is registered and each note fades out. The
        /// keys are copied first.
        /// </summary>
        public void DeleteAllNotes()
        {
            List<GameObject> notesToDelete = new List<GameObject>();

            foreach (GameObject noteGO in noteLookup.Keys)
            {
				notesToDelete.Add(noteGO);
			}

            DeleteNotes(notesToDelete);
        }

        /// <summary>
        /// Destroys every note immediately, with no undo entry and no fade. The notes are collected
        /// first because each note's OnDestroy removes itself from noteLookup.
        /// </summary>
        public void DeleteAllNotesInstantly()
        {
            List<Note> notesToDestroy = new List<Note>();
            foreach (var noteGO in noteLookup)
            {
                notesToDestroy.Add(noteGO.Value);
            }

            for (int i = 0; i < notesToDestroy.Count; i++ )
            {
                Destroy(notesToDestroy[i].gameObject);
            }
        }

        /// <summary>
        /// Unknown objects are skipped, and nothing is registered or posted when none remain.
        /// </summary>
        public void DeleteNotes(List<GameObject> notes)
        {
            List<NoteData> deletedNotes = new List<NoteData>();
            List<GameObject> notesToDelete = new List<GameObject>();

            foreach (var noteGO in notes)
            {
                Note note;
                if (!noteLookup.TryGetValue(noteGO, out note))
                {
                    continue;
                }

                deletedNotes.Add(note.myData);
                notesToDelete.Add(noteGO);
            }

            if (deletedNotes.Count > 0)
            {
                // Built before the broadcast, so it captures each note's data while the notes
                // still exist.
                NoteDelete_Undo undo = new NoteDelete_Undo(notesToDelete);
                undo.RegisterUndo();
                NotificationCenter.DefaultCenter().PostNotification(this, "DeleteNotes", deletedNotes);
            }
        }

        /// <summary>
        /// Posted by NoteDelete_Undo. Each saved entry becomes a new note that keeps its saved
        /// guid.
        /// </summary>
        void RestoreNotes(Notification n)
        {
            List<NoteData> notesToRestore = (List<NoteData>)n.data;
            foreach (NoteData nd in notesToRestore)
            {
                MakeNote(nd);
            }
        }

        /// <summary>
        /// Returns null for objects that are not registered.
        /// </summary>
        public Note GetNote(GameObject go)
        {
            Note result = null;
            noteLookup.TryGetValue(go, out result);
            return result;
        }

        /// <summary>
        /// Averages the background alpha over registered notes only and clamps the result to 0–1.
        /// For example, alphas 0.5 and 1.0 give 0.75.
        /// </summary>
        public float GetAlpha(List<GameObject> noteGOs)
        {
            float result = 0;
            float count = 0;

            foreach (var noteGO in noteGOs)
            {
                Note note;
                if (!noteLookup.TryGetValue(noteGO, out note))
                {
                    continue;
                }

                result += note.backgroundColor.a;
                count++;
            }

            result = (float)result / (float)count;
            return Mathf.Clamp(result, 0, 1);
        }

        #endregion

        public List<NoteData> GetAllNoteData()
        {
            List<NoteData> stateNotes = new List<NoteData>();
            foreach (GameObject go in noteLookup.Keys)
            {
                // Unity's overloaded == reports destroyed objects as null, so those are skipped,
                // along with inactive ones.
                if (go == null)
                    continue;

                if (!go.activeSelf)
                    continue;

                NoteData myNote = noteLookup[go].myData;
                stateNotes.Add(myNote);
            }

            return stateNotes;
        }

        /// <summary>
        /// Linear search by guid. It returns null when no registered note matches.
        /// </summary>
        public GameObject GetNoteGO(NoteData data)
        {
            foreach (GameObject go in noteLookup.Keys)
            {
                NoteData myNote = noteLookup[go].myData;

                if (DoesIDMatch(myNote, data))
                    return go;
            }

            return null;
        }

		public NoteData GetData(Guid guid)
		{
			foreach(GameObject go in noteLookup.Keys)
			{
				NoteData myNote = noteLookup[go].myData;
								
				if(myNote.guid.CompareTo(guid) == 0)
					return myNote;
			}
			
			return null;
		}

        /// <summary>
        /// myData returns a fresh snapshot, so setting fontColor on it changes nothing until the
        /// ModifyNotes broadcast applies it to the matching note.
        /// </summary>
        public void SetTextColor(Color color, List<GameObject> noteGOs)
        {
            // set restore info
            List<NoteData> notesU = new List<NoteData>();
            List<GameObject> notesGO = new List<GameObject>();

            foreach (var noteGO in noteGOs)
            {
                Note note;
                if (!noteLookup.TryGetValue(noteGO, out note))
                {
                    continue;
                }

                NoteData myNote = note.myData;

                if (myNote.fontColor != color)
                {
                    notesGO.Add(noteGO);
                    myNote.fontColor = color;
                    notesU.Add(myNote);
                }
            }

            if (notesGO.Count > 0)
            {
                // The undo entry is created before the broadcast, while the notes still show their
                // old values.
                Note_Undo undoAction = new Note_Undo(notesGO);
                undoAction.RegisterUndo();
                NotificationCenter.DefaultCenter().PostNotification(this, "ModifyNotes", notesU);
            }
        }

        public void SetBGColor(Color color, List<GameObject> noteGOs)
        {
            // set restore info
            List<NoteData> notesU = new List<NoteData>();
            List<GameObject> notesGO = new List<GameObject>();

            foreach (var noteGO in noteGOs)
            {
                Note note;
                if (!noteLookup.TryGetValue(noteGO, out note))
                {
                    continue;
                }

                NoteData myNote = note.myData;

                if (myNote.backgroundColor != color)
                {
                    notesGO.Add(noteGO);
                    myNote.backgroundColor = color;
                    notesU.Add(myNote);
                }
            }

            if (notesGO.Count > 0)
            {
                Note_Undo undoAction = new Note_Undo(notesGO);
                undoAction.RegisterUndo();
                NotificationCenter.DefaultCenter().PostNotification(this, "ModifyNotes", notesU);
            }
        }

        /// <summary>
        /// With registerUndo false the change is broadcast without an undo entry. The buffered
        /// entry covers the whole passed list, including objects the loop skipped.
        /// </summary>
        public void SetBGAlpha(float alpha, List<GameObject> noteGOs, bool registerUndo)
        {
            List<NoteData> notesU = new List<NoteData>();
            List<GameObject> notesGO = new List<GameObject>();

            foreach (var noteGO in noteGOs)
            {
                Note note;
                if (!noteLookup.TryGetValue(noteGO, out note))
                {
                    continue;
                }

                NoteData myNote = note.myData;

                Color tempColor = myNote.backgroundColor;

                if (tempColor.a != alpha)
                {
                    tempColor.a = alpha;
                    notesGO.Add(noteGO);
                    myNote.backgroundColor = tempColor;
                    notesU.Add(myNote);
                }
            }

            if (notesGO.Count > 0)
            {
                if (registerUndo)
                {
                    BufferUndoState(noteGOs);
                    bufferedUndoAction.RegisterUndo();
                }

                NotificationCenter.DefaultCenter().PostNotification(this, "ModifyNotes", notesU);
            }
        }

        public int maxFontSize = 60;
        public int minFontSize = 12;
        int stepSize = 4;

        /// <summary>
        /// dir is the step direction, scaled by stepSize 4 and clamped to minFontSize–maxFontSize.
        /// For example, 58 + 4 = 62 clamps to 60 and is applied, while a note already at 60 clamps
        /// back to 60 and is skipped.
        /// </summary>
        public void BumpFontSize(int dir, List<GameObject> noteGOs)
        {
            List<NoteData> notesU = new List<NoteData>();
            List<GameObject> notesGO = new List<GameObject>();

            int amount = dir * stepSize;

            foreach (var noteGO in noteGOs)
            {
                Note note;
                if (!noteLookup.TryGetValue(noteGO, out note))
                {
                    continue;
                }

                NoteData myNote = note.myData;

                int fz = myNote.fontSize;
                int newFontSize = fz + amount;
                newFontSize = Mathf.Clamp(newFontSize, minFontSize, maxFontSize);

                if (newFontSize != fz)
                {
                    notesGO.Add(noteGO);
                    myNote.fontSize = newFontSize;
                    notesU.Add(myNote);
                }
            }

            if (notesGO.Count > 0)
            {
                Note_Undo undoAction = new Note_Undo(notesGO);
                undoAction.RegisterUndo();
                NotificationCenter.DefaultCenter().PostNotification(this, "ModifyNotes", notesU);
            }
        }
        
        #region init
		void Awake()
		{
			// Makes use return this instance. A missing NoteRoot tag is only warned about, and
			// later code checks noteRoot for null.
			_use = this;
			noteRoot = GameObject.FindWithTag("NoteRoot");
			
			if(noteRoot == null)
				Debug.LogWarning("No note root!");
		}

		// Use this for initialization
		void Start()
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "MarkToggled");
			NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
			NotificationCenter.DefaultCenter().AddObserver(this, "MakeNote");
            NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
            NotificationCenter.DefaultCenter().AddObserver(this, "RestoreNotes");
            NotificationCenter.DefaultCenter().AddObserver(this, "SetNoteRootAnchor");
		}
		
		/// <summary>
		/// While enabled, the controller observes PressOnBackground and DragOnBackground, and
		/// disabling stops both.
		/// </summary>
		void MarkToggled(Notification n)
		{
			bool enabled = (bool)n.data;
			
			if(enabled)
			{
                NotificationCenter.DefaultCenter().AddObserver(this, "PressOnBackground");
				NotificationCenter.DefaultCenter().AddObserver(this, "DragOnBackground");
			}
			
			else
			{
				NotificationCenter.DefaultCenter().RemoveObserver(this, "PressOnBackground");
				NotificationCenter.DefaultCenter().RemoveObserver(this, "DragOnBackground");
			}
		}
        #endregion

        #region notifications
        /// <summary>
        /// Only creates notes that are missing. Notes that already exist update or remove
        /// themselves in Note.DoStateTransition.
        /// </summary>
        void DoStateTransition(Notification n)
        {
            TransitionAnatomyState data = (TransitionAnatomyState)n.data;

            // add the ones that don't exist currently
            foreach (NoteData nd in data.finalState.notes)
            {
                GameObject noteGo = NoteController.use.GetNoteGO(nd);
                if (noteGo == null)
                {
                    // Creation goes through the MakeNote notification rather than a direct call.
                    NotificationCenter.DefaultCenter().PostNotification(this, "MakeNote", nd);
                }
            }
        }

        void MakeNote(Notification n)
        {
            NoteData newData = (NoteData)n.data;

            MakeNote(newData);
        }

        /// <summary>
        /// Instantiate runs the prefab's Awake, which sets a fresh guid and the parent, right away.
        /// The guid is then overwritten before myData, because the myData setter rejects data with
        /// a different guid.
        /// </summary>
        void MakeNote(NoteData nd)
        {
            GameObject noteGo = (GameObject)Instantiate(notePrefab);
            Note note = noteGo.GetComponent<Note>();

            note.guid = nd.guid;
            note.myData = nd;
        }
        #endregion

        /// <summary>
        /// Returns the anchor pivot's name, or an empty string when there is no root or no
        /// CADisplayAnchor.
        /// </summary>
        public string GetRootAnchor()
        {
            if(noteRoot != null)
            {
                CADisplayAnchor cad = noteRoot.GetComponent<CADisplayAnchor>();
                if (cad != null)
                {
                    return cad.myAnchorPivot.ToString();
                }
            }

            return string.Empty;
        }

        void SetNoteRootAnchor(Notification n)
        {
            string pivotString = (string)n.data;
            UIWidget.Pivot pivot = UIWidget.Pivot.Center;
            // Matching trims and ignores case. For example, " TOP " gives Top, and any other
            // string, such as "left", gives Center.
            if(pivotString.Trim().ToLower() == "top")
                pivot = UIWidget.Pivot.Top;
            else if(pivotString.Trim().ToLower() == "bottom")
                pivot = UIWidget.Pivot.Bottom;
            else
                pivot = UIWidget.Pivot.Center;

            if (noteRoot != null)
            {
                CADisplayAnchor cad = noteRoot.GetComponent<CADisplayAnchor>();
                if (cad != null)
                {
                    cad.myAnchorPivot = pivot;
                }
            }
        }
    }
}
