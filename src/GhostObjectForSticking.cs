/*
 * Subscribes to the OnPeelStart, OnPeel and OnPeelEnd notifications at start; the three handlers
 * take no action, and ghostObject is not read here.
 */
using UnityEngine;

public class GhostObjectForSticking : MonoBehaviour {

	public GameObject ghostObject;

	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter ().AddObserver (this, "OnPeelStart");        
		NotificationCenter.DefaultCenter ().AddObserver (this, "OnPeel");        
		NotificationCenter.DefaultCenter ().AddObserver (this, "OnPeelEnd");        
		
	}

	void OnPeelStart (Notification notification)
	{
	}
	
	void OnPeel(Notification notification){

	}
	
	void OnPeelEnd (Notification notification){

	}	
}
