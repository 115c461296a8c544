/*
 * Terms button: it swaps the main label for a feedback label, disables the button for five
 * seconds, and opens the EULA PDF. In a web player that happens in a new browser window through
 * JavaScript; elsewhere it goes through Application.OpenURL. Start caches the button that OnClick
 * and Restore use.
 */
using UnityEngine;

using VELLANEX;

public class Settings_UpdateTermsAndConditions : MonoBehaviour {

	public GameObject mainLabel;
	public GameObject feedbackLabel;
		
	private UIButton myButton;

	public void OnClick() {
		mainLabel.SetActive(false);
		feedbackLabel.SetActive(true);
		
		myButton.isEnabled = false;
	
		
		myButton.UpdateColor(false);
		
		Invoke ("Restore", 5.0f);
		
		if (Application.isWebPlayer) {
			Application.ExternalEval("window.open('http://docs.example/EULA.pdf','_blank')");
			} else {
			Application.OpenURL("http://docs.example/EULA.pdf");
			}
	}
	
	private void Restore() {
		mainLabel.SetActive(true);
		feedbackLabel.SetActive(false);
		
		myButton.isEnabled = true;
		myButton.UpdateColor(false);
	}
	
	
	void Start () {
		myButton = GetComponent<UIButton>();
	}
	
}
