/*
 * Holds the speed target and current speed for BeveledGear_c and BeveledGear_v as static state;
 * rpm raises VariableChange only when a new value differs from the stored one.
 */
using UnityEngine;


public class BeveledGear_m
{
	public static float desiredRPM;
	
	private static float _rpm = 0;
	public static event EventHandler VariableChange;
    public delegate void EventHandler();
	public static float rpm
	{
		get { return _rpm; }
		set {
			if( value != _rpm )
			{
				_rpm = value;
				TriggerVaraibleChange();
			}
		}
	}
	private static void TriggerVaraibleChange()
	{
		if( VariableChange != null )
		{
			VariableChange();
		}
	}
}
