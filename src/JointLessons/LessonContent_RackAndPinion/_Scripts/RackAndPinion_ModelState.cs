/*
 * Static state for the rack and pinion lesson: rotation raises VariableChange only when its value
 * changes, and RackAndPinion_c listens to re-pose the mechanism.
 */
using UnityEngine;

public class RackAndPinion_m
{
	public delegate void EventHandler ();
    public static event EventHandler VariableChange;

    private static float _rotation=0;
    public static float rotation {

        get { return _rotation; }
        set { if(value != _rotation) { _rotation = value; TriggerVaraibleChange(); } }

    }
    
    private static void TriggerVaraibleChange()
    {
        if(VariableChange != null ) VariableChange();
    }

}
