using UnityEngine;

using PelteTo;

public class LogView : MonoBehaviour {
    
    public bool TestShow       = false;
    public bool TestHide    = false;
    
    private bool isCurrentlyShown = false;

    #region monobehaviors
    //////////////////////////////////////////////////////////////////////////
    //
    //  MonoBehavior methods
	void Start () {
	
	}


	void Update () {
        if ( TestShow )
        {
            ShowWindow();
            TestShow = false;
        }

        if ( TestHide)
        {
            HideWindow();
            TestHide = false;
        }
	}
    #endregion

    #region public visibility methods
    //////////////////////////////////////////////////////////////////////////
    //
    //  visibility methods

    public void ShowWindow()
    {
        // hold off this if we are already animating in/out or have completed the action

        if(isCurrentlyShown)
            return;

        TweenPosition tween = GetComponent<TweenPosition>();
        if ( tween != null )
        {
            tween.from = transform.localPosition;
            tween.to = new Vector3(0,0f,0f);
            tween.PlayForward();
            isCurrentlyShown = true;
        }
    }

    public void HideWindow()
    {
        // hold off this if we are already animating in/out or have completed the action

        if(!isCurrentlyShown)
            return;
        

        TweenPosition tween = GetComponent<TweenPosition>();
        if ( tween != null )
        {
            tween.from = transform.localPosition;
            tween.to = new Vector3(0,425f,0f);
            tween.PlayForward();
            isCurrentlyShown = false;
        }
    }

    public bool IsShown()
    {
        return isCurrentlyShown;
    }

    #endregion
}
