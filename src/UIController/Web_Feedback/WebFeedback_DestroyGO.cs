/*
 * Tweens this object to local position (0,-100,0) over one second, and destroys it at that time.
 */
using UnityEngine;

public class WebFeedback_DestroyGO : MonoBehaviour
{
    public void DieMotherFucker()
    {
        
        iTween.MoveTo( this.gameObject, iTween.Hash( "position", new Vector3( 0f, -100f, 0f ), "islocal", true, "time", 1f ) );
        DestroyObject( this.gameObject, 1f );
    }
}
