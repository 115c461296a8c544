/*
 * Base for components that react to changes of the Callout found in their parents. Start
 * subscribes to its OnCalloutChange and calls the handler once so subclasses apply the initial
 * state; overrides of Start must call base.Start.
 */
using UnityEngine;
using PelteTo;

public class Callout_ApplyParameter : MonoBehaviour {
    protected Callout myCallout;
    protected CalloutData myData
    {
        get
        {
            return myCallout.myData;
        }
    }
	
    protected virtual void Start()
    {
        myCallout = NGUITools.FindInParents<Callout>(gameObject);
        myCallout.OnCalloutChange += OnCalloutChange;	
        
        OnCalloutChange();
    }
    
    virtual protected void OnCalloutChange()
    {
        
    }
}
