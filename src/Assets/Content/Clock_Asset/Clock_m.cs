/*
 * Holds the clock's speed multiplier as static state, starting at 1; setting speed raises
 * VariableChange only when the value actually changes.
 */
using UnityEngine;


public class Clock_m
{
	private static float _speed = 1f;
	public static event EventHandler VariableChange;
    public delegate void EventHandler();
	public static float speed
	{
		get { return _speed; }
		set {
			if( value != _speed )
			{
				_speed = value;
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
