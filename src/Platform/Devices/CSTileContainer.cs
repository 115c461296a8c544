/*
 * Turns the tile button on or off to follow the container widget's visibility, using isOn so that
 * SetActive is called only when visibility changes.
 */
using UnityEngine;

/// <summary>
/// icon cs tile
/// </summary>
public class CSTileContainer : MonoBehaviour 
{
	public UIWidget TileContainerWidget;
	
	public GameObject CSTileButton;
	
	private bool isOn = true;
	
	void Update()
	{
		if(!TileContainerWidget.isVisible && isOn)
		{
			CSTileButton.SetActive(false);
			isOn = false;
		}
		else if(TileContainerWidget.isVisible && !isOn)
		{
			CSTileButton.SetActive(true);
			isOn = true;
		}
	}
}
