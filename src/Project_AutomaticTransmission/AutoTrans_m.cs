/*
 * Static transmission state shared by the AutoTrans scripts. rpm and gear each raise the same
 * argument-free VariableChange when their value actually changes, so a listener cannot tell which
 * one moved; desiredRPM and desiredGear are plain targets that AutoTrans_c eases toward.
 */
using UnityEngine;

public class AutoTrans_m {
    private static float _rpm = 0f;
    private static float _gear = 0;

    public static float desiredRPM = 0f;
    public static float desiredGear = 0f;

    public static event EventHandler VariableChange;
    public delegate void EventHandler();

    public static float gear {
        get { return _gear; }
        set { 
            if (value != _gear) {
                _gear = value;
                TriggerVaraibleChange();
            }
        }
    }
    public static float rpm {
        get { return _rpm; }
        set {
            if (value != _rpm) {
                _rpm = value;
                TriggerVaraibleChange();
            }
        }
    }

    static void TriggerVaraibleChange() {
        if (VariableChange != null) {
            VariableChange();
        }
    }
}
