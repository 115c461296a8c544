/*
 * Serializable record pairing a device ID and time strings with a MAC list and an array of full
 * KeyData entries.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    [System.Serializable]
    public class LSDData_Device_Secured
    {
        public string deviceID;
        public string lastWrite;
        public string[] MACs;
        public KeyData[] localKeys;

        public string lastCheckin;

    }
}
