/*
 * Shows the logged-in user's panel, where a key can be assigned or a trial requested for the
 * current session. Both requests use a service component added to this GameObject. On success they
 * chain into APIService_GetUserKeys, whose reply rebuilds the KeyModel keychain. Input, progress,
 * success and failure panels are switched as the requests move along, and each completion handler
 * detaches itself and destroys its service. Session ID and token come from UserModel, so the panel
 * relies on an earlier SetAuthorizedUser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

namespace VELLANEX.Security
{
	public class SecurityView_UserView_User : MonoBehaviour
	{
		public Text userEmailLBL;
		public InputField keyField;
		public MaterialButton submitKeyButton;
		public MaterialButton closeButton;

		public GameObject inputPanel;
		public GameObject progressPanel;
		public GameObject successPanel;
		public GameObject failPanel;

		public Text failText;

		private SecurityView_UserPanel _userPanel;
		/// <summary>
		/// Found on this object or a parent on first use, then cached.
		/// </summary>
		private SecurityView_UserPanel userPanel
		{
			get
			{
				if(_userPanel == null)
				{
					_userPanel = GetComponentInParent<SecurityView_UserPanel>();
				}//if
				return _userPanel;
			}//get
		}//userPanel

		private void Start()
		{
			// Subscribes for later changes, then calls the handler once so the close button
			// matches the current state right away.
			SecurityModel.use.OnApplicationIsUnlockedChange += this.OnApplicationIsUnlockedChange;
			this.OnApplicationIsUnlockedChange(SecurityModel.use.applicationIsUnlocked);
		}//Start

		/// <summary>
		/// Runs each time the panel is enabled, so the email label, submit button and input panel
		/// are reset on every show.
		/// </summary>
		private void OnEnable()
		{
			this.userEmailLBL.text = UserModel.use.email;
			this.ValidateForm();
			this.ShowRegisterKeyInputPanel();
		}//OnEnable

		public void ShowRegisterKeyInputPanel()
		{
			this.inputPanel.SetActive(true);
			this.progressPanel.SetActive(false);
			this.successPanel.SetActive(false);
			this.failPanel.SetActive(false);
		}//ShowRegisterKeyInputPanel

		private void OnApplicationIsUnlockedChange(bool appIsUnlocked)
		{
			// The panel can only be closed while the application is unlocked.
			this.closeButton.interactable = appIsUnlocked;
		}//OnApplicationIsUnlockedChange

		/// <summary>
		/// Clears in the same order as UserController_Logout, then hands back to the login panel.
		/// </summary>
		public void ClickOnLogout()
		{
			UserModel.use.ClearUser();
			KeyModel.use.ClearUserKeys();
			LSDModel.use.ClearUserData();
			this.userPanel.ShowLoginPanel();
		}//ClickOnLogout

		public void ClickOnSubmitKey()
		{
			APIService_AssignUserKey service = this.gameObject.AddComponent<APIService_AssignUserKey>();
			service.OnComplete += this.RegisterKey_OnComplete;
			// The key text is sent as typed, without trimming, together with the session
			// credentials and the user's email.
			service.Init(UserModel.use.sessionID, UserModel.use.sessionToken, this.keyField.text, UserModel.use.email);

			this.inputPanel.SetActive(false);
			this.progressPanel.SetActive(true);
		}//ClickOnSubmitKey

		public void ClickOnRequestTrial()
		{
			APIService_RequestTrial service = this.gameObject.AddComponent<APIService_RequestTrial>();
			service.OnComplete += this.RequestTrial_OnComplete;
			// Product and trial identifiers come from SecurityController_Desktop; the session must
			// already be set in UserModel.
			service.Init(SecurityController_Desktop.use.productSlug, SecurityController_Desktop.use.trialSlug, UserModel.use.sessionID, UserModel.use.sessionToken);

			this.inputPanel.SetActive(false);
			this.progressPanel.SetActive(true);
		}//ClickOnRequestTrial

		/// <summary>
		/// A successful assignment doesn't touch KeyModel directly; it fetches the user's full key
		/// list so the keychain is rebuilt from the server's answer.
		/// </summary>
		private void RegisterKey_OnComplete(APIData_Base response, APIService<APIData_Base> sender)
		{
			if (response.Status == 0)
			{
				APIService_GetUserKeys service = this.gameObject.AddComponent<APIService_GetUserKeys>();
				service.OnComplete += this.GetUserKeys_OnComplete;
				service.Init(UserModel.use.sessionID, UserModel.use.sessionToken);
			}
			else
			{
				this.failText.text = response.Message;
				this.progressPanel.SetActive(false);
				this.failPanel.SetActive(true);
			}//if

			sender.OnComplete -= this.RegisterKey_OnComplete;
			Destroy(sender);
		}//RegisterKey_OnComplete

		private void RequestTrial_OnComplete(APIData_Base response, APIService<APIData_Base> sender)
		{
			// Same chain as a key assignment: on success the keys are fetched again.
			if(response.Status == 0)
			{
				APIService_GetUserKeys service = this.gameObject.AddComponent<APIService_GetUserKeys>();
				service.OnComplete += this.GetUserKeys_OnComplete;
				service.Init(UserModel.use.sessionID, UserModel.use.sessionToken);
			}
			else
			{
				this.failText.text = response.Message;
				this.progressPanel.SetActive(false);
				this.failPanel.SetActive(true);
			}//if

			sender.OnComplete -= this.RequestTrial_OnComplete;
			Destroy(sender);
		}//RequestTrial_OnComplete

		private void GetUserKeys_OnComplete(APIData_GetUserKeys response, APIService<APIData_GetUserKeys> sender)
		{
			if (response.Status == 0)
			{
				// Builds a fresh list with one KeyData per returned key and hands the whole list
				// to KeyModel.
				List<KeyData> keyChain = new List<KeyData>();
				foreach(APIData_Key hashedKey in response.UserKeys)
				{
					keyChain.Add(new KeyData(hashedKey));
				}//foreach
				KeyModel.use.SetUserKeychain(keyChain);
				// Clearing the field and revalidating disables submit until a new key is typed.
				this.keyField.text = string.Empty;
				this.ValidateForm();
				this.progressPanel.SetActive(false);
				this.successPanel.SetActive(true);
				// Invoke finds the method by its name string, so renaming
				// ShowRegisterKeyInputPanel would stop the return to the input panel one second
				// later.
				this.Invoke("ShowRegisterKeyInputPanel", 1.0f);
			}
			else
			{
				this.failText.text = response.Message;
				this.progressPanel.SetActive(false);
				this.failPanel.SetActive(true);
			}//if

			sender.OnComplete -= this.GetUserKeys_OnComplete;
			Destroy(sender);
		}//GetUserKeys_OnComplete

		public void ValidateForm()
		{
			// Submit is enabled whenever the key field holds any text; since it isn't trimmed,
			// whitespace alone counts.
			this.submitKeyButton.interactable = string.IsNullOrEmpty(this.keyField.text) ? false : true;
		}//ValidateForm

	}//SecurityView_UserView_User
}//namespace VELLANEX.Security
