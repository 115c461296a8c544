/*
 * Sizes and colours the wand's beam each frame from CAVE_Wand's shared state. The beam reaches to
 * the last raycast hit, or a default 6 units when there is none. Its colour follows a priority of
 * trigger, then button A, then hovering something, then nothing, and is tweened only when that
 * state changes.
 */
using UnityEngine;

public class CAVE_ManageWandBeam : MonoBehaviour {

	public Transform beam;

    public Color defaultColor;
    public Color btnAColor;
    public Color triggerColor;
    public Color intersectColor;

    private float defaultLength = 6f;
    private Vector3 beamScale = Vector3.zero;

    #region state machine
    enum State
        {
            overNothing,
            btnAPressed,
            triggerPressed,
            overSomething
        }

    #endregion
    State      cState;

    void Start() {
        // The authored scale is kept, so only its Y component is overwritten each frame.
        beamScale = beam.localScale;
    }

	void LateUpdate () {
        bool doing_intersect = false;
        float length = defaultLength;
        if( CAVE_Wand.use.lastHit.transform != null) 
            {
            doing_intersect = true;
            length = CAVE_Wand.use.lastHit.distance;
            }

        // Both the offset and the Y scale are half the length; for example, a hit at 4 units gives
        // localPosition z = 2 and scale.y = 2.
        float halfLength = length * 0.5f;

        transform.localPosition = new Vector3(0,0,halfLength);

        Vector3 scale = beamScale;
        scale.y = halfLength;
        beam.localScale = scale;

        State nextState = State.overNothing;
        if (CAVE_Wand.use.triggerIsPressed) {
            nextState = State.triggerPressed;
        } else if (CAVE_Wand.use.btnA_IsPressed) {
            nextState = State.btnAPressed;
        } else if (CAVE_Wand.use.lastHit.transform != null) {
            nextState = State.overSomething;
        }

        // cState starts at overNothing, so the beam keeps its authored colour until the state
        // first changes. A tween starts only on a change, not every frame.
        if (nextState != cState) {
            cState = nextState;
            UpdateBeamColor();
        }

	}

    

    void UpdateBeamColor() {
        Color resultantColor = defaultColor;
        if (cState == State.btnAPressed)
            resultantColor = btnAColor;
        else if (cState == State.triggerPressed)
            resultantColor = triggerColor;
        else if (cState == State.overSomething)
            resultantColor = intersectColor;

        iTween.ColorTo(beam.gameObject, resultantColor, 0.2f);
    }
}
