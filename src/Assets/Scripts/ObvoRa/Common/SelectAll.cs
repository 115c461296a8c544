/*
 * Component with a click handler whose body is empty.
 */
using UnityEngine;
using ObvoRa;
using PelteTo;
using Command;

public class SelectAll : MonoBehaviour 
{
	void OnClick()
	{
	}
}
