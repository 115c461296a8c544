/*
 * Holds the universal joint's shared static flex and rpm; each setter stores a new value and
 * raises VariableChange only when it differs from the stored one.
 */
using UnityEngine;

public class UniversalJoint_m {
	public delegate void EventHandler();
	public static event EventHandler VariableChange;
	
	private static float _flex = 0;
	public static float flex {
		get { return _flex; }
		set {
			if (value!=_flex)
			{
				_flex = value;
				TriggerVaraibleChange();
			}
		}
	}
	
	private static float _rpm;
	public static float rpm {
		get { return _rpm; }
		set {
			if (value!=_rpm)
			{
				_rpm = value;
				TriggerVaraibleChange();
			}
		}
	}
	
	private static void TriggerVaraibleChange()
	{
		if (VariableChange != null)
			VariableChange();
	}
}
