/*
 * A row in a web file directory list: it shows a CAFile's title and description in two labels and
 * passes row clicks up the hierarchy with SendMessageUpwards. It also runs a three-step delete
 * flow (trashcan, then confirm or cancel, then a spinner) and can copy a share link to the
 * clipboard with a fading confirmation. Awake must run before the delete methods, because they
 * enable and disable the cached row button.
 */
using UnityEngine;

/**
 * Designed to be directly added to gameobject
 * 
 * Simply has references to child objects for interface
 * 
 */

public class DirectoryItem_Web : MonoBehaviour
{
    public UILabel myTitle;
    public UILabel myDisc;

    public UIButton confirmDeleteBtn;
    public UIButton cancelDeleteBtn;
    public UIButton trashcan;

    public GameObject linkButton;
	public GameObject linkFeedback;

    public GameObject spinner;

    private UIButton myBtn;

	private CAFile _myCAFile;
	/// <summary>
	/// Setting the file pushes its Description and Title into the labels. The title and discription
	/// properties read the label text back, so the labels hold the shown values.
	/// </summary>
	public CAFile myCAFile { 
		get {
			return _myCAFile; 
		}
		set {
			_myCAFile = value;
			discription = _myCAFile.Description;
			title = _myCAFile.Title;
		}
	}
	
	public string discription
	{
		get
		{
			return myDisc.text;
		}
		set
		{
			myDisc.text = value;
		}
	}
	
	public string title
	{
		get
		{
			return myTitle.text;
		}
		set
		{
			myTitle.text = value;
		}
	}

    /// <summary>
    /// Only the trashcan button's enabled state changes; it stays visible.
    /// </summary>
    public bool allowDelete
    {
        set
        {
            trashcan.isEnabled = value;
        }
    }

    void Awake()
    {
        myBtn = gameObject.GetComponent<UIButton>();
    }

    void OnDoubleClick()
    {
        // DontRequireReceiver means nothing fails if no ancestor handles the message. The receiver
        // gets this row's CAFile.
        SendMessageUpwards("DoubleClickOnDirectoyItem",myCAFile, SendMessageOptions.DontRequireReceiver);
    }

    void OnClick()
    {
        SendMessageUpwards("SingleClickOnDirectoyItem", myCAFile, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Enters the confirm state. The labels are hidden and the row button is disabled so that row
    /// clicks don't fire while a delete is pending.
    /// </summary>
    public void ClickOnTranshcan()
    {
        trashcan.gameObject.SetActive(false);
        confirmDeleteBtn.gameObject.SetActive(true);
        cancelDeleteBtn.gameObject.SetActive(true);
        myBtn.isEnabled = false;
        myDisc.gameObject.SetActive(false);
        myTitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// The spinner stays on after this. No method in this class hides it again, so the parent that
    /// handles DeleteDirectoyItem decides what happens next.
    /// </summary>
    public void ClickOnConfirmDeleteBtn()
    {
        confirmDeleteBtn.gameObject.SetActive(false);
        cancelDeleteBtn.gameObject.SetActive(false);
        spinner.SetActive(true);

        SendMessageUpwards("DeleteDirectoyItem", myCAFile, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Undoes each step of ClickOnTranshcan and brings the row back to its normal state.
    /// </summary>
    public void ClickOnCancelDeleteBtn()
    {
        trashcan.gameObject.SetActive(true);
        confirmDeleteBtn.gameObject.SetActive(false);
        cancelDeleteBtn.gameObject.SetActive(false);
        myBtn.isEnabled = true;
        myDisc.gameObject.SetActive(true);
        myTitle.gameObject.SetActive(true);
    }

    public void ClickOnLinkBtn()
    {
		Debug.Log ("link clicked");
		// The session address is built from the file's S3Name and then placed as the session query
		// value of the player link.
		string URL = "http://sessions.example/"+_myCAFile.S3Name+".casession";
		string linkName = "http://player.example/Web/4.1b.1492/Player.htm?session="+URL ;
		Debug.Log (linkName);

		// A throwaway TextEditor is used only to put the link on the system clipboard through
		// SelectAll and Copy.
		TextEditor te = new TextEditor();
		te.content = new GUIContent(linkName);
		te.SelectAll();
		te.Copy();

		// Hides the link button and replays the fade from its start. LinkFeedbackComplete shows
		// the button again.
		linkButton.SetActive(false);
		TweenAlpha tween = linkFeedback.GetComponent<TweenAlpha>();
		tween.ResetToBeginning();
		tween.PlayForward();
    }

	public void LinkFeedbackComplete() {
		linkButton.SetActive(true);
	}

}
