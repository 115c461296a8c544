/*
 * Manages the panels of the SaveAs group through MultiPanel_Panel: the Web and Local save panels
 * plus the Spinner, Confirm and Error overlays. The Web or Local panel last chosen is kept in a
 * static field. It therefore carries over between openings of the window and is restored after an
 * error or a cancelled confirm. The confirm popup raises OnConfirmOK or OnConfirmCancel, which
 * callers subscribe to before showing it.
 */
using UnityEngine;
using System;

using PelteTo;
using BrideDor;

public class SaveSession_PanelManager : MonoBehaviour
{
	const string myGroup = "SaveAs";
	public UILabel spinnerLabel;
	public UILabel errorLabel;
	public UILabel confirmMessage;
    public UILabel confirm_OKBtnLabel;
    public UILabel confirm_CancelBtnLabel;

	/// <summary>
	/// "NA" means no Web or Local panel has been chosen yet; the field is static, so it persists
	/// across instances of this window.
	/// </summary>
	static string lastPanel = "NA";

    public UIButton webBtn;
    public UIButton localBtn;

	public event Action OnConfirmCancel;
	public event Action OnConfirmOK;



	/// <summary>
	/// Before any choice, the web platform opens Web and a signed-out user opens Local. Otherwise a
	/// saved session opens where it was saved, and everything else opens Local.
	/// </summary>
	string intialPanel{
		get{
			if (lastPanel == "NA") {
				//LocalBtn is default
                string result = "Local";

                if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
                {
                    return "Web";
                }

                //check visibility
                if (!User.use.userIsAuthenticated)
                {
                    return "Local";
                }

				if (SessionManager.use.hasBeenSaved)
                {
					result = (SessionManager.use.isWebSaved) ? "Web" : "Local";
				}

				return result;

			}else	
				return lastPanel;
		}
	}

	void Start () {
        MultiPanel_Panel.OnPanelChange += HandleOnPanelChange;
		MultiPanel_Panel.AddGroup (myGroup, intialPanel);
        SetButtonsState();
	}

    /// <summary>
    /// Hide/Show Buttons here based on signed in status 
    /// </summary>
    void SetButtonsState()
    {
        // On the web platform the Local button is hidden; elsewhere the Web button is hidden for
        // signed-out users.
        if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
        {
            localBtn.gameObject.SetActive(false);
        }
        else if (!User.use.userIsAuthenticated)
        {
            webBtn.gameObject.SetActive(false);
        }
    }

	void HandleOnPanelChange (string group, string panel)
	{
		if(group != myGroup)
			return;

		// Only Web and Local are remembered, so Spinner, Confirm and Error never become the panel
		// to return to.
		if(panel == "Web" || panel == "Local"){
			lastPanel = panel;
		}


	}

	void OnDestroy(){

		MultiPanel_Panel.RemoveGroup (myGroup);
		MultiPanel_Panel.OnPanelChange -= HandleOnPanelChange;

	}
	
	public void ShowSpinner(string message){
		spinnerLabel.text = message;
		MultiPanel_Panel.SetPanelActive (myGroup, "Spinner");
	}

	public void ShowPopup(string message, string okBtnText, string cancelBtnText){
		confirmMessage.text = message;
        confirm_OKBtnLabel.text = okBtnText;
        confirm_CancelBtnLabel.text = cancelBtnText;
        MultiPanel_Panel.SetPanelActive (myGroup, "Confirm");

		//look for lower container UI and hide it while the confirm dialog is shown
		Transform lower = transform.Find("LowerContainer");
		// The lower container, if present, is hidden while the confirm dialog shows and is shown
		// again by Confirm_ClickCancel.
		if (lower != null)
			lower.gameObject.SetActive(false);
	}

	public void ShowError(string message){
		errorLabel.text = "Uh oh, " + message;
		MultiPanel_Panel.SetPanelActive (myGroup, "Error");
	}

	public void CloseWindow()
	{
		FocusPanelLogic.FocusMenuManager.use.HideFocusPanel();
	}

	//UI
	public void Error_ClickOK(){
		MultiPanel_Panel.SetPanelActive (myGroup, lastPanel);
	}

	public void Confirm_ClickOK(){
		// OK leaves the Confirm panel active; the subscriber decides which panel comes next.
		if(OnConfirmOK != null)
			OnConfirmOK();
	}

	public void Confirm_ClickCancel(){
		// Cancel returns to the remembered panel before notifying subscribers.
		MultiPanel_Panel.SetPanelActive (myGroup, lastPanel);

		if(OnConfirmCancel != null)
			OnConfirmCancel();

		//look for lower container UI and show it again
		Transform lower = transform.Find("LowerContainer");
		if (lower != null)
			lower.gameObject.SetActive(true);
	}



}
