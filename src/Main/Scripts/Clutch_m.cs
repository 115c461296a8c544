/*
 * Holds clutch state as statics shared by controller and view: engaged and rpm raise
 * VariableChange only when a set value differs exactly from the stored one, while the desired
 * targets are plain fields with no event.
 */
using UnityEngine;

public class Clutch_m {

    private static float _engaged = 0;
    public static float engaged
    {
        get { return _engaged; }
        set
        {
            if (value != _engaged)
            {
                _engaged = value;
                TriggerVaraibleChange();
            }
        }
    }

    public static float desiredEngaged;

    private static float _rpm;
    public static float rpm
    {
        get { return _rpm; }
        set
        {
            if (value != _rpm)
            {
                _rpm = value;
                TriggerVaraibleChange();
            }
        }
    }

    public static float desiredRPM;


    public delegate void EventHandler();

    public static event EventHandler VariableChange;

    static void TriggerVaraibleChange()
    {
        if (VariableChange != null)
        {
            VariableChange();
        }
    }

    public static void SetEngagedDirectly(float engageToSet)
    {
        // Setting both stops the controller's easing toward desiredEngaged from moving engaged
        // afterwards.
        engaged = engageToSet;
        desiredEngaged = engageToSet;
    }
}
