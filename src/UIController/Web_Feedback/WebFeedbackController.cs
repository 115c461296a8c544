/*
 * Shows one feedback panel at a time, chosen by the kind of slide PresenterController has focused.
 * It starts with the initializing panel. On each slide change it picks a state, sends the current
 * panel its exit message, adds the new prefab as a child and slides it in from the right.
 */
using UnityEngine;
using ObvoRa;

public class WebFeedbackController : MonoBehaviour
{
    ////////////////////////////////////////////////////////////////////////////
    //                                  Enums                                 //
    ////////////////////////////////////////////////////////////////////////////
    private enum State
    {
        na,
        init,
        quiz,
        assembly,
        slide,
        final
    }

    ////////////////////////////////////////////////////////////////////////////
    //                                 Fields                                 //
    ////////////////////////////////////////////////////////////////////////////
    // PUBLIC
    public GameObject initializingGO;
    public GameObject quizGO;
    public GameObject assemblyGO;
    public GameObject slideGO;
    public GameObject finalGO;

    // private
    private State state;
    private UIWidget myWidget;
    /// <summary>
    /// The panel now on screen; it is replaced on every state change.
    /// </summary>
    private GameObject _current;

    ////////////////////////////////////////////////////////////////////////////
    //                                Unity                                   //
    ////////////////////////////////////////////////////////////////////////////
    private void Awake()
    {
        this.myWidget = this.GetComponent<UIWidget>();
    }
    private void Start()
    {
        // Install the initializing go
        this._current = NGUITools.AddChild( this.gameObject, this.initializingGO );
        this.state = State.init;

        // Subscribes in Start, which needs PresenterController.use to exist by then; OnDestroy
        // removes the handler.
        PresenterController.use.OnFocusedSlideChange += this.HandleOnFocusedSlideChange;
    }
    private void OnDestroy()
    {
        PresenterController.use.OnFocusedSlideChange -= this.HandleOnFocusedSlideChange;
    }

    ////////////////////////////////////////////////////////////////////////////
    //                            Event Handles                               //
    ////////////////////////////////////////////////////////////////////////////
    private void HandleOnFocusedSlideChange( PresenterSlideData_v1 data )
    {
        // is this an assembly slide?
        bool isAssembly = data.assemblySlide;
        // Checks run in a set order: assembly, then quiz, then last slide, then slide. A slide
        // that has quiz data and no next slide shows the quiz panel.
        if ( isAssembly )
        {
            this.SetFeedback( State.assembly );
        }
        else if ( data.slideState.quizData.Count > 0 )
        {
            this.SetFeedback( State.quiz );
        }
        else if ( PresenterController.use.nextSlide == null )
        {
            this.SetFeedback( State.final );
        }
        else
        {
            this.SetFeedback( State.slide );
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    //                             Public Values                              //
    ////////////////////////////////////////////////////////////////////////////
    public Vector3 leftSide
    {
        // Half the widget's width plus a 200 unit margin; for a width of 800 it gives -600 and
        // 600.
        get { return new Vector3( -0.5f * this.myWidget.width - 200, 0f, 0f); }
    }

    public Vector3 rightSide
    {
        get { return new Vector3( 0.5f * this.myWidget.width + 200, 0f, 0f); }
    }

    ////////////////////////////////////////////////////////////////////////////
    //                           Private Functions                            //
    ////////////////////////////////////////////////////////////////////////////
    private void SetFeedback( State stateToSet )
    {
        // Guard
        if ( stateToSet == this.state )
            return;

        this.state = stateToSet;

        // Die first
        this._current.SendMessage("DieMotherFucker");
        this._current = null;

        // Now install our current
        if ( this.state == State.assembly )
        {
            this._current = NGUITools.AddChild( this.gameObject, this.assemblyGO );
        }
        else if ( this.state == State.final )
        {
            this._current = NGUITools.AddChild( this.gameObject, this.finalGO );
        }
        else if ( this.state == State.quiz )
        {
            this._current = NGUITools.AddChild( this.gameObject, this.quizGO );
        }
        else if ( this.state == State.slide )
        {
            this._current = NGUITools.AddChild( this.gameObject, this.slideGO );
        }

        // Guard
        if ( this._current == null )
            return;

        // Animate it in
        this._current.transform.localPosition = this.rightSide;

        // A 1 second move from the right edge to the widget's centre, in local space.
        iTween.MoveTo( this._current, iTween.Hash( "position", Vector3.zero, "islocal", true, "time", 1f ) );
    }
}
