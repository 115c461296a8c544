/*
 * Switches a label between free resizing and wrapping at a fixed width: once the label is at least
 * maxWidth wide, it is clamped to maxWidth and grows downward instead. The check runs whenever the
 * enclosing panel raises onClipMove. Start subscribes only when both a parent panel and a label
 * exist, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class UI_ExpandTextUntil : MonoBehaviour
{
	public int maxWidth = 250;

	private int cFontSize;
	private string cText = string.Empty;
	private UIPanel myPanel;
	private UILabel myLabel;

	// Use this for initialization
	void Start ()
	{
		myPanel = NGUITools.FindInParents<UIPanel> (gameObject);
		myLabel = GetComponent<UILabel> ();
		if (myPanel != null && myLabel != null)
			myPanel.onClipMove += this.OnChange;
	}

	void OnDestroy ()
	{
		if (myPanel != null)
			myPanel.onClipMove -= this.OnChange;
	}
	
	void OnChange (UIPanel panel)
	{
		// The cached text and font size let repeated clip moves return early, so overflow settings
		// are only reconsidered after the content changes.
		if (cText == myLabel.text && cFontSize == myLabel.fontSize)
						return;

				cText = myLabel.text;
				cFontSize = myLabel.fontSize;
		
		// Checking the current overflow mode stops either branch from reapplying a mode the label
		// already has.
		if (myLabel.width >= maxWidth && myLabel.overflowMethod != UILabel.Overflow.ResizeHeight) {
			myLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
						myLabel.width = maxWidth;
						myLabel.MarkAsChanged ();
						myLabel.maxLineCount = -1;
				} else if (myLabel.width < maxWidth && myLabel.overflowMethod != UILabel.Overflow.ResizeFreely) {
			myLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
						myLabel.MarkAsChanged ();
				}
	}
}
