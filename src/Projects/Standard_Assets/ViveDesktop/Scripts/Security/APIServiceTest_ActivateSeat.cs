/*
 * Editor test component for the "ActivateSeat" action: picking an ErrorToThrow in the Inspector
 * makes ThrowsError report true, and GetErrorStatusAndMessage hands back a canned status code and
 * "[Testing]" message in place of a server reply.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIServiceTest_ActivateSeat : APIServiceTest
    {
        private const string _actionName = "ActivateSeat";

        /// <summary>
        /// Each value other than None selects one case in GetErrorStatusAndMessage; None is the
        /// field's default value, so a freshly added component simulates no error.
        /// </summary>
        public enum ErrorToThrow
        {
            None,
            WWWError,
            JSONFail,
            MaxSeatsExceeded,
            Expired,
            NeedAuthentication,
            KeyNotFound,
            InvalidEmail,
            KeyNotAssigned,
            KeyIsUsed
        };

        public ErrorToThrow errorToThrow;

        private void Awake()
        {
            // Set here because OnEnable in the base class registers the component in testLookup
            // only when this name is non-empty.
            actionName = _actionName;
        }

        public override bool ThrowsError()
        {
            return errorToThrow != ErrorToThrow.None;
        }

        public override void GetErrorStatusAndMessage(out int status, out string message)
        {
            // Both out parameters must be assigned on every path; these defaults give status 0 and
            // an empty message.
            status = 0;
            message = string.Empty;
            
            switch (errorToThrow)
            {
                // Transport-style failures use -1, and KeyController_ActivateSeat treats a
                // negative status as retryable, offering Try Again and Cancel.
                case ErrorToThrow.WWWError:
                    message = "[Testing] WWW Error";
                    status = -1;
                    break;
                
                case ErrorToThrow.JSONFail:
                    //Cannot actually make JSON broken
                    message = "[Testing] JSON Error";
                    status = -1;
                    break;
                
                // The positive codes from here on mimic server-side refusals, which
                // KeyController_ActivateSeat shows with a single OK button.
                case ErrorToThrow.MaxSeatsExceeded:
                    message = "[Testing] Maximum seats exceeded";
                    status = 4;
                    break;
                
                case ErrorToThrow.Expired:
                    message = "[Testing] License expired";
                    status = 5;
                    break;
                
                case ErrorToThrow.NeedAuthentication:
                    message = "[Testing] Session expired. Please login";
                    status = 10;
                    break;
                
                case ErrorToThrow.KeyNotFound:
                    message = "[Testing] Invalid User Key Id";
                    status = 27;
                    break;
                
                case ErrorToThrow.InvalidEmail:
                    message = "[Testing] User Id not found.";
                    status = 34;
                    break;
                
                case ErrorToThrow.KeyNotAssigned:
                    message = "[Testing] \tUser key is not assigned.";
                    status = 48;
                    break;
                
                case ErrorToThrow.KeyIsUsed:
                    message = "[Testing] User key already activated.";
                    status = 49;
                    break;
                
                // Reached for None or any value not listed, giving the same status 0 and empty
                // message as the defaults.
                default:
                    message = string.Empty;
                    status = 0;
                    break;
            }
        }
    }
}
