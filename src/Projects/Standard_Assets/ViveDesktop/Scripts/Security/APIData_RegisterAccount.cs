/*
 * RegisterAccount reply, carrying only the base Status and Message.
 */
using System;

namespace VELLANEX.Security
{
    [Serializable]
    public class APIData_RegisterAccount : APIData_Base
    {
    }
}
