/*
 * Drives the presentation playback bar: slide position and title, navigation buttons, a countdown
 * spinner and auto-advance. Every navigation posts a SetToSlide notification, and the controller's
 * focus event then calls HandleOnFocusedSlideChange. That handler starts a title-crossfade
 * transition lasting the slide's transitionTime. When the transition ends, Update moves on to a
 * delay countdown of _delayTime, or to pausedForQuiz for label-match and assembly slides, where
 * the quiz and assembly handlers decide what follows. Close slides the panels out and destroys the
 * object.
 */
using UnityEngine;
using ArabicSupport;

public class PlayPresentationViewController : MonoBehaviour
{
	public UIWidget lowerContainer;
	public UILabel upperLabel;

	public UIButton loopBtn;
	public UIButton startOverBtn;
	public UIButton nextBtn;
	public UIButton prevBtn;
	public UIButton playBtn;

	public UISprite spinnerInlay;

	public UILabel slideIndex;
	public UILabel titleBar;
	public UILabel scoreLbl;

	public UILabel timeLbl;
	public UILabel correctLbl;
	public UILabel incorrectLbl;
	public UIWidget scoreContainer;

	public UIWidget lowerRightContainer;
	public UIWidget assemblyFeedback;
	public UIWidget quizFeedback;
	public UIWidget completedFeedback;
	
	private bool _isLooping;
	/// <summary>
	/// Starts true, so playback advances on its own as soon as the first transition and delay
	/// finish.
	/// </summary>
	private bool _isPlaying = true;
	private float _delayTime = 2.0f;
	/// <summary>
	/// Length of whichever state is running; Update divides elapsed time by it to get the progress
	/// fraction.
	/// </summary>
	private float _stateDuration = 2.0f;
    
    private enum State
    {
        init,
        transition,
        delay,
        pausedForQuiz
    }
    
    /// <summary>
    /// Defaults to init, which Update ignores until the first focus change sets transition.
    /// </summary>
    private State _state;
    private float _stateChangeTime;
	private string _title = string.Empty;
	private string _desiredTitle = string.Empty;
    /// <summary>
    /// One-based for display, taken from slide.index + 1.
    /// </summary>
    private int _slideIndex = 1;
    
    private int _prevScore;
    private int _prevMisses;
    private int _prevHits;
    
    private bool _slideIsQuiz;
    private bool _doScore;
    
    /// <summary>
    /// Set when the last slide is reached with nothing after it; cleared by start over, previous
    /// and loop.
    /// </summary>
    private bool _isComplete;
    
	public void ClickOnClose()
	{
		// Stopping play first keeps a running delay countdown from posting another SetToSlide
		// while the panel slides out.
		_isPlaying = false;
        
        SlideOut();
        
        NotificationCenter.DefaultCenter().PostNotification( this, "ShowMainGUI" );
        
        NotificationCenter.DefaultCenter().PostNotification( this, "PlayPresentation_CloseClicked" );
	}
	
	public void ClickOnStartOver()
	{
		// Any manual navigation stops auto-play; the user must press play again.
		_isPlaying = false;
        _isComplete = false;
        
		if( PresenterController.use.firstSlide != null )
		{
			NotificationCenter.DefaultCenter().PostNotification( this, "SetToSlide", PresenterController.use.firstSlide.myData );
		}
	}
	
	public void ClickOnNext()
	{
		_isPlaying = false;
        
        var next = GetNextSlide();
        
        if( next != null ) 
        {
            if( next == PresenterController.use.firstSlide )
            {
            }
    
            NotificationCenter.DefaultCenter().PostNotification( this, "SetToSlide", next.myData );
        }
	}
	
	public void ClickOnPrevious()
	{
		_isPlaying = false;
        _isComplete = false;
        
		if( PresenterController.use.previousSlide != null )
		{
			NotificationCenter.DefaultCenter().PostNotification( this, "SetToSlide", PresenterController.use.previousSlide.myData );
		}
	}
	
