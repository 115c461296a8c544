using UnityEngine;

// Use this class like a global singleton.  Put values
// in here that will be collected by our analytics.
public class AnalyticsData : MonoBehaviour {
	
	public enum LoadTrigger
	{
		New,
		Existing
	}
	
	public LoadTrigger currentLoadTrigger;
	
	public static AnalyticsData use;
	
	// Use this for initialization
	void Start () {
		use = this;
	}

}
