/*
 * One seat activation of a key: when, which device, reclaim flag.
 */
using System;

namespace VELLANEX.Security
{
    [Serializable]
    public class APIData_Activation
    {
        public string ActivationDateTime;
        public string DeviceId;
        public int ReclaimRequested;
    }
}
