/*
 * Posts the ActivateSeat action with the session ID and token, the key's unique ID and the device
 * ID. Post only starts the coroutine, and the APIData_ActivateSeat reply arrives through the base
 * class events.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_ActivateSeat : APIService<APIData_ActivateSeat>
    {
        private const string _actionName = "ActivateSeat";

        public APIService_ActivateSeat()
        {
        }

        public void Init(string sessionID, string sessionToken, string keyUniqueID, string deviceID)
        {
            // The test script is attached before the form is built, so an editor test can replace
            // the request.
            AttachTestScript(_actionName);

            if (SecurityController_Desktop.use.verbose)
            {
                // The session token is logged as a placeholder, never as its value.
                Debug.Log(string.Format("[APIService_ActivateSeat] Activating Seat. Headers:\nSession ID: {0},\nSession Token: {1}\nUser Key ID: {2}\nDevice ID: {3}",
                    sessionID,
                    "<hidden>",
                    keyUniqueID,
                    deviceID));
            }

            AddFormData("action", _actionName);
            AddFormData("SessionId", sessionID);
            AddFormData("SessionToken", sessionToken);
            // The key's unique ID is sent under the form name UserKeyId.
            AddFormData("UserKeyId", keyUniqueID);
            AddFormData("DeviceId", deviceID);
            Post();
        }
    }
}
