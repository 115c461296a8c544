using UnityEngine;

using System.Collections.Generic;

// A click toggle for an NGUI button. Each click flips isToggled, shows the state as the button's normal
// colour, raises OnToggle, sends "OnToggle" to the notify objects and posts notificationName (set in the inspector).
public class UI_ToggleEvent : MonoBehaviour 
{
	public bool initalState = false;

	public Color toggledColor = Color.white;

	public string notificationName = string.Empty;

	public List< GameObject > notify = new List< GameObject >();

	public event System.Action< bool > OnToggle;

	bool _isToggled = false;

	UIButtonColor _button;
	Color _normalColor;

	public bool isToggled
	{
		get
		{
			return _isToggled;
		}
	}

	void Start () 
	{
		_isToggled = initalState;
		ApplyState();
	}

	void OnClick()
	{
		ForceToggle( !_isToggled );

		if( !string.IsNullOrEmpty( notificationName ) ){
			NotificationCenter.DefaultCenter().PostNotification(this, notificationName, _isToggled );
		}
	}

	public void ForceToggle( bool val )
	{
		if( val == _isToggled ) return;

		ForceToggle_Quiet( val );

		if( OnToggle != null ){
			OnToggle( _isToggled );
		}

		foreach( GameObject go in notify ){
			if( go != null ){
				go.SendMessage( "OnToggle", _isToggled, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	public void ForceToggle_Quiet( bool val )
	{
		_isToggled = val;
		ApplyState();
	}

	void ApplyState()
	{
		if( _button == null ){
			_button = GetComponent< UIButtonColor >();
			if( _button == null ) return;

			// keep the colour configured through NGUI for the untoggled state
			_normalColor = _button.defaultColor;
		}

		_button.defaultColor = _isToggled ? toggledColor : _normalColor;
	}
}
