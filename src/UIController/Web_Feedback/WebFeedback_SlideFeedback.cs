/*
 * Sets the label to the focused slide's title, falling back to the label's authored text when the
 * title is empty.
 */
using UnityEngine;

public class WebFeedback_SlideFeedback : MonoBehaviour
{
    public UILabel myLabel;

    private string defaultText = string.Empty;

    private void Start()
    {
        // Saved before any title is written, so it keeps the text authored in the scene.
        this.defaultText = this.myLabel.text;
        string dummy = PresenterController.use.focusedSlide.myData.title;

        if ( ! string.IsNullOrEmpty( dummy ) )
        {
            this.myLabel.text = PresenterController.use.focusedSlide.myData.title;
        }

        PresenterController.use.OnFocusedSlideChange += this.HandleOnFocusedSlideChange;
    }
    private void OnDestroy()
    {
        PresenterController.use.OnFocusedSlideChange -= this.HandleOnFocusedSlideChange;
    }
    private void HandleOnFocusedSlideChange( PresenterSlideData_v1 data )
    {
        // An empty title restores the default text instead of leaving the previous slide's title.
        if ( ! string.IsNullOrEmpty( data.title ) )
        {
            this.myLabel.text = data.title;
        }
        else
        {
            this.myLabel.text = this.defaultText;
        }
    }
}
