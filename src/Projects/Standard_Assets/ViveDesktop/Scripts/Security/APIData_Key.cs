using System;

namespace VELLANEX.Security
{
    /// <summary>A user key as the service sends it (same names as CAUserKey, which AWSSession is filled with), with its seat activations.</summary>
    [Serializable]
    public class APIData_Key
    {
        public string UniqueId;
        public string RegisterDateTime;
        public string CreateDateTime;
        public int LicenseKeyId;
        public int KeyTypeId;
        public string KeyTypeName;
        public int HasLimitedNumberOfDays;
        public int LimitedDays;
        public int HasExpirationDate;
        public string ExpirationDateTime;
        public int HasLimitedSeats;
        public int MaxSeats;
        public int AuthenticationRequired;
        public int HasDomain;
        public int NoLicenseRequired;
        public string DomainName;
        public APIData_Activation[] Activations;
    }
}
