/*
 * Static valve state: setting screwLevel to a new value raises VariableChange, so AngleValve_c
 * only repositions the linkage when the level really moves; equal writes are ignored.
 */
using UnityEngine;

public class AngleValve_m {
    public delegate void EventHandler();
    private static float _screwLevel = 0;

    public static event EventHandler VariableChange;

    public static float screwLevel {
        get { return _screwLevel; }
        set {
            if (value != _screwLevel) {
                _screwLevel = value;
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
