/*
 * Relays answer outcomes from a presentation mode to the focused slide's score keeper. Start
 * subscribes to the controller's focus and editing events. Each focus change fetches, resets and
 * starts that slide's PresenterSlide_ScoreKeeper. The Handle methods then act on that keeper, so a
 * slide must have been focused before any of them is called.
 */
using UnityEngine;

public class PresenterModeController_Base : MonoBehaviour
{
    /// <summary>
    /// Set only by HandleOnFocusedSlideChange and null until the first focus change, which the
    /// Handle methods rely on having happened.
    /// </summary>
    PresenterSlide_ScoreKeeper _currentSlideScoreKeeper;

    public virtual void Start()
    {
        PresenterController.use.OnEditingStateChange += HandleOnEditingStateChange;
        PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;
    }

    public void HandleCorrect()
    {
        _currentSlideScoreKeeper.TriggerCorrectAnswer();

        PelteTo.BackgroundColor.use.BumpBackgroundColor( Color.green, .5f );
    }

    public void HandleComplete()
    {
        _currentSlideScoreKeeper.OnComplete();

        // Outside editing, a completed slide with a following slide moves on through a SetToSlide
        // notification carrying nextIncompleteSlide's data; with no next slide it only logs.
        if( PresenterController.use.isEditing == false )
        {
            if( PresenterController.use.nextSlide == null )
            {
                Debug.Log( "++++++++++ SHOW REVIEW! +++++++++++" );
            }
            else
            {
                NotificationCenter.DefaultCenter().PostNotification( this, "SetToSlide", PresenterController.use.nextIncompleteSlide.myData );
            }
        }
    }

    public void HandleIncorrect()
    {
        _currentSlideScoreKeeper.TriggerIncorrect();

        if( PresenterController.use.isEditing == false )
        {
            PelteTo.BackgroundColor.use.BumpBackgroundColor( Color.red, .5f );
        }
    }

    public virtual void HandleOnFocusedSlideChange( PresenterSlideData_v1 obj )
    {
        _currentSlideScoreKeeper = PresenterController.use.focusedSlide.gameObject.GetComponent<PresenterSlide_ScoreKeeper>();
        _currentSlideScoreKeeper.Reset();
        _currentSlideScoreKeeper.OnStart();
    }

    /// <summary>
    /// Empty hook that subclasses can override; Start subscribes it to editing-state changes.
    /// </summary>
    public virtual void HandleOnEditingStateChange()
	{
    
	}
}
