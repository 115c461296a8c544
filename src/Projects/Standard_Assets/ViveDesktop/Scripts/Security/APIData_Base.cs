/*
 * Status and Message of every reply; APIService treats Status 0 as success.
 */
using System;

namespace VELLANEX.Security
{
    [Serializable]
    public class APIData_Base
    {
        public int Status;
        public string Message;
    }
}
