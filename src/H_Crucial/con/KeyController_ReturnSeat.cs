/*
 * Returns a key's seat for the current device. ClickReturnSeat stores the KeyData, opens a
 * progress dialog and sends a return-seat request built from the session, the key's ID, activation
 * time, return token and the device ID. On success the key is removed from KeyModel's hardware
 * keychain and the device data file is written again. On failure the dialog offers either OK alone
 * or Try Again and Cancel, depending on the status. _isWorking blocks overlapping returns until
 * Finish.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class KeyController_ReturnSeat : MonoBehaviour
    {
        public static KeyController_ReturnSeat use;

        public APIView_ServiceDialog dialogPrefab;

        private bool _isWorking = false;
        
        private APIView_ServiceDialog _instantiatedDialog;
        private KeyData _keyData;

        void Awake()
        {
            use = this;
        }

        public void ClickReturnSeat(KeyData keyData)
        {

            if (_isWorking)
            {
                return;
            }

            _keyData = keyData;

            _isWorking = true;
            _instantiatedDialog = APIView_ServiceDialog.MakeDialog<APIView_ServiceDialog>(dialogPrefab.gameObject);
            _instantiatedDialog.Initialize();

            ReturnSeat();
        }

        void ReturnSeat()
        {
            _instantiatedDialog.ShowProgressPanel("Returning seat...");

            APIService_ReturnSeat svc = gameObject.AddComponent<APIService_ReturnSeat>();
            svc.OnFail += ReturnSeat_OnFail;
            svc.OnSuccess += ReturnSeat_OnSuccess;
            svc.Init(UserModel.use.sessionID, UserModel.use.sessionToken, _keyData.uniqueId, _keyData.activationDateTime, _keyData.returnToken, LSDModel.use.deviceID);
        }

        void ReturnSeat_OnSuccess(APIData_Base response, APIService<APIData_Base> sender)
        {
            ReturnSeat_Unload(sender);

            _instantiatedDialog.ShowSuccessPanel("Seat returned!", false);
            // Removal matches this exact instance, so the row disappears from the hardware list
            // only when the KeyData passed in came from the hardware keychain.
            KeyModel.use.RemoveHardwareKey(_keyData);
            LSDModel.use.WriteDeviceDataFile();
            Finish();
        }

        void ReturnSeat_OnFail(APIData_Base response, APIService<APIData_Base> sender)
        {
            // A positive Status offers only OK, which ends the flow; zero or negative offers a
            // retry. For example, Status 3 shows one OK button, while Status -1 shows Try Again
            // and Cancel.
            if (response.Status > 0)
            {
                _instantiatedDialog.ShowFailPanel(response.Message, "OK");
                _instantiatedDialog.OnButtonOneClick += Dialog_ClickOK;
            }
            else
            {
                _instantiatedDialog.ShowFailPanel(response.Message, "Try Again", "Cancel");
                _instantiatedDialog.OnButtonOneClick += Dialog_ClickTryAgain;
                _instantiatedDialog.OnButtonTwoClick += Dialog_ClickCancel;
            }
            ReturnSeat_Unload(sender);
        }

        void ReturnSeat_Unload(APIService<APIData_Base> sender)
        {
            sender.OnFail -= ReturnSeat_OnFail;
            sender.OnSuccess -= ReturnSeat_OnSuccess;
            Destroy(sender);
        }

        void Dialog_ClickCancel()
        {
            _instantiatedDialog.OnButtonOneClick -= Dialog_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= Dialog_ClickCancel;
            Finish();
        }

        void Dialog_ClickTryAgain()
        {
            // The new request is sent before the old fail handlers are removed. The same dialog is
            // reused, so _instantiatedDialog stays set across retries.
            ReturnSeat();
            _instantiatedDialog.OnButtonOneClick -= Dialog_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= Dialog_ClickCancel;
        }

        void Dialog_ClickOK()
        {
            _instantiatedDialog.OnButtonOneClick -= Dialog_ClickOK;
            Finish();
        }

        void Finish()
        {
            if (_instantiatedDialog != null)
            {
                _instantiatedDialog.HideAfterDelay();
                _instantiatedDialog = null;
            }

            _isWorking = false;
        }
    }

}
