/*
 * Runs account registration through a modal dialog. ClickRegisterUser builds the dialog and
 * subscribes to it, and a submit starts a registration service component. The completion handler
 * shows either a success panel or a failure panel with a retry. _isWorking and _instantiatedDialog
 * track the one open dialog, and Finish releases both, whether reached by cancel, cancel after
 * failure or a click on the success panel.
 */
using UnityEngine;

namespace VELLANEX.Security
{
	public class UserController_Register : MonoBehaviour
	{
		public static UserController_Register use;

		public APIView_RegisterAccountDialog dialogPrefab;

		private bool _isWorking;
		private APIView_RegisterAccountDialog _instantiatedDialog;

		private APIView_RegisterAccountDialog.SubmittedData _submittedData;

		void Awake()
		{
			use = this;
		}//Awake

		public void ClickRegisterUser()
		{
			// Further clicks are ignored until Finish clears the flag.
			if(_isWorking == true) return;
			_isWorking = true;

			this._instantiatedDialog = APIView_ServiceDialog.MakeDialog<APIView_RegisterAccountDialog>(dialogPrefab.gameObject);
			this._instantiatedDialog.Initialize();
			this._instantiatedDialog.ShowForm();
			this._instantiatedDialog.OnFormCancel += Dialog_OnFormCancel;
			this._instantiatedDialog.OnFormSubmit += Dialog_OnFormSubmit;
			// A successful registration doesn't close the dialog by itself; it waits for this
			// click, which calls Finish.
			this._instantiatedDialog.OnSuccessClick += Dialog_OnSuccessClick;
		}//ClickRegisterUser

		void Dialog_OnSuccessClick ()
		{
			this.Finish ();
		}//Dialog_OnSuccessClick

		private void Dialog_OnFormSubmit(APIView_RegisterAccountDialog.SubmittedData submittedData)
		{
			this._submittedData = submittedData;

			// A new service component per submit, detached and destroyed by
			// RegisterUser_OnComplete.
			APIService_RegisterAccount service = this.gameObject.AddComponent<APIService_RegisterAccount>();
			service.OnComplete += this.RegisterUser_OnComplete;
			service.Init(submittedData.email, submittedData.password, submittedData.firstName, submittedData.lastName, submittedData.phone);
			this._instantiatedDialog.ShowProgressPanel("Registering user...");
		}//Dialog_OnFormSubmit

		private void Dialog_OnFormCancel ()
		{
			this.Finish ();
		}//Dialog_OnFormCancel

		private void RegisterUser_OnComplete(APIData_RegisterAccount response, APIService<APIData_RegisterAccount> sender)
		{
			if(response.Status == 0)
			{
				// No login happens here; the user has to validate by email and then log in
				// separately.
				this._instantiatedDialog.ShowSuccessPanel("Registered! Check your email to validate and then login", false);
			}
			else
			{
				this._instantiatedDialog.ShowFailPanel(response.Message, "Try Again", "Cancel");
				// Attached only on failure and removed by whichever button is clicked, so repeated
				// failures don't add them twice.
				this._instantiatedDialog.OnButtonOneClick += Dialog_ClickTryAgain;
				this._instantiatedDialog.OnButtonTwoClick += Dialog_ClickCancel;
			}//if
			
			sender.OnComplete -= this.RegisterUser_OnComplete;
			Destroy(sender);
		}//RegisterUser_OnComplete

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
			// The form and success handlers remain attached, so resubmitting repeats the whole
			// flow.
			this._instantiatedDialog.ShowForm ();
		}//Dialog_ClickTryAgain

		/// <summary>
		/// The null check lets Finish run more than once, and clearing _isWorking lets
		/// ClickRegisterUser open a new dialog.
		/// </summary>
		private void Finish()
		{
			if(this._instantiatedDialog != null)
			{
				this._instantiatedDialog.OnFormCancel -= Dialog_OnFormCancel;
				this._instantiatedDialog.OnFormSubmit -= Dialog_OnFormSubmit;
				this._instantiatedDialog.OnSuccessClick -= Dialog_OnSuccessClick;
				this._instantiatedDialog.HideAfterDelay();
				this._instantiatedDialog = null;
			}//if
			this._isWorking = false;
		}//Finish

	}//UserController_Register
}//namespace VELLANEX
