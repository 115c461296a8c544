/*
 * Serializable record of a device ID, a last-write stamp, an iteration count, key strings and a
 * payload string.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    [System.Serializable]
    public class LSDData_Device
    {

        public string deviceID;
        public string lastWrite;
        public int iteration;
        public string[] keys;

        public string payload;
    }

}
