/*
 * GetUserKeys reply: the session user's keys in APIData_Key form.
 */
using System;

namespace VELLANEX.Security
{
    [Serializable]
    public class APIData_GetUserKeys : APIData_Base
    {
        public APIData_Key[] UserKeys;
    }
}
