/*
 * Static store for the brake amount. It raises VariableChange only when an assigned value differs
 * from the current one.
 */
using System;
public class DiskBrakes_m {
	
	public delegate void EventHandler();
	public static event EventHandler VariableChange;
	
	private static float _brake = 0;
	public static float brake {
		get { return _brake;}
		set { if(value != _brake) { _brake = value; TriggerVaraibleChange();} }
	}
	
	private static void TriggerVaraibleChange() {
		if(VariableChange != null)  VariableChange();
	}
}
