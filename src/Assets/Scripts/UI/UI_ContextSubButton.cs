/*
 * A button colour component whose enabled state is its collider's enabled flag. A disabled button
 * is tinted with disabledColor instead of running the base colour behaviour.
 */
using UnityEngine;

public class UI_ContextSubButton : UIButtonColor
{
	public bool forceHover = false;
	public Color disabledColor = Color.grey;
	
	protected override void OnEnable()
	{
		//are we enabled?
		if( isEnabled ){	
			base.OnEnable();
		}
		else{
			//no...lets make sure our fx are disabled
			UpdateColor( false, true );
		}
	}
	
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col && col.enabled;	
		}
		set
		{
			Collider col = GetComponent<Collider>();
			
			// With no collider the setter does nothing and the getter reports false.
			if( !col ) return;
			
			if( col.enabled != value ){
				col.enabled = value;
				UpdateColor( value, false );
			}
		}
	}

	public void UpdateColor( bool shouldBeEnabled, bool immediate ){
		if( tweenTarget )
		{
			// Initialising first makes sure defaultColor has been captured before it is read.
			if (!mInitDone) 
				OnInit();
			
			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
		
			if (immediate) 
			{
				tc.color = c;
				tc.enabled = false;
			}
		}
	}
	
}
