/*
 * Signs in with email and password through the AuthenticateUser2 action. The reply carries the
 * session, the S3 fields and, when requested, the user's keys.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_AuthenticateUser2 : APIService<APIData_AuthenticateUser2>
    {
        private const string _actionName = "AuthenticateUser2";

        public APIService_AuthenticateUser2()
        {
        }

        public void Init(string email, string password, bool includeUserKeys)
        {
            AttachTestScript(_actionName);

            if (SecurityController_Desktop.use.verbose)
            {
                // The password is logged only as a placeholder.
                Debug.Log(string.Format("[APIService_AuthenticateUser2] Authenticating user. Headers:\nEmail: {0},\nPassword: {1}\nInclude User Keys: {2}",
                    email,
                    "<hidden>",
                    includeUserKeys));
            }

            AddFormData("action", _actionName);
            AddFormData("Email", email);
            AddFormData("Password", password);
            // The flag is sent as the string 1 or 0, not true or false.
            AddFormData("IncludeUserKeys", includeUserKeys ? "1" : "0");
            Post();
        }
    }
}
