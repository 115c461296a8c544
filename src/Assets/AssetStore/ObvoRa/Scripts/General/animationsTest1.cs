/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class animationsTest1 : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
	
	}
}
