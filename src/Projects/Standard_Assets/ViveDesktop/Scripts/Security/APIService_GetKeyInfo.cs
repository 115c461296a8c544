/*
 * Posts the GetKeyInfo action for a key's activation on this device. Unlike the session calls, it
 * is identified by user ID, key ID, activation time and device ID, with no session token.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_GetKeyInfo : APIService<APIData_GetKeyInfo>
    {
        private const string _actionName = "GetKeyInfo";

        public APIService_GetKeyInfo()
        {
        }

        public void Init(int userID, string keyUniqueID, string activationDateTime, string deviceID)
        {
            AttachTestScript(_actionName);

            if (SecurityController_Desktop.use.verbose)
            {
                Debug.Log(string.Format("[APIService_GetKeyInfo] Getting key info. Headers:\nUser ID: {0},\nUser Key ID: {1}\nActivation Date Time: {2}\nDevice ID: {3}",
                    userID,
                    keyUniqueID,
                    activationDateTime,
                    deviceID));
            }

            AddFormData("action", _actionName);
            // The integer user ID is sent as its decimal text; ReclaimSeat takes this value
            // already as a string.
            AddFormData("UserId", userID.ToString());
            // The key's unique ID is sent under the form name UserKeyId.
            AddFormData("UserKeyId", keyUniqueID);
            AddFormData("ActivationDateTime", activationDateTime);
            AddFormData("DeviceId", deviceID);
            Post();
        }
    }
}
