/*
 * Caches every UIWidget under this object, its own included, when it starts.
 */
using UnityEngine;

public class Settings_HandleExpando : MonoBehaviour 
{
	public UILabel myTitle;
	
	
	private UIWidget[] myWidgets;
	
	private bool _isExpanded = true;
	
	void Start () 
	{
		myWidgets = GetComponentsInChildren<UIWidget>();
	}
	
	
	void OnClick()
	{
	}

	
}
