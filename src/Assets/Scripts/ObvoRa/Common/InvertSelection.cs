/*
 * Component whose OnClick handler has an empty body.
 */
using UnityEngine;
using PelteTo;
using ObvoRa;

public class InvertSelection : MonoBehaviour 
{	
	void OnClick()
	{	
	}
}
