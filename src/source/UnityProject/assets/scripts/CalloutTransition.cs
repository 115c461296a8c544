/*
 * Fades a callout in or out by tweening one 0 to 1 value with iTween and applying it to the
 * panel's alpha, its first child's tilt and the leader line's length. Each tween starts from the
 * last applied value, so a fade begun mid-transition continues from where it is. When a fade out
 * finishes, a "Subuku" message is sent to this GameObject's components.
 */
using UnityEngine;

public class CalloutTransition : MonoBehaviour {
    
    public UIPanel myPanel;
    public MegaShapeLine myLine;
    public iTween.EaseType easyType;
    
    /// <summary>
    /// At 0 the first child is tilted 90 degrees about X; at 1 it is upright.
    /// </summary>
    Quaternion shownRotation = Quaternion.Euler( new Vector3( 0, 0, 0) );
    Quaternion hiddenRotation = Quaternion.Euler( new Vector3( 90, 0, 0) );
    
    float lastPercent;
    
    void SetTranstionPercent (float percent) {
        
        // For example, 0.5 gives alpha 0.5, a 45-degree tilt and a tube half its full length.
        percent = Mathf.Clamp( percent, 0.0f, 1.0f );        
        
        lastPercent = percent;
        myPanel.alpha = percent;
        
        myPanel.transform.GetChild( 0 ).localRotation = Quaternion.Lerp( hiddenRotation, shownRotation, percent );
        
        // At or below 0.1 the line renderer is hidden instead of rebuilt.
        if ( percent > 0.1f )
        {
            myLine.TubeLength = percent;
            myLine.BuildTubeMesh();
            myLine.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            myLine.GetComponent<Renderer>().enabled = false;
        }
    }
    
    public void FadeIn(float time)
    {
        float startValue = lastPercent;
        // iTween calls OnTweenUpdate and the completion handler by name on this GameObject, so
        // those method names must stay as they are.
        iTween.ValueTo( this.gameObject, iTween.Hash( "from", startValue, "to", 1.0f, "time", time, "easetype", easyType, "onupdate", "OnTweenUpdate", "oncomplete", "OnComplete_In" ) );
    }
    
    public void FadeOut(float time)
    {
        float startValue = lastPercent;
        iTween.ValueTo( this.gameObject, iTween.Hash( "from", startValue, "to", 0.0f, "time", time, "easetype", easyType, "onupdate", "OnTweenUpdate", "oncomplete", "OnComplete_Out" ) );
    }
    
    void OnTweenUpdate( float val )
    {
        SetTranstionPercent( val );
    }
    
    void OnComplete_In()
    {
        // The completion handlers apply the exact end value whatever the last update delivered.
        SetTranstionPercent( 1.0f );
    }
    
    void OnComplete_Out()
    {
        SetTranstionPercent( 0.0f );
        SendMessage( "Subuku" );
    }    
}
