/*
 * Holds the engine's rpm and target rpm as static state shared by FourStroke_c and FourStroke_v.
 * Setting rpm raises VariableChange only when the value differs.
 */
using UnityEngine;

public class FourStroke_m
{
	static float _rpm=0;
	public static float desiredRPM;

	public delegate void EventHandler();
	public static event EventHandler VariableChange;
	
	public static float rpm
	{
		get {return _rpm;}
		set
		{
			if (value!=_rpm)
			{
				_rpm = value;
				TriggerVaraibleChange();
			}
		}
	}
	
	#region public send/receive methods
	private static void TriggerVaraibleChange()
	{
		if (VariableChange!=null)
		{
			VariableChange();
		}
	}
	#endregion
}
