/*
 * Posts the GetUserKeys action with only the session ID and token. The user's keys come back in
 * APIData_GetUserKeys.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_GetUserKeys : APIService<APIData_GetUserKeys>
    {
        private const string _actionName = "GetUserKeys";

        public APIService_GetUserKeys()
        {
        }

        public void Init(string sessionID, string sessionToken)
        {
            AttachTestScript(_actionName);

            if (SecurityController_Desktop.use.verbose)
            {
                // The session token is logged only as a placeholder.
                Debug.Log(string.Format("[APIService_GetUserKeys] Getting user keys. Headers:\nSession ID: {0},\nSession Token: {1}",
                    sessionID,
                    "<hidden>"));
            }

            AddFormData("action", _actionName);
            AddFormData("SessionId", sessionID);
            AddFormData("SessionToken", sessionToken);
            Post();
        }
    }
}
