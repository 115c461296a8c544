/*
 * Posts the RegisterAccount action with email, password, names and phone. The reply carries only
 * Status and Message.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_RegisterAccount : APIService<APIData_RegisterAccount>
    {
        private const string _actionName = "RegisterAccount";

        public APIService_RegisterAccount()
        {
        }

        public void Init(string email, string password, string firstName, string lastName, string phone)
        {
            AttachTestScript(_actionName);

            if (SecurityController_Desktop.use.verbose)
            {
                // The password is logged only as a placeholder.
                Debug.Log(string.Format("[APIService_RegisterAccount] Registering account. Headers:\nEmail: {0},\nPassword: {1}\nFirst Name: {2}\nLast Name: {3}\nPhone Number: {4}",
                    email,
                    "<hidden>",
                    firstName,
                    lastName,
                    phone));
            }

            AddFormData("action", _actionName);
            AddFormData("Email", email);
            AddFormData("Password", password);
            AddFormData("FirstName", firstName);
            AddFormData("LastName", lastName);
            // The phone parameter is sent under the form name PhoneNumber.
            AddFormData("PhoneNumber", phone);
            Post();
        }
    }
}
