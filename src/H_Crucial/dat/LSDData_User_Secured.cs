/*
 * Serializable pair of username and password strings with no behavior of its own.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    [System.Serializable]
    public class LSDData_User_Secured
    {
        public string username;
        public string password;
    }

}
