/*
 * Runs a login flow through a modal dialog. ClickLogin builds the dialog from the prefab and
 * subscribes to its form events. A submit adds an authentication service component to this
 * GameObject, and the completion handler either stores the session and keys or offers a retry.
 * _isWorking and _instantiatedDialog are shared by these callbacks and cover one dialog at a time.
 * Finish releases both, and form cancel, cancel after a failure and success all end there.
 */
using UnityEngine;

namespace VELLANEX.Security
{
	public class UserController_Login : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it is null until this component wakes, and a later instance replaces an
		/// earlier one.
		/// </summary>
		public static UserController_Login use;

		public APIView_AuthenticateUserDialog dialogPrefab;

		private bool _isWorking;
		private APIView_AuthenticateUserDialog _instantiatedDialog;

		private string _email;
		private string _password;
		private bool _rememberMe;

		void Awake()
		{
			use = this;
		}//Awake

		public void ClickLogin()
		{
			// Clicks are ignored while a dialog is open; only Finish clears the flag again.
			if(_isWorking == true) return;
			_isWorking = true;

			this._instantiatedDialog = APIView_ServiceDialog.MakeDialog<APIView_AuthenticateUserDialog>(dialogPrefab.gameObject);
			this._instantiatedDialog.Initialize();
			this._instantiatedDialog.ShowForm();
			this._instantiatedDialog.OnFormCancel += Dialog_OnFormCancel;
			this._instantiatedDialog.OnFormSubmit += Dialog_OnFormSubmit;
		}//ClickLogin

		private void Dialog_OnFormSubmit (string email, string password, bool rememberMe)
		{
			this._rememberMe = rememberMe;
			this._email = email;
			this._password = password;

			// Each submit gets a new service component, which the completion handler detaches and
			// destroys, so a retry after failure gets its own.
			APIService_AuthenticateUser2 service = this.gameObject.AddComponent<APIService_AuthenticateUser2>();
			service.OnComplete += this.AuthenticateUser_OnComplete;
			service.Init(email, password, true);
			this._instantiatedDialog.ShowProgressPanel("Authenticating user...");
		}//Dialog_OnFormSubmit

		private void Dialog_OnFormCancel ()
		{
			this.Finish ();
		}//Dialog_OnFormCancel

		private void AuthenticateUser_OnComplete(APIData_AuthenticateUser2 response, APIService<APIData_AuthenticateUser2> sender)
		{
			if(response.Status == 0)
			{
				// Keys go to KeyModel before SetAuthorizedUser, so they are already in place when
				// UserModel raises OnUserChange.
				KeyModel.use.SubmitUserKeysDataFromAPI(response.UserKeys);
				UserModel.use.SetAuthorizedUser(response, this._email, this._password);
			
				// When the box is checked, the submitted credentials are written through LSDModel;
				// otherwise any stored user data file is deleted.
				if(this._rememberMe == true)
				{
					LSDModel.use.WriteUserDataFile(this._email, this._password);
				}
				else
				{
					LSDModel.use.DeleteUserDataFile();
				}//if

				this._instantiatedDialog.ShowSuccessPanel("Success!", false);
				this.Finish();
			}
			else
			{
				this._instantiatedDialog.ShowFailPanel(response.Message, "Try Again", "Cancel");
				// These handlers are attached only on failure. Whichever button is clicked removes
				// both, so repeated failures don't stack them.
				this._instantiatedDialog.OnButtonOneClick += Dialog_ClickTryAgain;
				this._instantiatedDialog.OnButtonTwoClick += Dialog_ClickCancel;
			}//if
			
			sender.OnComplete -= this.AuthenticateUser_OnComplete;
			Destroy(sender);
		}//AuthenticateUser_OnComplete

		void Dialog_ClickCancel () 
		{
			this._instantiatedDialog.OnButtonOneClick -= Dialog_ClickTryAgain;
			this._instantiatedDialog.OnButtonTwoClick -= Dialog_ClickCancel;
			this.Finish ();
		}//Dialog_ClickCancel

		void Dialog_ClickTryAgain ()
		{
			this._instantiatedDialog.OnButtonOneClick -= Dialog_ClickTryAgain;
			this._instantiatedDialog.OnButtonTwoClick -= Dialog_ClickCancel;
			// The form handlers stay attached, so a new submit runs the same path again.
			this._instantiatedDialog.ShowForm ();
		}//Dialog_ClickTryAgain

		/// <summary>
		/// Detaches the form handlers, hides the dialog, drops the reference and clears _isWorking.
		/// The null check means a second call leaves the dialog alone and only clears the flag.
		/// </summary>
		private void Finish()
		{
			if(this._instantiatedDialog != null)
			{
				this._instantiatedDialog.OnFormCancel -= Dialog_OnFormCancel;
				this._instantiatedDialog.OnFormSubmit -= Dialog_OnFormSubmit;
				this._instantiatedDialog.HideAfterDelay();
				this._instantiatedDialog = null;
			}//if
			this._isWorking = false;
		}//Finish

	}//UserController_Login
}//namespace VELLANEX
