/*
 * Drives an inline login panel whose form, progress and failure children are switched so one shows
 * at a time. ShowForm prepares the fields from config and stored user data, and ValidateForm gates
 * the submit button. ClickOnSubmit starts an authentication service on this GameObject.
 * AuthenticateUser_OnComplete then either stores the session and keys and asks the parent
 * SecurityView_UserPanel to show the user panel, or shows the server's message. The email and
 * password properties read the input fields, trimmed, each time they are used.
 */
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

namespace VELLANEX.Security
{
	public class SecurityView_UserPanel_Login : MonoBehaviour
	{
		public GameObject formPanel;
		public GameObject processPanel;
		public GameObject failPanel;

		public InputField emailInput;
		public InputField passwordInput;
		public Toggle rememberMe;

		public Text failText;

		public MaterialButton submitButton;
		public MaterialButton cancelButton;

		private SecurityView_UserPanel _userPanel;

		private string email
		{
			get
			{
				return this.emailInput.text.Trim();
			}//get
		}//email

		private string password
		{
			get
			{
				return this.passwordInput.text.Trim();
			}//get
		}//password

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

		public void ShowForm()
		{
			SetupLoginGUI();
			this.formPanel.SetActive(true);
			this.processPanel.SetActive(false);
			this.failPanel.SetActive(false);

			// Cancel is enabled only while SecurityModel reports the application unlocked, so
			// otherwise the panel can't be dismissed from here.
			this.cancelButton.interactable = SecurityModel.use.applicationIsUnlocked;

			this.ValidateForm();
		}//ShowForm

		/// <summary>
		/// Submit is enabled only when both trimmed fields are non-empty; an email of "   " trims
		/// to "" and keeps it disabled.
		/// </summary>
		public void ValidateForm()
		{
			bool isValid = true;
			if (string.IsNullOrEmpty(this.email))
			{
				isValid = false;
			}//if
			if (string.IsNullOrEmpty(this.password))
			{
				isValid = false;
			}//if
			this.submitButton.interactable = isValid;
		}//ValidateForm

		public void ClickOnSubmit()
		{
			APIService_AuthenticateUser2 service = this.gameObject.AddComponent<APIService_AuthenticateUser2>();
			service.OnComplete += this.AuthenticateUser_OnComplete;
			// The trimmed values are sent, the same ones ValidateForm checked.
			service.Init(this.email, this.password, true);

			this.formPanel.SetActive(false);
			this.processPanel.SetActive(true);
			this.failPanel.SetActive(false);
		}//ClickOnSubmit

		public void ClickOnCancel()
		{
			this.userPanel.Hide();
		}//ClickOnCancel

		private void AuthenticateUser_OnComplete(APIData_AuthenticateUser2 response, APIService<APIData_AuthenticateUser2> sender)
		{
			if (response.Status == 0)
			{
				KeyModel.use.SubmitUserKeysDataFromAPI(response.UserKeys);
				// Email and password are read from the input fields at completion, not kept from
				// the submit.
				UserModel.use.SetAuthorizedUser(response, this.email, this.password);

				// The toggle's state at completion decides: on writes the credentials through
				// LSDModel, off deletes any stored file.
				if(this.rememberMe.isOn)
				{
					LSDModel.use.WriteUserDataFile(this.email, this.password);
				}
				else
				{
					LSDModel.use.DeleteUserDataFile();
				}//if

				this.userPanel.ShowUserPanel();
			}
			else
			{
				this.failText.text = response.Message;
				this.formPanel.SetActive(false);
				this.processPanel.SetActive(false);
				this.failPanel.SetActive(true);
			}//if

			// Each reply detaches this handler and destroys its service component, so each submit
			// adds a fresh one.
			sender.OnComplete -= this.AuthenticateUser_OnComplete;
			Destroy(sender);
		}//AuthenticateUser_OnComplete

		/// <summary>
		/// keepMeSignedIn is tested first, so when both config flags are set the toggle reads "Keep
		/// Me Signed In". Both labelled branches prefill the email from stored user data when it
		/// exists, and every branch clears the password.
		/// </summary>
		private void SetupLoginGUI()
		{
			if (SecurityController_Desktop.use.config.configData.keepMeSignedIn)
			{
				this.rememberMe.GetComponent<MaterialCheckbox>().toggleOnLabel = "Keep Me Signed In";
				this.rememberMe.GetComponent<MaterialCheckbox>().toggleOffLabel = "Keep Me Signed In";
				this.rememberMe.gameObject.SetActive(true);

				if (LSDModel.use.hasSecureUserData)
				{
					this.emailInput.text = LSDModel.use.secureUserData.username;
				}
				else
				{
					this.emailInput.text = string.Empty;
				}//if
				this.passwordInput.text = string.Empty;
			}
			else if (SecurityController_Desktop.use.config.configData.rememberMe)
			{
				this.rememberMe.GetComponent<MaterialCheckbox>().toggleOnLabel = "Remember Me";
				this.rememberMe.GetComponent<MaterialCheckbox>().toggleOffLabel = "Remember Me";
				this.rememberMe.gameObject.SetActive(true);

				if (LSDModel.use.hasSecureUserData)
				{
					this.emailInput.text = LSDModel.use.secureUserData.username;
				}
				else
				{
					this.emailInput.text = string.Empty;
				}//if
				this.passwordInput.text = string.Empty;
			}
			else
			{
				// With neither option set, the toggle is hidden and both fields start empty.
				this.rememberMe.gameObject.SetActive(false);
				this.emailInput.text = string.Empty;
				this.passwordInput.text = string.Empty;
			}//if
		}//SetupLoginGUI

	}//SecurityView_UserPanel_Login
}//namespace VELLANEX.Security
