/*
 * Static model holding the turbine's thrust; assigning a new value raises VariableChange, while an
 * unchanged value raises nothing, and the controller reads thrust directly each frame.
 */
using System;
using UnityEngine;

public class JetTurbine_m
{
    private static float _thrust = 0;
    public static float thrust
    {
        get { return _thrust; }
        set
        {
            if (value != _thrust)
            {
                _thrust = value;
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
