/*
 * Posts the AssignUserKey action, which gives a key to the account with the given email. The
 * session ID and token authorize it, and the plain APIData_Base reply reports the result through
 * Status and Message.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_AssignUserKey : APIService<APIData_Base>
    {
        private const string _actionName = "AssignUserKey";

        public APIService_AssignUserKey()
        {
        }

        public void Init(string sessionID, string sessionToken, string keyUniqueID, string email)
        {
            AttachTestScript(_actionName);

            if (SecurityController_Desktop.use.verbose)
            {
                // The session token is logged only as a placeholder.
                Debug.Log(string.Format("[APIService_AssignUserKey] Assigning key. Headers:\nSession ID: {0},\nSession Token: {1}\nUser Key ID: {2}\nEmail: {3}",
                    sessionID,
                    "<hidden>",
                    keyUniqueID,
                    email));
            }

            AddFormData("action", _actionName);
            AddFormData("SessionId", sessionID);
            AddFormData("SessionToken", sessionToken);
            // The key's unique ID is sent under the form name UserKeyId.
            AddFormData("UserKeyId", keyUniqueID);
            AddFormData("Email", email);
            Post();
        }
    }
}
