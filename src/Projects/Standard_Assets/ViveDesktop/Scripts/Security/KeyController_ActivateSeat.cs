/*
 * Runs the seat-activation flow for one key at a time: ClickActivateSeat refuses while a flow is
 * running or no user is authorized, opens a service dialog, and first gets a device ID through an
 * InitMachine request if LSDModel has none. ActivateSeat then posts an ActivateSeat request; on
 * success the key data is completed from the reply, stored in KeyModel and the device data file is
 * written. Each request is a component on this GameObject that its completion handler unsubscribes
 * and destroys, and failures rewire the dialog buttons so Try Again repeats the failed step.
 */
using UnityEngine;
using MaterialUI;


namespace VELLANEX.Security
{
    public class KeyController_ActivateSeat : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; if several instances exist, the last one to wake is the one used.
        /// </summary>
        public static KeyController_ActivateSeat use;

        public APIView_ServiceDialog dialogPrefab;

        /// <summary>
        /// True from ClickActivateSeat until Finish, so clicks during a running flow are ignored.
        /// </summary>
        private bool _isWorking = false;

        private APIView_ServiceDialog _instantiatedDialog;

        /// <summary>
        /// Kept for the whole flow and filled with user ID, activation time and return token on
        /// success.
        /// </summary>
        private KeyData _keyData;

        #region Initialization
        private void Awake()
        {
            use = this;
        }
        #endregion Initialization

        #region Public Methods
        public void ClickActivateSeat(KeyData keyData)
        {
            if (_isWorking)
            {return;}

            // Checked before _isWorking is set, so a refused call leaves the controller free for a
            // later attempt.
            if (!UserModel.use.userIsAuthorized)
            {
                Debug.LogError("[SecurityController_ActivateSeat] Could not activate seat because there is no authorized user");
                return;
            }

            _keyData = keyData;
            _isWorking = true;

            _instantiatedDialog = APIView_ServiceDialog.MakeDialog<APIView_ServiceDialog>(dialogPrefab.gameObject);
            _instantiatedDialog.Initialize();

            // Without a device ID the flow goes through GetDeviceID, which calls ActivateSeat once
            // the new ID is applied.
            if (!LSDModel.use.hasDeviceID)
            {
                GetDeviceID();
            }
            else
            {
                ActivateSeat();
            }
        }
        #endregion Public Methods

        #region Private Methods

        private void ActivateSeat()
        {
            _instantiatedDialog.ShowProgressPanel("Activating seat...");
            // A new request component for each attempt; ActivateSeat_OnComplete destroys it after
            // handling its reply.
            var returnRequest = gameObject.AddComponent<APIService_ActivateSeat>();
            returnRequest.OnComplete += ActivateSeat_OnComplete;
            returnRequest.Init(UserModel.use.sessionID, UserModel.use.sessionToken, _keyData.uniqueId, LSDModel.use.deviceID);
        }

        private void ActivateSeat_OnComplete(APIData_ActivateSeat response, APIService<APIData_ActivateSeat> sender)
        {
            // Status 0 is success; a positive status is a server refusal shown with OK only; a
            // negative status, like the -1 used for transport or JSON failures, offers Try Again
            // and Cancel.
            if (response.Status == 0)
            {
                // Passes false because Finish below calls HideAfterDelay itself.
                _instantiatedDialog.ShowSuccessPanel("Seat activated!", false);
                _keyData.userID = UserModel.use.userID;
                _keyData.activationDateTime = response.ActivationDateTime;
                _keyData.returnToken = response.ReturnToken;
                KeyModel.use.AddHardwareKey(_keyData);
                LSDModel.use.WriteDeviceDataFile();
                Finish();
            }
            else if (response.Status > 0)
            {
                _instantiatedDialog.ShowFailPanel(response.Message, "OK");
                _instantiatedDialog.OnButtonOneClick += ActivateSeat_ClickOK;
            }
            else
            {
                _instantiatedDialog.ShowFailPanel(response.Message, "Try Again", "Cancel");
                _instantiatedDialog.OnButtonOneClick += ActivateSeat_ClickTryAgain;
                _instantiatedDialog.OnButtonTwoClick += ActivateSeat_ClickCancel;
            }
            // Unsubscribes before destroying so the finished request keeps no handler pointing
            // back at this controller.
            sender.OnComplete -= ActivateSeat_OnComplete;
            GameObject.Destroy(sender);
        }

        private void ActivateSeat_ClickCancel()
        {
            // Both handlers are removed together so a later failure that subscribes them again
            // does not stack them and fire twice.
            _instantiatedDialog.OnButtonOneClick -= ActivateSeat_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= ActivateSeat_ClickCancel;
            Finish();
        }

        private void ActivateSeat_ClickTryAgain()
        {
            _instantiatedDialog.OnButtonOneClick -= ActivateSeat_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= ActivateSeat_ClickCancel;
            // Goes straight back to ActivateSeat, reusing the device ID already held by LSDModel.
            ActivateSeat();
        }

        private void ActivateSeat_ClickOK()
        {
            _instantiatedDialog.OnButtonOneClick -= ActivateSeat_ClickOK;
            Finish();
        }

        private void GetDeviceID()
        {
            _instantiatedDialog.ShowProgressPanel("Generating machine id...");
            var initRequest = gameObject.AddComponent<APIService_InitMachine>();
            initRequest.OnComplete += GetDeviceID_OnComplete;
            // SystemInfo.deviceName is sent as the machine name; the InitMachine test simulates a
            // blank name as status 53.
            initRequest.Init(SystemInfo.deviceName);
        }

        private void GetDeviceID_OnComplete(APIData_InitMachine response, APIService<APIData_InitMachine> sender)
        {
            // Unlike the activation reply, any non-zero status here, positive or negative, offers
            // Try Again and Cancel.
            if (response.Status == 0)
            {
                LSDModel.use.ApplyDeviceID(response.DeviceId);
                ActivateSeat();
            }
            else
            {
                _instantiatedDialog.ShowFailPanel(response.Message, "Try Again", "Cancel");
                _instantiatedDialog.OnButtonOneClick += GetDeviceID_ClickTryAgain;
                _instantiatedDialog.OnButtonTwoClick += GetDeviceID_ClickCancel;
            }
            sender.OnComplete -= GetDeviceID_OnComplete;
            GameObject.Destroy(sender);
        }

        private void GetDeviceID_ClickCancel()
        {
            _instantiatedDialog.OnButtonOneClick -= GetDeviceID_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= GetDeviceID_ClickCancel;
            Finish();
        }

        private void GetDeviceID_ClickTryAgain()
        {
            _instantiatedDialog.OnButtonOneClick -= GetDeviceID_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= GetDeviceID_ClickCancel;
            // Repeats only the device-ID step; activation follows on its own once that step
            // succeeds.
            GetDeviceID();
        }

        private void Finish()
        {
            // Because of the null check, a second call only clears _isWorking; the dialog closes
            // no sooner than its minimum display time and the reference is then dropped.
            if (_instantiatedDialog != null)
            {
                _instantiatedDialog.HideAfterDelay();
                _instantiatedDialog = null;
            }
            _isWorking = false;
        }

        #endregion Private Methods
    }
}
