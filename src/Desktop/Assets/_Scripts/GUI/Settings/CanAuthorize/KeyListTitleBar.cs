/*
 * Collapsible title bar. Clicking flips isExpanded, and each change shows or hides the seats and
 * time labels and prefixes the localized titleString with '-' or '+'.
 */
using UnityEngine;

public class KeyListTitleBar : MonoBehaviour
{
	public UILabel seatsLabel;
	public UILabel timeLabel;
	public UILabel title;
	public string titleString;
	
	public bool startExpanded = true;
	bool _isExpanded = true;
	public bool isExpanded
	{
		get {return _isExpanded;}
		set 
		{
			// Only an actual change refreshes the bar.
			if (value != _isExpanded)
			{
				_isExpanded = value;
				UpdateTitleBar();
			}
		}
	}
	
	//------------------------------------------------------------
	void Start()
	{
		isExpanded = startExpanded;
		
		// Called directly because when startExpanded is true, the setter sees no change and would
		// not refresh the bar.
		UpdateTitleBar();
	}
	
	//------------------------------------------------------------
	void UpdateTitleBar()
	{
		if (_isExpanded)
		{
			seatsLabel.gameObject.SetActive(true);
			timeLabel.gameObject.SetActive(true);
			title.text = "- " + I2.Loc.ScriptLocalization_CS.Get (titleString);
		}
		else
		{
			seatsLabel.gameObject.SetActive(false);
			timeLabel.gameObject.SetActive(false);
			title.text = "+ " + I2.Loc.ScriptLocalization_CS.Get (titleString);
		}
	}
	
	//------------------------------------------------------------
	void OnClick()
	{
		isExpanded = !_isExpanded;
	}
}
