/*
 * Makes buttons sharing a toggleGroupName act as one radio group through a static registry:
 * toggling one on turns the others in its group off. Buttons join the registry in Awake and leave
 * it in OnDestroy. Hover, press and click messages update local flags, and ApplyState broadcasts a
 * state message to the object and its children so visuals follow. Each toggle change posts a
 * buttonName + "Toggled" notification through NotificationCenter.
 */
using UnityEngine;

using System.Collections.Generic;

public class UI_RadioButton : MonoBehaviour 
{
	/// <summary>
	/// Static, so every instance shares it across scenes. A group's entry goes away only when its
	/// last button is destroyed.
	/// </summary>
	static Dictionary< string, List< UI_RadioButton > > radioGroups = new Dictionary< string, List< UI_RadioButton > >();

	public bool isDefault = false;

	public string toggleGroupName = "Radio Group";
	public string buttonName = "Button Name";

	bool _isToggled = false;
	bool _isPressed = false;
	bool _isHovered = false;
	
	// Use this for initialization
	void Awake () 
	{
		List< UI_RadioButton > radioButtons;
		
		//attempt to add to the radio group
		if( !radioGroups.TryGetValue( toggleGroupName, out radioButtons ) ){
			//create the list
			radioButtons = new List< UI_RadioButton >();
			//add it
			radioGroups.Add( toggleGroupName, radioButtons );
		}
		radioButtons.Add( this );

		if( isDefault ){
			// Going through OnClick after a 0.5 second delay means the collider check applies and
			// the rest of the group is untoggled too.
			Invoke("OnClick", 0.5f );
		}
	}

	void OnDestroy()
	{
		List< UI_RadioButton > radioButtons;

		if( radioGroups.TryGetValue( toggleGroupName, out radioButtons ) )
		{
			radioButtons.Remove( this );
			//last entry, remove it from the radio groups collection
			if( radioButtons.Count == 0 ){
				radioGroups.Remove( toggleGroupName );
			}
		}
	}

	/// <summary>
	/// Does nothing for an unregistered group name. The others are turned off before the active
	/// button is turned on.
	/// </summary>
	static void ButtonHasBeenClicked( string groupName, UI_RadioButton activeButton ){
	
		List< UI_RadioButton > radioButtons;
		if( radioGroups.TryGetValue( groupName, out radioButtons ) ) {
		
			//turn the others off
			foreach( UI_RadioButton rb in radioButtons ){
				if( rb != activeButton ){
					rb.SetToggle( false );
				}	
			}
			
			activeButton.SetToggle( true );
			
		}
	}

	/// <summary>
	/// Matches the GameObject name, not the buttonName field.
	/// </summary>
	public static void SetButtonActive( string groupName, string buttonName )
	{
		List< UI_RadioButton > radioButtons;
		if( radioGroups.TryGetValue( groupName, out radioButtons ) ) {
			
			foreach( UI_RadioButton rb in radioButtons ){
				if( rb.name == buttonName ){
					ButtonHasBeenClicked( groupName, rb );
					return;
				}	
			}	
		}
	}

	public static void SetRadioGroupState( string groupName, bool isActive ){
	
	}

	/// <summary>
	/// Every button flagged isDefault ends up toggled on and every other button ends up off.
	/// </summary>
	static void SetDefaultButtonActive( string groupName ){
		List< UI_RadioButton > radioButtons;
		if( radioGroups.TryGetValue( groupName, out radioButtons ) ) {
			
			//turn the others off
			foreach( UI_RadioButton rb in radioButtons ){
				if( rb.isDefault ){
					rb.SetToggle(true);
				}
				else
				{
					rb.SetToggle(false);	
				}	
			}	
		}
	}

	/// <summary>
	/// Searches all groups by the buttonName field and returns the first match's state, or false if
	/// nothing matches.
	/// </summary>
	public static bool GetButtonState( string buttonName ){
		foreach( List< UI_RadioButton > rbList in radioGroups.Values ){
			
			foreach( UI_RadioButton ra in rbList )
			{
				if( ra.buttonName == buttonName ){
					return ra.isToggled;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Returns the GameObject name of the first toggled button, or an empty string if none is
	/// toggled or the group is unknown.
	/// </summary>
	public static string GetToggledButtonName(string groupName)
	{
		List<UI_RadioButton> radioButtons;
		if (radioGroups.TryGetValue (groupName, out radioButtons)) {
			foreach (UI_RadioButton rb in radioButtons) {
				if (rb.isToggled) {
					return rb.name;		
				}
			}
		}
		return string.Empty;
	}

	public static UI_RadioButton GetRadioButton( string buttonName ){
		foreach( List< UI_RadioButton > rbList in radioGroups.Values ){
			
			foreach( UI_RadioButton ra in rbList )
			{
				if( ra.buttonName == buttonName ){
					return ra;
				}
			}
		}
		
		return null;
	}
	
	public bool isEnabled 
	{
		get
		{
			// A button without a collider reports itself as disabled.
			if( GetComponent<Collider>() == null ) 
				return false;
			
			return GetComponent<Collider>().enabled;
		}
		
		set
		{
			SetEnabledState ( value );	
		}
	}
	
	public bool isToggled
	{
		get
		{
			return _isToggled;
		}

		set
		{
			// The notification is only posted when the value actually changes.
			if( value != _isToggled ){
				
				_isToggled = value;
				
				string notificationName = buttonName + "Toggled";
				NotificationCenter.DefaultCenter().PostNotification(this, notificationName, _isToggled );
			}
		}
	}
	
	void OnClick()
	{
		// Clicks on a disabled or already toggled button are ignored.
		if( !GetComponent<Collider>().enabled || isToggled ) return;
		
		ButtonHasBeenClicked(toggleGroupName, this );
	}

	void ApplyState()
	{
		// Disabled takes priority, then pressed, then hovered, then normal. Each has a separate
		// toggled variant.
		string stateString = "SetButtonToDisabled";
		if( isEnabled )
		{
			if( isToggled ){
				
				if( _isPressed ){
					stateString = "SetButtonToPress_Toggled";
				}
				else if( _isHovered ){
					stateString = "SetButtonToHover_Toggled";
				}
				else
				{
					stateString = "SetButtonToNoraml_Toggled";
				}
			}
			else
			{
				if( _isPressed ){
					stateString = "SetButtonToPress";
				}
				else if( _isHovered ){
					stateString = "SetButtonToHover";
				}
				else
				{
					stateString = "SetButtonToNormal";
				}
			}
		}

		// DontRequireReceiver keeps children without a matching handler from raising an error.
		BroadcastMessage( stateString, SendMessageOptions.DontRequireReceiver );
	}
	
	public void SetEnabledState( bool isEnabled ){
	
		// A missing collider or an unchanged state leaves everything as it is.
		if( GetComponent<Collider>() == null || GetComponent<Collider>().enabled == isEnabled ){ return; }
		
		GetComponent<Collider>().enabled = isEnabled;
		// Disabling the toggled button resets the group to its defaults. SetToggle then applies
		// the visual state for each button that changes.
		if( !isEnabled && isToggled ){
			SetDefaultButtonActive ( toggleGroupName );
		}
		else
		{
			ApplyState();
		}
		
	}
	
	public void SetToggle( bool val ){
	
		// Returning early here skips both the notification and the redraw.
		if( val == isToggled ) return;
		
		isToggled = val;
		ApplyState();
	}

	//UIButtonMessage Methods
	void OnHover( bool isOver )
	{
		_isHovered = isOver;
		ApplyState();
	}

	void OnPress( bool pressed )
	{
		_isPressed = pressed;
		ApplyState();
	}

}
