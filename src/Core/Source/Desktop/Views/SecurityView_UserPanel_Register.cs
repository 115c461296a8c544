/*
 * Drives an inline registration panel whose form, progress, success and failure children are
 * switched so one shows at a time. ClickOnSubmit sends the trimmed fields to a registration
 * service component on this GameObject. RegisterUser_OnComplete shows success or failure, then
 * detaches and destroys that component. Cancel returns to the login panel through the parent
 * SecurityView_UserPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

namespace VELLANEX.Security
{
	public class SecurityView_UserPanel_Register : MonoBehaviour
	{
		public GameObject formPanel;
		public GameObject processPanel;
		public GameObject successPanel;
		public GameObject failPanel;

		public InputField emailInput;
		public InputField passwordInput;
		public InputField firstNameInput;
		public InputField lastNameInput;
		public InputField phoneNumberInput;

		public Text successText;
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

		private string firstName
		{
			get
			{
				return this.firstNameInput.text.Trim();
			}//get
		}//firstName

		private string lastName
		{
			get
			{
				return this.lastNameInput.text.Trim();
			}//get
		}//lastName

		private string phoneNumber
		{
			get
			{
				return this.phoneNumberInput.text.Trim();
			}//get
		}//phoneNumber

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
			this.formPanel.SetActive(true);
			this.processPanel.SetActive(false);
			this.failPanel.SetActive(false);
			this.successPanel.SetActive(false);

			// Unlike the login panel, cancel is always enabled here.
			this.cancelButton.interactable = true;

			this.ValidateForm();
		}//ShowForm

		/// <summary>
		/// Only email and password are required. First name, last name and phone may be blank and
		/// are then sent as empty strings.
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
			APIService_RegisterAccount service = this.gameObject.AddComponent<APIService_RegisterAccount>();
			service.OnComplete += this.RegisterUser_OnComplete;
			service.Init(this.email, this.password, this.firstName, this.lastName, this.phoneNumber);

			this.formPanel.SetActive(false);
			this.processPanel.SetActive(true);
			this.failPanel.SetActive(false);
			this.successPanel.SetActive(false);
		}//ClickOnSubmit

		public void ClickOnCancel()
		{
			this.userPanel.ShowLoginPanel();
		}//ClickOnCancel

		private void RegisterUser_OnComplete(APIData_RegisterAccount response, APIService<APIData_RegisterAccount> sender)
		{
			if (response.Status == 0)
			{
				this.formPanel.SetActive(false);
				this.processPanel.SetActive(false);
				this.failPanel.SetActive(false);
				// The success panel is shown without changing successText and without logging the
				// user in.
				this.successPanel.SetActive(true);
			}
			else
			{
				// The server's message is shown as it came.
				this.failText.text = response.Message;
				this.formPanel.SetActive(false);
				this.processPanel.SetActive(false);
				this.failPanel.SetActive(true);
				this.successPanel.SetActive(false);
			}//if

			// Each reply removes its own service component, so each submit adds a new one.
			sender.OnComplete -= this.RegisterUser_OnComplete;
			Destroy(sender);
		}//RegisterUser_OnComplete

	}//SecurityView_UserPanel_Register
}//namespace VELLANEX.Security
