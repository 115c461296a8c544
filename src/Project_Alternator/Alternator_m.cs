/*
 * Static state shared by the alternator scripts: rpm raises VariableChange only when it actually
 * changes, while desiredRPM is a plain target field.
 */
using UnityEngine;

public class Alternator_m {
    private static float _rpm = 0;
    public static float desiredRPM = 0f;

    public static event EventHandler VariableChange;
    public delegate void EventHandler();

    public static float rpm{
        get{ return _rpm; }
        set{ if(value != _rpm) { _rpm = value; TriggerVaraibleChange(); } }
    }

    static void TriggerVaraibleChange(){
        if(VariableChange != null) VariableChange();
    }
}
