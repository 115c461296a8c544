/*
 * Keeps a text input and the session description in step through the SetSessionDisc notification.
 * The input starts from the session manager's current description. Each edit or submit posts the
 * text, and each SetSessionDisc received, its own included, writes the text into the input and its
 * label.
 */
using UnityEngine;

public class SaveDialog_Disc : MonoBehaviour {
	
	UIInput myInput;

	void Start () {
		myInput = GetComponent<UIInput>();
		EventDelegate.Add(myInput.onChange, OnInputChange);
		EventDelegate.Add(myInput.onSubmit, OnInputSubmit);
		myInput.value = PelteTo.SessionManager.use.currentSessionDiscription;
		myInput.label.text = PelteTo.SessionManager.use.currentSessionDiscription;

		NotificationCenter.DefaultCenter().AddObserver(this, "SetSessionDisc");
	}
	
	void OnInputSubmit(){
		NotificationCenter.DefaultCenter().PostNotification(this, "SetSessionDisc", myInput.value);
	}
	
	void OnInputChange(){
		NotificationCenter.DefaultCenter().PostNotification(this, "SetSessionDisc", myInput.value);
	}
	
	void SetSessionDisc(Notification n){
		string theNewDisc = (string)n.data;
		// A null payload clears the field.
		if(theNewDisc == null){
			theNewDisc = string.Empty;
		}
		myInput.value = theNewDisc;
		myInput.label.text = theNewDisc;
	}
}
