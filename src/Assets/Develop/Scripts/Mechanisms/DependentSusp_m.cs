/*
 * Static store for the suspension flex value. It raises VariableChange only when an assigned value
 * differs from the current one.
 */
using System;
public class DependentSusp_m {

	public delegate void EventHandler();
	public static event EventHandler VariableChange;
	
	private static float _flex = 0;
	public static float flex {
		get { return _flex;}
		set { if(value != _flex) { _flex = value; TriggerVaraibleChange();} }
	}

	private static void TriggerVaraibleChange() {
		if(VariableChange != null)  VariableChange();
	}
}
