/*
 * Sets the enabled state of the local and web radio buttons from the parent OpenSessionManager's
 * flags and selects the tab that matches its last pick.
 */
using UnityEngine;

public class OpenSessionTabState : MonoBehaviour
{
	public UI_RadioButton local;
	public UI_RadioButton web;
	
	OpenSessionManager myManager;
	
	void Start()
	{
		myManager = NGUITools.FindInParents<OpenSessionManager>(gameObject);
		
		UpdateTabState();
	}
	
	void UpdateTabState()
	{
		local.SetEnabledState(myManager.local);
		web.SetEnabledState(myManager.web);
		
	  // If the last-picked tab is not offered, the other tab is selected instead; when lastPicked
	  // is none, no tab is toggled.
	  if (OpenSessionManager.lastPicked == OpenSessionManager.CurrentContent.local)
	  {
      if (myManager.local)
      {
		    local.SetToggle(true);
      }
      else
      {
        web.SetToggle(true);
      }
	  }
	  else if (OpenSessionManager.lastPicked == OpenSessionManager.CurrentContent.web)
	  {
      if (myManager.web)
      {
		    web.SetToggle(true);
      }
      else
      {
        local.SetToggle(true);
      }
	  }
	}
}
