/*
 * Builds and posts the "ReturnSeat" form request with the session credentials, user key ID,
 * activation time and return token, plus a device ID when one is given.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_ReturnSeat : APIService<APIData_Base>
    {
        private const string _actionName = "ReturnSeat";

        public APIService_ReturnSeat()
        {
        }

        public void Init(string sessionID, string sessionToken, string userKeyID, string activationDateTime, string returnToken, string deviceID = "")
        {
            AttachTestScript(_actionName);

            //----------------------------------------------
            //At this point, everything seems to be ready.
            //Now the only thing to do is to actually make the request.

            if (SecurityController_Desktop.use.verbose)
            {
                // Both the session token and the return token are logged as "<hidden>"; the other
                // values are logged as passed.
                Debug.Log(string.Format(
                    "[APIService_ActivateSeat] Activating Seat. Headers:\nSession ID: {0},\nSession Token: {1}\nuserKeyID: {2}\nActivation Date Time: {3}\nReturn Token: {4}\nDevice ID: {5}",
                    sessionID,
                    "<hidden>",
                    userKeyID,
                    activationDateTime,
                    "<hidden>",
                    deviceID));
            }

            AddFormData("action", _actionName);
            AddFormData("SessionId", sessionID);
            AddFormData("SessionToken", sessionToken);
            AddFormData("UserKeyId", userKeyID);
            AddFormData("ActivationDateTime", activationDateTime);
            AddFormData("ReturnToken", returnToken);

            // With the default empty deviceID, or null, the DeviceId field is left out of the form
            // rather than sent blank.
            if (!string.IsNullOrEmpty(deviceID))
            {
                AddFormData("DeviceId", deviceID);
            }
            // Runs after every AddFormData call so the optional field is included when present.
            Post();
        }
    }
}
