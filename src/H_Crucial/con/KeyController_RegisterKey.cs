/*
 * Drives key registration from the button click to a refreshed keychain. ClickRegisterKey checks
 * for an authorized user and a device ID, then opens a dialog; submitting its form passes the
 * entered key ID to an assign-key request. On success a second request fetches the user's keys,
 * converts them to KeyData and hands them to KeyModel. Each request runs as a component added to
 * this GameObject and is unsubscribed and destroyed in its own completion handler. The _isWorking
 * flag and the _instantiatedDialog reference are shared by every step, and only Finish resets
 * them.
 */
using UnityEngine;
using VELLANEX.Security;

namespace VELLANEX.Security
{
    public class KeyController_RegisterKey : MonoBehaviour
    {
        public static KeyController_RegisterKey use;

        public APIView_AssignUserKeyDialog dialogPrefab;

        /// <summary>
        /// Set when a dialog opens and cleared only in Finish, so clicks that arrive while a flow
        /// is running are ignored.
        /// </summary>
        private bool _isWorking = false;
        private enum State
        {
            registerKey,
            getUserKeys
        }

        private APIView_AssignUserKeyDialog _instantiatedDialog;

        private string _keyUniqueID;

        private State state;

        void Awake()
        {
            use = this;
        }

        public void ClickRegisterKey()
        {
            
            if (_isWorking)
            {
                return;
            }

            if (!UserModel.use.userIsAuthorized)
            {
                Debug.LogError("[KeyController_RegisterKey] Could not register key because there is no authorized user");
                return;
            }
            if (!LSDModel.use.hasDeviceID)
            {
                Debug.LogError("[KeyController_RegisterKey] Could not register key because there is no device ID");
                return;
            }

            // The flag is raised before the dialog exists. The form events are wired once and stay
            // wired while the dialog lives, so a Try Again that shows the form again leads back
            // into Dialog_OnFormSubmit.
            _isWorking = true;
            _instantiatedDialog = APIView_ServiceDialog.MakeDialog<APIView_AssignUserKeyDialog>(dialogPrefab.gameObject);
            _instantiatedDialog.Initialize();
            _instantiatedDialog.ShowForm();
            _instantiatedDialog.OnFormCancel += Dialog_OnFormCancel;
            _instantiatedDialog.OnFormSubmit += Dialog_OnFormSubmit;
        }

        void SubmitRegisterKey()
        {
            APIService_AssignUserKey svc = gameObject.AddComponent<APIService_AssignUserKey>();
            svc.OnComplete += RegisterKey_OnComplete;
            // Uses the key ID stored by Dialog_OnFormSubmit, together with the current session and
            // email from UserModel.
            svc.Init(UserModel.use.sessionID, UserModel.use.sessionToken, _keyUniqueID, UserModel.use.email);
            _instantiatedDialog.ShowProgressPanel("Registering key...");
        }

        void RegisterKey_OnComplete(APIData_Base response, APIService<APIData_Base> sender)
        {
            // A Status of 0 counts as success and moves straight on to fetching the keychain. Any
            // other value offers Try Again, which shows the form again, or Cancel.
            if (response.Status == 0)
            {
                GetUserKeys();
            }
            else
            {
                _instantiatedDialog.ShowFailPanel(response.Message, "Try Again", "Cancel");
                _instantiatedDialog.OnButtonOneClick += RegisterKey_ClickTryAgain;
                _instantiatedDialog.OnButtonTwoClick += RegisterKey_ClickCancel;
            }

            // Runs for both outcomes, so each request component is detached and removed once its
            // answer arrives; a retry adds a fresh one.
            sender.OnComplete -= RegisterKey_OnComplete;
            Destroy(sender);
        }

        void RegisterKey_ClickCancel()
        {
            // Both fail-panel handlers are removed before acting, so a later fail panel does not
            // fire old handlers alongside its new ones.
            _instantiatedDialog.OnButtonOneClick -= RegisterKey_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= RegisterKey_ClickCancel;
            Finish();
        }

        void RegisterKey_ClickTryAgain()
        {
            _instantiatedDialog.OnButtonOneClick -= RegisterKey_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= RegisterKey_ClickCancel;
            _instantiatedDialog.ShowForm();
        }

        void GetUserKeys()
        {
            _instantiatedDialog.ShowProgressPanel("Getting user's keychain...");
            APIService_GetUserKeys svc = gameObject.AddComponent<APIService_GetUserKeys>();
            svc.OnComplete += GetUserKeys_OnComplete;
            svc.Init(UserModel.use.sessionID, UserModel.use.sessionToken);
        }

        void GetUserKeys_OnComplete(APIData_GetUserKeys response, APIService<APIData_GetUserKeys> sender)
        {
            if (response.Status == 0)
            {
                // Each APIData_Key becomes a new KeyData instance, so list views keyed by instance
                // replace all their user-key rows.
                System.Collections.Generic.List<KeyData> keychainList = new System.Collections.Generic.List<KeyData>();
                foreach (APIData_Key key in response.UserKeys)
                {
                    keychainList.Add(new KeyData(key));
                }
                KeyModel.use.SetUserKeychain(keychainList);                
                // Finish runs right after the success panel, so the dialog hides after its delay
                // and the busy flag is cleared for the next click.
                _instantiatedDialog.ShowSuccessPanel("Key registered!", false);
                Finish();
            }
            else
            {                
                _instantiatedDialog.ShowFailPanel(response.Message, "Try Again", "Cancel");
                _instantiatedDialog.OnButtonOneClick += GetUserKeys_ClickTryAgain;
                _instantiatedDialog.OnButtonTwoClick += GetUserKeys_ClickCancel;
            }

            sender.OnComplete -= GetUserKeys_OnComplete;
            Destroy(sender);
        }

        void GetUserKeys_ClickCancel()
        {
            _instantiatedDialog.OnButtonOneClick -= GetUserKeys_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= GetUserKeys_ClickCancel;
            Finish();
        }

        void GetUserKeys_ClickTryAgain()
        {
            _instantiatedDialog.OnButtonOneClick -= GetUserKeys_ClickTryAgain;
            _instantiatedDialog.OnButtonTwoClick -= GetUserKeys_ClickCancel;
            // Retries only the keychain fetch; the key is not sent for registration again.
            GetUserKeys();
        }

        void Dialog_OnFormSubmit(string keyID)
        {
            _keyUniqueID = keyID;
            SubmitRegisterKey();
        }

        void Dialog_OnFormCancel()
        {
            Finish();
        }

        /// <summary>
        /// Shared exit for the success, cancel and failure paths. It hides the dialog after its
        /// delay, drops the reference and clears the busy flag; because of the null check, a second
        /// call only resets the flag.
        /// </summary>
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
