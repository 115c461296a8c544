/*
 * Adds a DisplayVersionNumber component to this object after half a second.
 */
using UnityEngine;
using System.Collections;
using PelteTo;

public class DisplayVersion_Splash : MonoBehaviour {
	IEnumerator Start () 
	{
		yield return new WaitForSeconds( 0.5f );
		gameObject.AddComponent<DisplayVersionNumber>();
	}
}
