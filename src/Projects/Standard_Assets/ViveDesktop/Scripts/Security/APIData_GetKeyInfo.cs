using System;

namespace VELLANEX.Security
{
    /// <summary>GetKeyInfo reply: the key's current terms, and whether its seat on this device is to be reclaimed.</summary>
    [Serializable]
    public class APIData_GetKeyInfo : APIData_Base
    {
        public int ReclaimRequested;
        public string UniqueId;
        public string CreateDateTime;
        public string RegisterDateTime;
        public int LicenseKeyId;
        public int KeyTypeId;
        public string KeyTypeName;
        public int HasLimitedNumberOfDays;
        public int LimitedDays;
        public int HasExpirationDate;
        public string ExpirationDateTime;
        public int HasLimitedSeats;
        public int MaxSeats;
        public int HasDomain;
        public int NoLicenseRequired;
    }
}