	public void ClickOnPlayPause()
	{
		// Resuming restarts the countdown from now, so a full _delayTime always passes before the
		// next advance, however long playback was paused.
		_isPlaying = !_isPlaying;
        
        if( _isPlaying )
        {
            _stateChangeTime = Time.time;
            _stateDuration = _delayTime;
            _state = State.delay;
        }
        
        UpdateUI();
	}
	
	public void ClickOnLoop()
	{
		_isLooping = !_isLooping;
        _isComplete = false;
        UpdateUI();
	}
	
	/// <summary>
	/// Returns the controller's nextSlide, or wraps to firstSlide at the end when looping; null
	/// means there is nowhere to go.
	/// </summary>
	private ObvoRa.PresenterSlide GetNextSlide()
	{
		ObvoRa.PresenterSlide slide = PresenterController.use.nextSlide;
        
		if( slide == null && _isLooping ) 
		{
			slide = PresenterController.use.firstSlide;
		}
		
		return slide;
	}
	
	private void UpdateUI()
	{
		if( PresenterController.use.previousSlide == null )
		{
			prevBtn.isEnabled = false;
			startOverBtn.isEnabled = false;
		}
		else
		{
			prevBtn.isEnabled = true;
			startOverBtn.isEnabled = true;
		}
		
		var next = GetNextSlide();
		
		// Next and Play are both disabled on quiz slides, so the user must finish the quiz first;
		// the quiz and assembly handlers clear _slideIsQuiz and call this again to re-enable them.
		if( next == null || _slideIsQuiz ) 
		{
			nextBtn.isEnabled = false;
			playBtn.isEnabled = false;
		}
		else
		{
			playBtn.isEnabled = true;
			nextBtn.isEnabled = true;
		}
		
		if( _isPlaying )
		{
			playBtn.normalSprite = "Pause";
		}
		else
		{
			playBtn.normalSprite = "Play";
		}
		
		slideIndex.text = string.Format( "{0} / {1}", _slideIndex, PresenterController.use.slideCount );
		titleBar.text = _title;
		
		Color col = Color.white;
		
		// While looping, the button keeps its pressed colour as its default, and UpdateColor(true)
		// applies it at once.
		if( _isLooping )
		{
			col = loopBtn.pressed;
		}
		
		loopBtn.defaultColor = col;
		loopBtn.UpdateColor( true );
        
        // Completion fades both quiz panels out and the completed panel in over one second; the
        // next focus change fades it out again.
        if( _isComplete )
        {
            TweenAlpha.Begin( assemblyFeedback.gameObject, 1.0f, 0.0f );
            TweenAlpha.Begin( quizFeedback.gameObject, 1.0f, 0.0f );
            TweenAlpha.Begin( completedFeedback.gameObject, 1.0f, 1.0f );
        }
	}
	
	/// <summary>
	/// Acts only while paused on a quiz. During play with a next slide, it advances at once.
	/// Otherwise it clears the quiz flag so Next and Play come back, and marks completion when no
	/// slide follows.
	/// </summary>
	private void HandleOnQuizStateChange()
	{
        if( _state != State.pausedForQuiz ) return;
        
		var next = GetNextSlide();
		
		if( _isPlaying && next != null ) 
		{
			NotificationCenter.DefaultCenter().PostNotification( this, "SetToSlide", next.myData );
		}
		else
		{
            _slideIsQuiz = false;
            
            if( next == null )
            {
                _isComplete = true;
            }
            
			UpdateUI();
		}
	}
    
	/// <summary>
	/// Same rule as the quiz handler, applied to assembly slides.
	/// </summary>
	private void HandleOnAssemblingStateChange()
	{
        if( _state != State.pausedForQuiz ) return;
        
		var next = GetNextSlide();
		
		if( _isPlaying && next != null ) 
		{
			NotificationCenter.DefaultCenter().PostNotification( this, "SetToSlide", next.myData );
		}
		else
		{
			_slideIsQuiz = false;
            
            if( next == null )
            {
                _isComplete = true;
            }
            
			UpdateUI();
		}
	}
    
