/*
 * Declares a component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class Mouse3D_ShowPointerOnLayer : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
		
	}
}
