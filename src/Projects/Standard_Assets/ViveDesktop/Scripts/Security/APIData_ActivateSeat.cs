/*
 * Seat activation reply: activation time and the token ReclaimSeat later sends.
 */
using System;

namespace VELLANEX.Security
{
    [Serializable]
    public class APIData_ActivateSeat : APIData_Base
    {
        public string ActivationDateTime;
        public string ReturnToken;
    }
}
