/*
 * Buttons for checking, downloading and cancelling model updates; clicks are passed on to
 * UpdatesController.use. The Show helpers leave exactly one of the four buttons active, and
 * HideUpdatesBtns leaves none. ShowCheckUpdatesBtn also sets the controller state back to Start
 * and clears the feedback text.
 */
using UnityEngine;
using ObvoRa;

public class Settings_UpdateModels : MonoBehaviour {

	
	public GameObject CheckUpdatesBtn;
	public GameObject DownloadUpatesBtn;
	public GameObject CancelBtn;
	public GameObject OkayBtn;

	public UILabel FeedbackTxt;


	// Use this for initialization
	void Start () {
		// Start and OnEnable both deactivate this object, so it switches itself off as soon as it
		// is enabled.
		gameObject.SetActive(false);
	}
	
	void OnEnable() {
		gameObject.SetActive(false);
	}

	public void ClickOnCheckForUpdates() {
		UpdatesController.use.CheckForUpdates();
	}

	public void ClickOnDownloadUpdates() {
		UpdatesController.use.DownloadUpdates();
		
	}

	public void ClickOnCancel() {
		UpdatesController.use.CancelUpdates();
		// After cancelling, the panel goes back to the check state, and the controller state is
		// reset to Start.
		ShowCheckUpdatesBtn();
	}

	public void ClickOnOkay() {
		ShowCheckUpdatesBtn();
	}

	private void ShowCheckUpdatesBtn() {
		UpdatesController.use.currentState = UpdatesController.UpdateState.Start;
		FeedbackTxt.text = string.Empty;
		CheckUpdatesBtn.SetActive(true);
		DownloadUpatesBtn.SetActive(false);
		CancelBtn.SetActive(false);
		OkayBtn.SetActive(false);
	}

	private void ShowDownloadUpdatesBtn() {
		CheckUpdatesBtn.SetActive(false);
		DownloadUpatesBtn.SetActive(true);
		CancelBtn.SetActive(false);
		OkayBtn.SetActive(false);
	}
	
	private void ShowCancelUpdatesBtn() {
		CheckUpdatesBtn.SetActive(false);
		DownloadUpatesBtn.SetActive(false);
		CancelBtn.SetActive(true);
		OkayBtn.SetActive(false);
	}

	private void ShowOkayUpdatesBtn() {
		CheckUpdatesBtn.SetActive(false);
		DownloadUpatesBtn.SetActive(false);
		CancelBtn.SetActive(false);
		OkayBtn.SetActive(true);
	}

	private void HideUpdatesBtns() {
		CheckUpdatesBtn.SetActive(false);
		DownloadUpatesBtn.SetActive(false);
		CancelBtn.SetActive(false);
		OkayBtn.SetActive(false);
	}

	/// <summary>
	/// n.data must be a string. The explicit cast throws for any other type.
	/// </summary>
	private void SetUpdateFeedback(Notification n) {
		string info = (string)n.data;
		FeedbackTxt.text = info;
	}

}
