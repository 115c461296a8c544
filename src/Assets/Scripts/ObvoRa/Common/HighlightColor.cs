/*
 * Component that only stores a colour, which is yellow unless changed.
 */
using UnityEngine;

public class HighlightColor : MonoBehaviour 
{
	public Color defaultHoverColor = Color.yellow;
}
