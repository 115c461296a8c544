/*
 * Builds and posts the "RequestTrial" form request with product slug, trial slug and session
 * credentials, the reply being typed as APIData_Base.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_RequestTrial : APIService<APIData_Base>
    {
        private const string _actionName = "RequestTrial";

        public APIService_RequestTrial()
        {
        }

        public void Init(string productSlug, string trialSlug, string sessionID, string sessionToken)
        {
            AttachTestScript(_actionName);

            //----------------------------------------------
            //At this point, everything seems to be ready.
            //Now the only thing to do is to actually make the request.

            if (SecurityController_Desktop.use.verbose)
            {
                // The verbose log prints every value except the session token, which appears as
                // "<hidden>".
                Debug.Log(string.Format("[APIService_RequestTrial] Requesting Trial. Headers:\nProduct Slug: {0},\nTrial Slug: {1}\nSession ID: {2}\nSession Token: {3}",
                    productSlug,
                    trialSlug,
                    sessionID,
                    "<hidden>"));
            }
										
            // The action name travels as an ordinary form field next to the four values, and
            // Post() comes last so every field is in the form when it is sent.
            AddFormData("action", _actionName);
            AddFormData("ProductSlug", productSlug);
            AddFormData("TrialSlug", trialSlug);
            AddFormData("SessionId", sessionID);
            AddFormData("SessionToken", sessionToken);
            Post();
        }
    }
}
