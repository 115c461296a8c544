/*
 * Shows a hint label at its starting alpha while the input is empty and hides it at alpha 0
 * otherwise, rechecking on every onChange.
 */
using UnityEngine;

public class UI_HideTextboxHint : MonoBehaviour
{
	public UIInput input;
	
	private UILabel myLabel;
	private float shownAlpha;
	
	public void TriggerUpdate()
	{
		OnInputChange();
	}
	
	// Use this for initialization
	void Awake ()
	{
		myLabel = GetComponent<UILabel>();
		shownAlpha = myLabel.alpha;
		
		EventDelegate.Add( input.onChange, OnInputChange );
	}
	
	void Start()
	{
		// Start syncs the hint with the input's initial value.
		OnInputChange();	
	}

	void OnInputChange ()
	{
		if( string.IsNullOrEmpty( input.value ) ){
			myLabel.alpha = shownAlpha;
		}
		else{
			myLabel.alpha = 0.0f;
		}
		myLabel.MarkAsChanged();
	}
}
