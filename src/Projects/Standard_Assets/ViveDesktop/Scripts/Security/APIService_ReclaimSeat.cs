/*
 * Posts the ReclaimSeat action for one seat activation. It names the seat by user ID, key ID,
 * activation time and device ID, and sends the return token from the ActivateSeat reply.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_ReclaimSeat : APIService<APIData_Base>
    {
        private const string _actionName = "ReclaimSeat";

        public APIService_ReclaimSeat()
        {
        }

        public void Init(string userID, string keyUniqueID, string activationDateTime, string returnToken, string deviceID)
        {
            AttachTestScript(_actionName);

            if (SecurityController_Desktop.use.verbose)
            {
                // The return token is logged only as a placeholder.
                Debug.Log(string.Format("[APIService_ReclaimSeat] Reclaiming seat. Headers:\nUser ID: {0},\nUser Key ID: {1}\nActivation Date Time: {2}\nReturn Token: {3}\nDevice ID: {4}",
                    userID,
                    keyUniqueID,
                    activationDateTime,
                    "<hidden>",
                    deviceID));
            }

            AddFormData("action", _actionName);
            // The user ID comes in already as text, unlike GetKeyInfo's integer.
            AddFormData("UserId", userID);
            AddFormData("UserKeyId", keyUniqueID);
            AddFormData("ActivationDateTime", activationDateTime);
            // The token returned when the seat was activated.
            AddFormData("ReturnToken", returnToken);
            AddFormData("DeviceId", deviceID);
            Post();
        }
    }
}
