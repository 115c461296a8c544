/*
 * Static state shared by ManualTrans_c and ManualTrans_v. The rpm and gear setters raise
 * VariableChange only when the value actually changes. desiredRPM and desiredGear are plain
 * targets that the view and presentation code write, and Update eases the live values toward them.
 */
using UnityEngine;

public class ManualTrans_m
{
	public delegate void EventHandler ();
	
    public static event EventHandler VariableChange;
	
#region RPM

    private static float _rpm=0;
    public static float rpm {

        get { return _rpm; }
        set { if(value != _rpm) { _rpm = value; TriggerVaraibleChange(); } }

    }
	
	public static float desiredRPM;
    

#endregion

#region Gear

    private static float _gear=0;
    public static float gear {

        get { return _gear; }
        set { if(value != _gear) { _gear = value; TriggerVaraibleChange(); } }

    }
        
	public static float desiredGear;

#endregion
	
    private static void TriggerVaraibleChange()
    {
        if(VariableChange != null ) VariableChange();
    }

}
