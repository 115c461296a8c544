/*
 * Shows the static registration failure message, which must be set before the panel starts.
 */
using UnityEngine;

public class RegistrationFailedPanel : MonoBehaviour {
    public static string feedbackString;
    public UILabel myLabel;

    // Use this for initialization
	void Start () {
        myLabel.text = feedbackString;
	}

}
