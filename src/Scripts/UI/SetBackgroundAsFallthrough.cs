/*
 * Makes this object NGUI's UICamera fall-through target when the scene starts.
 */
using UnityEngine;

public class SetBackgroundAsFallthrough : MonoBehaviour {

	void Start () {
		UICamera.fallThrough = gameObject;
	}
}
