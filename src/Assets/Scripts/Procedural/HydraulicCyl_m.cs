/*
 * Static model holding the cylinder's displacement; assigning a new value raises VariableChange,
 * which the controller uses to reposition the piston and fluid, and assigning an unchanged value
 * raises nothing.
 */
using System;
using UnityEngine;

public class HydraulicCyl_m
{
    private static float _displacement = 0;
    public static float displacement
    {
        get { return _displacement; }
        set
        {
            if (value != _displacement)
            {
                _displacement = value;
                TriggerVaraibleChange();
            }
        }
    }

    public delegate void EventHandler();
    public static event EventHandler VariableChange;

    private static void TriggerVaraibleChange()
    {
        if (VariableChange != null)
        {
            VariableChange();
        }
    }
}
