/*
 * Keeps a callout's local scale in line with its size while leaving its root and label where they
 * were in the world.
 */
using UnityEngine;
using PelteTo;

public class Callout_Scale : MonoBehaviour 
{	
	Callout myCallout;
	float lastSize = -1.0f;
	
	// Use this for initialization
	void Start () 
	{
		myCallout = GetComponent<Callout>();
		myCallout.OnCalloutChange += OnCalloutChange;
		OnCalloutChange();
	}
	
	void OnCalloutChange()
	{
		// lastSize starts at -1, so the first call applies the scale unless size is exactly -1.
		if ( lastSize == myCallout.size ) return;
		lastSize = myCallout.size;
		
		// For example, a minimum of 0.5, a maximum of 1.5 and size 0.5 give 1.0.
		float targetScale = Mathf.Lerp( CalloutController.use.minCalloutSize, CalloutController.use.maxCalloutSize, lastSize );
		Vector3 targetLocalScale = targetScale * Vector3.one;
		
		Vector3 myRootPosition_world = myCallout.rootPosition;
		Vector3 myLabelPosition_world = myCallout.labelPosition_world;
		
		// Dividing by the parent and grandparent X scales makes the result independent of them.
		float invParentScale = (transform.parent.localScale.x * transform.parent.parent.localScale.x);
		transform.localScale = targetLocalScale / invParentScale;
		
		// Rescaling moves the children in the world, so the saved world positions are set back.
		myCallout.labelPosition_world = myLabelPosition_world;
		myCallout.rootPosition = myRootPosition_world;
	}
}
