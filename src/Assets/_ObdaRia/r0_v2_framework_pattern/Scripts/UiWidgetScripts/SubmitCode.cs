/*
 * Handles a key-code entry form. OnSubmitClick checks the input and posts "SubmitKeyCode" with its
 * value while a spinner shows, and the submit and return result notifications update the feedback
 * label. Successes clear the input and show a green localized message that ClearFeedback wipes
 * after 2 s; failures show the notification's string in red. Start makes four subscriptions and
 * OnDestroy removes all four.
 */
using UnityEngine;

using I2.Loc;
using PelteTo;

public class SubmitCode : MonoBehaviour
{
	public UILabel feedback;
	public GameObject spinner;
	public UIInput input;
	public GameObject submitButton;

	// Use this for initialization
	void Start () 
	{
		NotificationCenter.DefaultCenter ().AddObserver (this, "SubmitKeyCodeSuccess");
		NotificationCenter.DefaultCenter ().AddObserver (this, "SubmitKeyCodeFailed");
		NotificationCenter.DefaultCenter ().AddObserver (this, "ReturnKeyCodeSuccess");
		NotificationCenter.DefaultCenter ().AddObserver (this, "ReturnKeyCodeFailed");
	}

	void OnDestroy()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "SubmitKeyCodeSuccess");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "SubmitKeyCodeFailed");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ReturnKeyCodeSuccess");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ReturnKeyCodeFailed");
	}

	public void OnInputSubmit()
	{
		// Only non-empty input triggers the button: it gets a punch-scale animation and an OnClick
		// message for whatever handles it.
		if(input.value != string.Empty)
		{
			iTween.PunchScale(submitButton, new Vector3(0.2f, 0.2f, 0f), 1f );
			submitButton.SendMessage("OnClick");
		}
	}

	public void ResetFeedbackAndStartSpinner()
	{
		feedback.text = string.Empty;
		spinner.SetActive (true);
	}

	public void OnSubmitClick()
	{
		// An empty code shows a red localized prompt and posts nothing.
		if(input.value == string.Empty)
		{
			feedback.color = Color.red;
			feedback.text = ScriptLocalization_CS.Get("Enter a valid code");
		}else
		{
			feedback.text = string.Empty;
			spinner.SetActive (true);
			NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCode", input.value);
		}

	}

	void SubmitKeyCodeSuccess()
	{
		Debug.Log ("KEY CODE SUCCESS");
		input.value = string.Empty;
		feedback.color = Color.green;
		feedback.text = ScriptLocalization_CS.Get("Success!");
		Invoke ("ClearFeedback", 2f);
		spinner.SetActive (false);
	}

	void SubmitKeyCodeFailed(Notification n)
	{
		string message = (string)n.data;

		Debug.Log ("KEY CODE FAIL: " + message);
		spinner.SetActive (false);
		feedback.color = Color.red;
		// Failure text stays until another result or submit replaces it, because no ClearFeedback
		// is scheduled.
		feedback.text = message;
	}

	void ReturnKeyCodeSuccess()
	{
		Debug.Log ("RETURN KEY CODE SUCCESS");
		input.value = string.Empty;
		feedback.color = Color.green;
		feedback.text = ScriptLocalization_CS.Get("Success!");
		Invoke ("ClearFeedback", 2f);
		spinner.SetActive (false);
	}

	void ReturnKeyCodeFailed(Notification n)
	{
		string message = (string)n.data;
		
		Debug.Log ("RETURN KEY CODE FAIL: " + message);
		spinner.SetActive (false);
		feedback.color = Color.red;
		feedback.text = message;
	}

	void ClearFeedback()
	{
		feedback.text = string.Empty;
	}
}
