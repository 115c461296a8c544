/*
 * Posts the InitMachine action with just the device name. No session or user is sent, and the
 * device ID comes back in APIData_InitMachine.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class APIService_InitMachine : APIService<APIData_InitMachine>
    {
        private const string _actionName = "InitMachine";

        public APIService_InitMachine()
        {
        }

        public void Init(string deviceName)
        {
            AttachTestScript(_actionName);

            if (SecurityController_Desktop.use.verbose)
            {
                Debug.Log(string.Format("[APIService_InitMachine] Requesting device ID. Headers:\nDevice Name: {0}",
                    deviceName));
            }

            AddFormData("action", _actionName);
            // The name is sent exactly as passed in.
            AddFormData("DeviceName", deviceName);
            Post();
        }
    }
}
