/*
 * Editor test component for the "InitMachine" action that can fake a network failure, a JSON
 * failure or a refused blank machine name, using the same status-and-message contract as the other
 * tests.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIServiceTest_InitMachine : APIServiceTest
    {
        private const string _actionName = "InitMachine";

        public enum ErrorToThrow
        {
            None,
            WWWError,
            BlankMachineName,
            JSONFail
        };

        public ErrorToThrow errorToThrow;

        private void Awake()
        {
            // Must be set before OnEnable so the base class registers the component in testLookup.
            actionName = _actionName;
        }

        public override bool ThrowsError()
        {
            return errorToThrow != ErrorToThrow.None;
        }

        public override void GetErrorStatusAndMessage(out int status, out string message)
        {
            status = 0;
            message = string.Empty;
            
            switch (errorToThrow)
            {
                case ErrorToThrow.WWWError:
                    message = "[Testing] WWW Error";
                    status = -1;
                    break;
                
                // The only positive status this test returns; GetDeviceID_OnComplete in
                // KeyController_ActivateSeat shows any non-zero status with Try Again and Cancel.
                case ErrorToThrow.BlankMachineName:
                    status = 53;
                    message = "Invalid device id";
                    break;
                
                case ErrorToThrow.JSONFail:
                    //Cannot actually make JSON broken
                    message = "[Testing] JSON Error";
                    status = -1;
                    break;
                
                default:
                    message = string.Empty;
                    status = 0;
                    break;
            }
        }
    }
}
