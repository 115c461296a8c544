/*
 * Binds a UIInput to the session description. On enable it shows the current description and adds
 * SetDiscription to the change and submit events, so each edit is written back to the session. On
 * disable those handlers are removed.
 */
using UnityEngine;
using PelteTo;

public class SaveAs_SetDisc : MonoBehaviour {
	
	UIInput myInput;
	
	void Awake()
	{
		myInput = GetComponent<UIInput>();
	}
	// Use this for initialization
	void OnEnable () 
	{
		myInput.value = SessionManager.use.currentSessionDiscription;
		myInput.label.text = SessionManager.use.currentSessionDiscription;
		EventDelegate.Add(myInput.onChange, SetDiscription);
		EventDelegate.Add(myInput.onSubmit, SetDiscription);


	}
	
	void OnDisable()
	{
		EventDelegate.Remove(myInput.onChange, SetDiscription);
		EventDelegate.Remove(myInput.onSubmit, SetDiscription);
	}
	
	void SetDiscription()
	{
		SessionManager.use.currentSessionDiscription = myInput.value;
	}
}
