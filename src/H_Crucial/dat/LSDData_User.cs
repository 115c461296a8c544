/*
 * Serializable record of a username with a last-write stamp, an iteration count and a payload
 * string.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    [System.Serializable]
    public class LSDData_User
    {

        public string lastWrite;
        public string username;
        public int iteration;
        public string payload;
    }

}
