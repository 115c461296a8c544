/*
 * Represents one on-screen text note built on NGUI widgets. Its content lives in the UIInput, the
 * label and the background widgets, and myData exposes that content as NoteData. Changes arrive as
 * NotificationCenter broadcasts (ModifyNote, ModifyNotes, DeleteNotes, DoStateTransition,
 * SelectionHasChanged). Every note receives each broadcast and filters it by guid, so a note acts
 * only on entries that carry its own id. The property setters raise OnNoteChange only when a value
 * really differs, and a position change also re-fits the note to the screen one frame later. Awake
 * gives the note a fresh guid and parents it under NoteController's noteRoot, Start subscribes and
 * registers, and OnDestroy unregisters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelteTo;
using ObvoRa;

namespace PelteTo
{
    public class Note:MonoBehaviour
    {
        #region public vars
        public UISprite myBackground;
        public UITexture myBackgroundTexture;
        /// <summary>
        /// Its maxWidth is driven by the fontSize setter, so the text wraps at a width that grows
        /// with the font.
        /// </summary>
        public UI_ExpandTextUntil textClamper;
        /// <summary>
        /// The getter builds a new NoteData snapshot on each call, so editing the returned object
        /// changes nothing on the note until it is assigned back. The setter silently ignores data
        /// whose guid differs from this note's, so the guid must be set first, as
        /// NoteController.MakeNote does.
        /// </summary>
        public NoteData myData
        {
		    get
		    {
                NoteData d = new NoteData();
                d.guid = this.guid;
                d.text = this.text;
                d.viewportPosition = this.viewportPosition;
                d.fontSize = this.fontSize;
                d.fontColor = this.fontColor;
                d.backgroundColor = this.backgroundColor;
                d.backgroundTexture = this.backgroundTexture;
                d.optionalWidth = this.optionalWidth;
                return d;
            }
		    set
		    {
                if(this.guid.CompareTo(value.guid) != 0)
                    return;

                this.text = value.text;
                // optionalWidth is stored before viewportPosition because the viewportPosition
                // setter reads it back through myData to choose the label's overflow mode.
                this.optionalWidth = value.optionalWidth;
                this.viewportPosition = value.viewportPosition;
                this.fontSize = value.fontSize;
                this.fontColor = value.fontColor;
                this.backgroundColor = value.backgroundColor;
                this.backgroundTexture = value.backgroundTexture;
            }
	    }
        #endregion
        #region event
        public event Action<bool> OnNoteSelected;
        public event Action OnNoteChange;
        #endregion

        #region private vars
        private UIPanel myPanel;
        private UIInput myInput;
        /// <summary>
        /// Length of the text at the previous Backspace press. It starts at -1, so the first press
        /// can never count as "already empty".
        /// </summary>
        private int previousTextLength = -1;
        /// <summary>
        /// A positive value gives the label a fixed width that wraps the text. A value of -1 or
        /// less lets the label resize freely.
        /// </summary>
        private float optionalWidth = -1;
        #endregion
	
        #region my data
	    private Guid _myGUID;
	    public Guid guid{
		    get{ return _myGUID;}
		    set{ _myGUID = value;}
	    }
	    public string text{
		    get{return myInput.value;}
            set
            {
                if (value != myInput.value)
                {
                    myInput.value = value;

                    if(OnNoteChange != null)
                        OnNoteChange();
                }
            }
	    }
        /// <summary>
        /// Stored as a fraction of the screen size, not in pixels, so it survives resolution
        /// changes.
        /// </summary>
        public Vector2 viewportPosition
        {
            get { return GetViewportLocation(); }
            set {
                Vector2 position = GetViewportLocation();
                if (value != position)
                {
                    SetViewportLocation(value);

                    if (OnNoteChange != null)
                        OnNoteChange();

                    // This runs only when the position actually changed. For example,
                    // optionalWidth 250 gives ResizeHeight with width 250, so the text wraps,
                    // while -1 gives ResizeFreely.
                    if (myData.optionalWidth > 0)
                    {
                        myInput.label.overflowMethod = UILabel.Overflow.ResizeHeight;
                        myInput.label.width = (int)myData.optionalWidth;
                    }
                    else
                    {
                        myInput.label.overflowMethod = UILabel.Overflow.ResizeFreely;
                    }

                    MakeSureNoteIsOnScreen();
                }
            }
        }
	    public int fontSize{
		    get{return myInput.label.fontSize;}
            set {
                if (value != myInput.label.fontSize)
                {
                    // set the text width limit based on the font size 
                    // font size range is 12-60
                    int wantedWidth = 150 + ((value - 12) * 4);
                    // For example, font size 12 gives 150, 20 gives 150 + 32 = 182, and 60 gives
                    // 342.
                    textClamper.maxWidth = wantedWidth;

                    myInput.label.fontSize = value;

                    if (OnNoteChange != null)
                        OnNoteChange();
                }
            }
	    }
	    public Color fontColor{
		    get{return myInput.label.color;}
            set
            {
                if (value != myInput.label.color)
                {
                    myInput.label.color = value;
                    // activeTextColor is set as well so the text keeps the same color while the
                    // input is being edited.
                    myInput.activeTextColor = value;

                    if (OnNoteChange != null)
                        OnNoteChange();
                }
            }
	    }
	    public Color backgroundColor{
		    get{return myBackground.color;}
            set
            {
                if (value != myBackground.color)
                {
                    myBackground.color = value;

                    if (OnNoteChange != null)
                        OnNoteChange();
                }
            }
	    }

	    public Texture2D backgroundTexture{
		    get{
                // Looks up the UITexture on the background object on every read and caches it in
                // myBackgroundTexture. Returns null when the background has no texture component.
                myBackgroundTexture = myBackground.GetComponent<UITexture>();
                if (myBackgroundTexture == null)
                    return null;
                else
                    return (Texture2D)myBackgroundTexture.mainTexture;}
		    set{
                // A null value leaves any existing texture untouched. On first use a UITexture is
                // added and sized to the image's pixel width and height.
                if (value != null)
                {
                    if (myBackgroundTexture == null)
                        myBackgroundTexture = myBackground.gameObject.AddComponent<UITexture>();

                    if (value != myBackgroundTexture.mainTexture)
                    {
                        myBackgroundTexture.mainTexture = value;
                        myBackgroundTexture.width = value.width;
                        myBackgroundTexture.height = value.height;

                        // A texture-only note gets a single space, so its text length is not 0 and
                        // the empty-text deletes in OnInputSelect and Update don't remove it.
                        if (myInput.value == string.Empty)
                            myInput.value = " ";

                        if (OnNoteChange != null)
                            OnNoteChange();
                    }
                }
            }
	    }
	    #endregion

	    #region notifications
        /// <summary>
        /// Every note receives this broadcast, and only the note whose guid matches applies the
        /// data.
        /// </summary>
        void ModifyNote(Notification n)
        {
            NoteData changeData = (NoteData)n.data;
            if (_myGUID.CompareTo(changeData.guid) != 0)
            {
                return;
            }

            this.myData = changeData;
        }

        void ModifyNotes(Notification n)
        {
            List<NoteData> changeDatas = (List<NoteData>)n.data;
            // Applies the first entry with this note's guid and ignores any later duplicates.
            foreach (NoteData changeData in changeDatas)
            {
                if (_myGUID.CompareTo(changeData.guid) == 0)
                {
                    myData = changeData;
                    return;
                }
            }
        }
        #endregion

        #region anchors
        /// <summary>
        /// Divides localPosition by the screen size. For example, x = 192 on a 1920-wide screen
        /// gives 0.1.
        /// </summary>
        public Vector2 GetViewportLocation() {
		    Vector3 pos = transform.localPosition;
		
		    float x = pos.x / Screen.width;
		    float y = pos.y / Screen.height;
		
		    return new Vector2(x, y);
	    }
	
	    public void SetViewportLocation(Vector2 viewport) {
            // Remembered so ScreenSizeChanged can put the note back at the same fraction after a
            // resize. Pixels are truncated: 0.1 × 1366 = 136.6 becomes 136.
            lastSetViewportLocation = viewport;

		    int x = (int) (viewport.x * Screen.width);
		    int y = (int) (viewport.y * Screen.height);
		
		    Vector3 pos = new Vector3 (x,y);
		    transform.localPosition = pos;
	    }
	    #endregion

	    #region controller calls
	    /// <summary>
	    /// The matching note fades out over 0.5 s through NoteTransition, which must be on the same
	    /// GameObject.
	    /// </summary>
	    void DeleteNotes(Notification n)
        {
            List<NoteData> changeDatas = (List<NoteData>)n.data;
            foreach (NoteData changeData in changeDatas)
            {
                if (_myGUID.CompareTo(changeData.guid) == 0)
                {
                    NoteTransition trans = GetComponent<NoteTransition>();
                    trans.FadeOut(0.5f);
                    return;
                }
            }
	    }
	    #endregion
	    #region selection
        bool mIsSelected = false;
        /// <summary>
        /// Edge-triggered: OnNoteSelected fires only when mIsSelected actually flips, never on
        /// repeats.
        /// </summary>
        void SelectionHasChanged(Notification n)
        {
            if (CASelection.use.selectionType == CASelection.SelectionType.note)
            {
                if (CASelection.use.selection.Contains(gameObject) && !mIsSelected)
                {
                    mIsSelected = true;

                    if (OnNoteSelected != null)
                        OnNoteSelected(mIsSelected);

                }

                else if (!CASelection.use.selection.Contains(gameObject) && mIsSelected)
                {
                    mIsSelected = false;

                    if (OnNoteSelected != null)
                        OnNoteSelected(mIsSelected);
                }
            }
            else
            {
                // Any non-note selection type clears this note's selected state.
                if (mIsSelected)
                {
                    mIsSelected = false;

                    if (OnNoteSelected != null)
                        OnNoteSelected(mIsSelected);
                }
            }
        }
        #endregion
	    #region message reciever
	    /// <summary>
	    /// Hooked to UIInput.onChange in Start. It posts CalloutTextChange with the note as sender.
	    /// </summary>
	    void OnTextChange(){
            NotificationCenter.DefaultCenter().PostNotification(this, "CalloutTextChange");
	    }
	    #endregion
	    #region update
        NoteData startData;
        NoteData finalData;
        bool hasFlipped;
        /// <summary>
        /// Looks for this note's guid in the target state. Identical data leaves the note alone. A
        /// missing entry fades the note out in 0.3 s. doImmediate applies the new data at once, and
        /// otherwise the note cross-fades.
        /// </summary>
        void DoStateTransition(Notification n)
        {
            TransitionAnatomyState data = (TransitionAnatomyState)n.data;

            NoteData updatedData = null;
            foreach (NoteData nd in data.finalState.notes)
            {
                if (NoteController.use.DoesIDMatch(nd, myData))
                {
                    if (nd.Compare(myData))
                    {
                        return;
                    }
                    else
                    {
                        updatedData = nd;
                        break;
                    }
                }
            }


            // didn't find data with matching id, delete the note
            if (updatedData == null)
            {
                BroadcastMessage("FadeOut", .3f);
            }

            else if (data.doImmediate)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "ModifyNote", updatedData);
            }

            else
            {
                startData = myData.Copy();
                finalData = updatedData;
                hasFlipped = false;
                // iTween drives a value linearly from 0 to 2 over transitionDuration and calls
                // OnNoteUpdate for each step and OnNoteDone at the end.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 2, "time", data.transitionDuration, "easetype", iTween.EaseType.linear, "onupdate", "OnNoteUpdate", "oncomplete", "OnNoteDone"));
            }
        }

        /// <summary>
        /// In the first half alpha goes from 1 to 0. The first value at or above 1 swaps in
        /// finalData while the note is invisible, and hasFlipped stops the swap from repeating. In
        /// the second half alpha goes from 0 back to 1. For example, val 0.25 gives alpha 0.75 and
        /// val 1.5 gives 0.5.
        /// </summary>
        void OnNoteUpdate(float val)
        {
            if (val < 1)
                myPanel.alpha = 1 - val;
            else if (!hasFlipped)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "ModifyNote", finalData);
                hasFlipped = true;
            }
            else
            {
                myPanel.alpha = val - 1;
            }
        }

        void OnNoteDone()
        {
            // Forces full opacity, whatever the last sampled tween value was.
            myPanel.alpha = 1;
        }
        #endregion

        #region input
        /// <summary>
        /// Wired to the input's onSelect in Start. isSelected false means the input lost focus.
        /// </summary>
        void OnInputSelect(GameObject go, bool isSelected)
        {
            if (!isSelected)
            {
                // delete the note if its empty when we lose focus
                if (myInput.value.Length == 0)
                {
                    List<NoteData> datas = new List<NoteData> ();
                    datas.Add(myData);
                    // Posts straight to the notes, so this note's own DeleteNotes handler fades it
                    // out; NoteController.DeleteNotes and its undo entry are not involved on this
                    // path.
                    NotificationCenter.DefaultCenter().PostNotification(this, "DeleteNotes", datas);
                    CASelection.use.Clear();
                }
            }
        }

        /// <summary>
        /// Subscribed to UICamera.onScreenResize. It re-applies the last viewport fraction at the
        /// new screen size.
        /// </summary>
        void ScreenSizeChanged()
        {
            SetViewportLocation(lastSetViewportLocation);
        }

        public void OnInputSubmit()
        {
            CASelection.use.Clear();
        }

        void MakeSureNoteIsOnScreen()
        {
            StartCoroutine(DoMakeSureNoteIsOnScreen());
        }

        /// <summary>
        /// Treats localPosition as an offset from the screen centre, so the edges lie at
        /// ±Screen.width/2 and ±Screen.height/2. Left and right overflow either shrinks the label
        /// or moves the note, while bottom and top overflow only move it.
        /// </summary>
        IEnumerator DoMakeSureNoteIsOnScreen()
        {
            // wait a frame for the label to get updated
            yield return null;

            int origWidth = myInput.label.width;
            int bufferToCheck = 48;
            int bufferToMove = 58;

            // right screen edge
            if ((int)transform.localPosition.x + myInput.label.width / 2 > Screen.width / 2 - bufferToCheck)
            {
                int amountOffScreen = (int)transform.localPosition.x + myInput.label.width / 2 - (Screen.width / 2 - bufferToMove);
                // The label is centred, so shrinking by twice the overflow pulls the right edge in
                // by the full amount. For example, with screen width 1000, x 300 and width 600:
                // 600 > 452, the overflow is 600 - 442 = 158, and the new width is 284, putting
                // the edge at 442.
                int newWidth = myInput.label.width - amountOffScreen * 2;

                // Below 100 px the label would be too narrow, so the note is shifted left by the
                // overflow instead.
                if (newWidth < 100)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x - amountOffScreen, transform.localPosition.y, transform.localPosition.z);
                }
                else
                {
                    myInput.label.overflowMethod = UILabel.Overflow.ResizeHeight;
                    myInput.label.width = newWidth;
                }
                // Waits a frame so the label can re-lay out (ResizeHeight changes its height)
                // before the next check.
                yield return null;
            }

            // left screen edge
            if ((int)transform.localPosition.x - myInput.label.width / 2 < -(Screen.width / 2))
            {
                int amountOffScreen = Mathf.Abs((int)transform.localPosition.x - myInput.label.width / 2 + Screen.width / 2);
                int newWidth = myInput.label.width - amountOffScreen * 2;

                if (newWidth < 100)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x + amountOffScreen, transform.localPosition.y, transform.localPosition.z);
                }
                else
                {
                    myInput.label.overflowMethod = UILabel.Overflow.ResizeHeight;
                    myInput.label.width = newWidth;
                }
                yield return null;
            }

            // bottom
            if ((int)transform.localPosition.y - myInput.label.height / 2 < -(Screen.height / 2))
            {
                int amountOffScreen = Mathf.Abs((int)transform.localPosition.y - myInput.label.height / 2 + Screen.height / 2);

                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + amountOffScreen, transform.localPosition.z);
            }

            // up screen edge
            bufferToCheck = 0;
            bufferToMove = 130;

            int myLocalYPos = (int)transform.localPosition.y;
            int myLabelHeight = myInput.label.height;

            // The top check adds noteRoot's own y offset and fires once the top edge passes the
            // screen top. The note is then pulled down so its top sits 130 px below. For example,
            // with screen height 800, root 0, y 390 and height 40: 410 > 400, the overflow is 410
            // - 270 = 140, and the new y is 250.
            if (myLocalYPos + (int)NoteController.use.noteRoot.transform.localPosition.y + myLabelHeight / 2 > Screen.height / 2 - bufferToCheck)
            {
                int amountOffScreen = myLocalYPos + (int)NoteController.use.noteRoot.transform.localPosition.y + myLabelHeight / 2 - (Screen.height / 2 - bufferToMove);

                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - amountOffScreen, transform.localPosition.z);
            }
        }
        #endregion

        #region init
        void Start(){
            NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
            NotificationCenter.DefaultCenter().AddObserver(this, "ModifyNote");
            NotificationCenter.DefaultCenter().AddObserver(this, "ModifyNotes");
            NotificationCenter.DefaultCenter().AddObserver(this, "DeleteNotes");
            NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
		    EventDelegate.Add (myInput.onChange, OnTextChange, false);
		    // The note becomes known to NoteController only here in Start, not when it is
		    // instantiated, and Dictionary.Add requires this to happen once.
		    NoteController.use.Register(this, this.gameObject);
            UIEventListener.Get(myInput.gameObject).onSelect += OnInputSelect;
            UICamera.onScreenResize += this.ScreenSizeChanged;
        }

        void Awake()
        {
            // Runs inside Instantiate, so NoteController.MakeNote can replace this guid before any
            // data is applied.
            guid = Guid.NewGuid();
            myPanel = GetComponent<UIPanel>();
            myInput = GetComponentInChildren<UIInput>();
            // Rotation and scale are reset after reparenting, so localPosition is measured in
            // noteRoot's space.
            transform.parent = NoteController.use.noteRoot.transform;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        void OnDestroy()
        {
            // If there is no controller, cleanup is skipped entirely.
            if (NoteController.use == null)
                return;

            NoteController.use.UnRegister(this.gameObject);
            ObvoRa.CASelection.use.Remove(this.gameObject);
            NotificationCenter.DefaultCenter().RemoveObserver(this, "DoStateTransition");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "SelectionHasChanged");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "DecreaseNoteFontSize");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "IncreaseNoteFontSize");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "ModifyNote");
            UICamera.onScreenResize -= this.ScreenSizeChanged;
        }
        #endregion

        #region editing
        /// <summary>
        /// Zero until SetViewportLocation is first called.
        /// </summary>
        Vector2 lastSetViewportLocation = Vector2.zero;
        #endregion

        #region update
        void Update()
        {
            // Backspace deletion applies only to the selected note.
            if (!mIsSelected)
                return;

            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                // Deletes only when the text is empty at this press and was also empty at the
                // previous press. For example, "a" needs one press to clear it, and a later press
                // on the empty note removes it.
                if (text.Length == 0 && previousTextLength == 0)
                {
                    List<NoteData> datas = new List<NoteData>();
                    datas.Add(myData);
                    NotificationCenter.DefaultCenter().PostNotification(this, "DeleteNotes", datas);
                }

                previousTextLength = text.Length;
            }
        }
        #endregion
    }
}
