/*
 * In the editor only, waits until ApplicationVariables has initialized, then forces the
 * inspector-chosen hardware platform and authoring mode. It reapplies both after every OnChange
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelteTo;

public class ApplicationVariable_ForceSettings : MonoBehaviour {

    public ApplicationVariables.HardwarePlatform hardwarePlatformToSet;

	// Use this for initialization
	IEnumerator Start () {
		if(!Application.isEditor)
		{
			yield break;
		}

		while(ApplicationVariables.initWasSuccessful == false)
		{
			yield return null;
		}

		ApplicationVariables.use.OnChange += HandleOnChange;
		HandleOnChange();
	}
	
	 void HandleOnChange ()
    {
        ApplicationVariables.use.hardwarePlatform = hardwarePlatformToSet;
		ObvoRa.ObvoRaSimState.use.isAuthoring = true;
		
	}
}
