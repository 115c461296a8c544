/*
 * Shows the file browser's modal message box, hidden at alpha zero until one of two notifications
 * fades it in. An error notification carries a string, turns the icon red and leaves only the
 * error OK button showing. A confirm notification carries MessageWindowOptions, turns the icon
 * yellow and shows two buttons labelled from those options. Each button handler fades the box out
 * and posts a reply notification for whoever opened it. Start must have run before a confirm
 * arrives, since it caches the two button labels.
 */
using UnityEngine;

public class FileBrowserPopup : MonoBehaviour {
	public UISprite 			icon;
	public UILabel 				feedback;
	public UIWidget             OKbtn_Error;
    public UIWidget             OKbtn_Warning;
    public UIWidget             CancelBtn;

    /// <summary>
    /// b2Label sits under the warning OK button and b1Label under the cancel button, so b1Text
    /// labels cancel and b2Text labels OK.
    /// </summary>
    private UILabel             b1Label, b2Label;

    //=================

    private void Start()
    {
        b2Label = OKbtn_Warning.gameObject.GetComponentInChildren<UILabel>();
        b1Label = CancelBtn.gameObject.GetComponentInChildren<UILabel>();
        NotificationCenter.DefaultCenter().AddObserver(this, "FileBrowserError");
        NotificationCenter.DefaultCenter().AddObserver(this, "FileBrowserConfirmWindow");

        // Starting fully transparent keeps the box invisible until a notification tweens its alpha
        // back to 1.
        UIPanel myPanel = GetComponent<UIPanel>();
        myPanel.alpha = 0f;
    }

    //=================

    private void		FileBrowserError(Notification n)
	{
		string feedbackValue = (string)n.data;	
		
		feedback.text = feedbackValue;
		icon.color = Color.red;

        OKbtn_Error.gameObject.SetActive( true );
        OKbtn_Warning.gameObject.SetActive( false );
        CancelBtn.gameObject.SetActive( false );
		
		TweenAlpha.Begin(this.gameObject, .5f, 1f );
	}

    //=================

    private void        FileBrowserConfirmWindow(Notification n) {
        MessageWindowOptions newOptions = (MessageWindowOptions)n.data;
        feedback.text = newOptions.msg;
        icon.color = Color.yellow;

        OKbtn_Error.gameObject.SetActive( false );
        OKbtn_Warning.gameObject.SetActive( true );
        CancelBtn.gameObject.SetActive( true );

        b1Label.text = newOptions.b1Text;
        b2Label.text = newOptions.b2Text;

        TweenAlpha.Begin(this.gameObject, .25f, 1f);
    }

    //=================

    public void		OnErrorOK()
	{	
		TweenAlpha.Begin(this.gameObject, .25f, 0f);
		NotificationCenter.DefaultCenter().PostNotification(this, "FileBrowserError_OK" );
	}


    //=================

    public void OnWarningOK() {
        TweenAlpha.Begin(this.gameObject, .25f, 0f);
        NotificationCenter.DefaultCenter().PostNotification(this, "FileBrowserMessage_OK");
    }

    //=================

    public void OnWarningCancel() {
        TweenAlpha.Begin(this.gameObject, .25f, 0f);
        NotificationCenter.DefaultCenter().PostNotification(this, "FileBrowserMessage_Cancel");
    }
}