    void Update()
    {        
		float dt = Time.time - _stateChangeTime;
		
		// Fraction of the current state elapsed; for example, transitionTime 2 with 0.5 s gone
		// gives 0.25.
		float perc = dt / _stateDuration;
        
        // The countdown only runs while playing; a paused delay leaves the spinner as it is.
        if( _state == State.delay && _isPlaying )
        {
			if( perc >= 1.0f )
			{
				ObvoRa.PresenterSlide next = GetNextSlide();
				
				// At the end without looping, playback stops. Completion is set here only for
				// non-quiz slides, because quiz slides are finished through the quiz handlers.
				if( next == null ) 
				{
					_isPlaying = false;
                    if( !_slideIsQuiz ) _isComplete = true;
					UpdateUI();
					spinnerInlay.fillAmount = 0.0f;
					
					return;
				}
                
                if( next == PresenterController.use.firstSlide )
                {
                } 
                
                // The spinner is cleared. When the controller raises its focus event,
                // HandleOnFocusedSlideChange switches _state to transition, which ends this delay.
                NotificationCenter.DefaultCenter().PostNotification( this, "SetToSlide", next.myData );
                
				spinnerInlay.fillAmount = 0.0f;
			}
			else
			{
				spinnerInlay.invert = false;
				// The spinner drains as the delay runs: perc 0.75 leaves fill 0.25.
				spinnerInlay.fillAmount = 1.0f - perc;
			}
        }
        else if( _state == State.transition )
        {
			if( perc >= 1.0f )
			{
                // Quiz slides halt in pausedForQuiz with no timer. Other slides start the delay,
                // and the spinner shows full only if playing.
                if( _slideIsQuiz )
                {
                    _state = State.pausedForQuiz;
					spinnerInlay.fillAmount = 0.0f;
                }
                else
                {
					_stateChangeTime = Time.time;
					_stateDuration = _delayTime;
					_state = State.delay;
					if( _isPlaying )
					{
						spinnerInlay.fillAmount = 1.0f;
					}
					else
					{
						spinnerInlay.fillAmount = 0.0f;
					}
                }
				titleBar.alpha = 1.0f;
			}
			else
			{
				spinnerInlay.invert = true;
				spinnerInlay.fillAmount = perc;
                
                // Crossfade: the first half fades the old title out (perc 0.25 gives alpha 0.5).
                // After the midpoint the new title is swapped in and fades back up (perc 0.75
                // gives alpha 0.5).
                if( perc <= 0.5f )
                {
                    titleBar.alpha = 1.0f - 2.0f * perc;
                }
                else
                {
					if( _desiredTitle != _title )
					{
						_title = _desiredTitle;
						titleBar.text = _title;
					}
                    titleBar.alpha = ((2.0f * perc) - 1.0f);
                }
			}
        }
    }
    
    
    // Use this for initialization
    void Start () 
    {
		NotificationCenter.DefaultCenter().PostNotification( this, "HideMainGUI" );

		// The action panel defaults to Pan, and to Move on zSpace hardware.
		string action = "Pan";
		
		if( PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace )
		{
			action = "Move";
		}

		UI_RadioButton.SetButtonActive( "ActionPanel", action );
		
        // Check if we should do score
        foreach( var slide in PresenterController.use.slides )
        {
            if( slide.mode != ObvoRa.PresenterSlide.Mode.snapshot )
            {
                _doScore = true;
                break;
            }
        }
        
        // Subscribing before posting SetToSlide for the first slide lets this view catch that
        // slide's focus change.
        PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;
        
		if( PresenterController.use.firstSlide != null )
		{
			NotificationCenter.DefaultCenter().PostNotification( this, "SetToSlide", PresenterController.use.firstSlide.myData );
		}
		
		UpdateUI();
		
		SlideIn();
	}
	
	void OnDestroy()
	{
		// Skips when the controller is gone at teardown; otherwise it unsubscribes so this
		// destroyed view stops receiving focus events.
		if( PresenterController.use != null )
		{
			PresenterController.use.OnFocusedSlideChange -= HandleOnFocusedSlideChange;
		}
	}
	
