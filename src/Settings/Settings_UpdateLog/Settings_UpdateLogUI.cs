/*
 * Log actions in the settings panel. One button writes the log to disk and opens it with the
 * system's default handler. The other copies the log to the clipboard, and for five seconds shows
 * a feedback label with the buttons disabled, after which RestoreCopyButton puts them back.
 */
using UnityEngine;
using PelteTo;

public class Settings_UpdateLogUI : MonoBehaviour {

	public GameObject copyButtonGO;
	public GameObject copyFeedbackLabel;

	public void ClickOnOpenLog() {
		// The log is written first, so the path opened next points at the current content.
		Log.use.WriteLogToApplicationData();
		System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Log.use.GetLogOutputPath()) { UseShellExecute = true });
	}

	public void ClickOnCopyLog() {
		UIButton aButton = copyButtonGO.GetComponent<UIButton>();

		SetAllButtonsEnabledState allButtonsController = copyButtonGO.GetComponent<SetAllButtonsEnabledState>();
		allButtonsController.SetButtonsEnabled(false);
		
		copyButtonGO.SetActive(false);
		copyFeedbackLabel.SetActive(true);
		aButton.isEnabled = false;
		aButton.UpdateColor(false);
		
		// Restoring is scheduled before the copy runs, so the button still comes back if
		// CopyToClipboard throws.
		Invoke ("RestoreCopyButton", 5.0f);

		Log.use.CopyToClipboard();
	}

	/// <summary>
	/// Reverses ClickOnCopyLog through the same components on copyButtonGO. Invoke calls it by its
	/// method name, so renaming it breaks the restore.
	/// </summary>
	private void RestoreCopyButton() {

		UIButton aButton = copyButtonGO.GetComponent<UIButton>();

		SetAllButtonsEnabledState allButtonsController = copyButtonGO.GetComponent<SetAllButtonsEnabledState>();
		allButtonsController.SetButtonsEnabled(true);
	
		copyButtonGO.SetActive(true);
		copyFeedbackLabel.SetActive(false);
		aButton.isEnabled = true;
		aButton.UpdateColor(false);
	}
}
