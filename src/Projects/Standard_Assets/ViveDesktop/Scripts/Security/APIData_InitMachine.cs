/*
 * InitMachine reply: the device ID returned for the device name sent.
 */
using System;

namespace VELLANEX.Security
{
    [Serializable]
    public class APIData_InitMachine : APIData_Base
    {
        public string DeviceId;
    }
}