	private void HandleOnFocusedSlideChange( PresenterSlideData_v1 obj )
	{
        ObvoRa.PresenterSlide slide = PresenterController.use.focusedSlide;
		
		_stateChangeTime = Time.time;
		// The transition length comes from the slide; _desiredTitle is shown only once the
		// crossfade passes its midpoint.
		_stateDuration = slide.transitionTime;
		_state = State.transition;
		_desiredTitle = slide.title;
		_slideIndex = slide.index+1;
        
		// Label-match slides show quiz feedback and assembly slides show assembly feedback. Both
		// count as quizzes, which disables Next and Play and ends the transition in pausedForQuiz.
		if( slide.mode == ObvoRa.PresenterSlide.Mode.labelMatch )
        {
            _slideIsQuiz = true;
        
            TweenAlpha.Begin( assemblyFeedback.gameObject, 1.0f, 0.0f );
            TweenAlpha.Begin( quizFeedback.gameObject, 1.0f, 1.0f );
            TweenAlpha.Begin( completedFeedback.gameObject, 1.0f, 0.0f );
        }
		else if( slide.mode == ObvoRa.PresenterSlide.Mode.assembly )
		{
			_slideIsQuiz = true;
			
			TweenAlpha.Begin( assemblyFeedback.gameObject, 1.0f, 1.0f );
			TweenAlpha.Begin( quizFeedback.gameObject, 1.0f, 0.0f );
            TweenAlpha.Begin( completedFeedback.gameObject, 1.0f, 0.0f );
		}
        else
        {
            _slideIsQuiz = false;
        
            TweenAlpha.Begin( assemblyFeedback.gameObject, 1.0f, 0.0f );
            TweenAlpha.Begin( quizFeedback.gameObject, 1.0f, 0.0f );
            TweenAlpha.Begin( completedFeedback.gameObject, 1.0f, 0.0f );
        }

        UpdateUI();
	}
	
	private void BumpUI( GameObject go )
	{
		float duration = 2.0f;
		float mag = 2.0f;
		
		// Punches the object's scale by 2 on each axis over 2 seconds.
		iTween.PunchScale( go, mag * Vector3.one, duration );
	}
	
    /// <summary>
    /// Bounces the panels to their on-screen local positions over 0.5 s; the score container comes
    /// in only when scoring applies.
    /// </summary>
    private void SlideIn()
    {
        var ease = iTween.EaseType.easeOutBounce;
        var duration = 0.5f;
        
        iTween.MoveTo( lowerContainer.gameObject, iTween.Hash( "y", 0, "islocal", true, "time", duration, "easetype", ease ) );
        iTween.MoveTo( upperLabel.gameObject, iTween.Hash( "y", -5.0f, "islocal", true, "time", duration, "easetype", ease ) );
        iTween.MoveTo( lowerRightContainer.gameObject, iTween.Hash( "position", new Vector3( -5.0f, 5.0f, 0.0f ), "islocal", true, "time", duration, "easetype", ease ) );
        if( _doScore )
        {
            iTween.MoveTo( scoreContainer.gameObject, iTween.Hash( "position", new Vector3( 0.0f, 5.0f, 0.0f ), "islocal", true, "time", duration, "easetype", ease ) );
        }
    }
    
    private void SlideOut()
    {
        var ease = iTween.EaseType.easeInBack;
        var duration = 0.5f;
        
        iTween.MoveTo( lowerContainer.gameObject, iTween.Hash( "y", -35, "islocal", true, "time", duration, "easetype", ease ) );
        iTween.MoveTo( upperLabel.gameObject, iTween.Hash( "y", 35, "islocal", true, "time", duration, "easetype", ease ) );
        iTween.MoveTo( lowerRightContainer.gameObject, iTween.Hash( "position", new Vector3( 35.0f, -35.0f, 0.0f ), "islocal", true, "time", duration, "easetype", ease ) );
        // The score container is always moved off, even if it never slid in.
        iTween.MoveTo( scoreContainer.gameObject, iTween.Hash( "position", new Vector3( -150.0f, -80.0f, 0.0f ), "islocal", true, "time", duration, "easetype", ease ) );
        
        // Sobuku runs once the 0.5 s tweens have finished and destroys this whole GameObject.
        Invoke( "Sobuku", duration );
    }
    
    private void Sobuku()
    {
        GameObject.Destroy( this.gameObject );
    }
}
