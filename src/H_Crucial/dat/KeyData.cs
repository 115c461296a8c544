/*
 * Holds one license key in app form, built from API records: integer 0/1 flags become booleans and
 * date values are parsed with Convert.ToDateTime. ApplyGetKeyInfoData refreshes an existing
 * instance in place. GetDaysLeft computes the remaining days from either the expiration date or
 * the register date plus a day limit. The nested KeyActivations type carries each activation's
 * time, device and reclaim flag.
 */
using UnityEngine;
using System;

namespace VELLANEX.Security
{
    [System.Serializable]
    public class KeyData
    {
        public string uniqueId = string.Empty;
        public int licenseKeyId = -1;
        public DateTime createDateTime;
        public DateTime registerDateTime;
        public int keyTypeId = -1;
        public string keyTypeName = string.Empty;
        public int limitedDays;
        public DateTime expirationDateTime;
        public int maxSeats;
        public bool authenticationRequired;
        public bool hasLimitedNumberOfDays;
        public bool hasExpirationDate;
        public bool hasLimitedSeats;
        public bool hasDomain;
        public bool noLicenseRequired;
        public string domainName = string.Empty;
        public System.Collections.Generic.List<KeyActivations> activations = new System.Collections.Generic.List<KeyActivations>();
        public string activationDateTime;
        public string returnToken;

        public int userID = -1;

        public KeyData()
        {
        }

        public KeyData(APIData_Key apiData)
        {
            this.uniqueId = apiData.UniqueId;
            this.createDateTime = Convert.ToDateTime(apiData.CreateDateTime);
            this.registerDateTime = Convert.ToDateTime(apiData.RegisterDateTime);
            this.licenseKeyId = apiData.LicenseKeyId;
            this.keyTypeId = apiData.KeyTypeId;
            this.keyTypeName = apiData.KeyTypeName;
            this.limitedDays = apiData.LimitedDays;
            // Only the exact value 1 yields true; 0, 2 or -1 all yield false. When the flag is
            // false the expiration date is not parsed and keeps DateTime's default.
            this.hasExpirationDate = apiData.HasExpirationDate == 1 ? true : false;
            if (this.hasExpirationDate)
            {
                this.expirationDateTime = Convert.ToDateTime(apiData.ExpirationDateTime);
            }
            this.maxSeats = apiData.MaxSeats;
            this.authenticationRequired = apiData.AuthenticationRequired == 1 ? true : false;
            this.hasLimitedNumberOfDays = apiData.HasLimitedNumberOfDays == 1 ? true : false;
            this.hasLimitedSeats = apiData.HasLimitedSeats == 1 ? true : false;
            this.hasDomain = apiData.HasDomain == 1 ? true : false;
            this.noLicenseRequired = apiData.NoLicenseRequired == 1 ? true : false;
            this.domainName = apiData.DomainName;

            foreach(APIData_Activation act in apiData.Activations)
            {
                this.activations.Add(new KeyActivations(act));
            }
        }

        /// <summary>
        /// Applies the get key info data.
        /// NOTE: Does not overwrite activation and authentication data, for simplicity.
        /// </summary>
        /// <param name="keyInfo">Key info.</param>
        public void ApplyGetKeyInfoData(APIData_GetKeyInfo keyInfo)
        {
            // Besides the fields named in the summary, domainName, activationDateTime, returnToken
            // and userID also keep their current values.
            this.uniqueId = keyInfo.UniqueId;
            this.createDateTime = Convert.ToDateTime(keyInfo.CreateDateTime);
            this.registerDateTime = Convert.ToDateTime(keyInfo.RegisterDateTime);
            this.licenseKeyId = keyInfo.LicenseKeyId;
            this.keyTypeId = keyInfo.KeyTypeId;
            this.keyTypeName = keyInfo.KeyTypeName;
            this.limitedDays = keyInfo.LimitedDays;
            this.hasExpirationDate = keyInfo.HasExpirationDate == 1 ? true : false;
            if (this.hasExpirationDate)
            {
                // As in the constructor, expirationDateTime is replaced only when the flag is set.
                // If the flag turns false, the old date stays, but GetDaysLeft and the list row
                // both skip it.
                this.expirationDateTime = Convert.ToDateTime(keyInfo.ExpirationDateTime);
            }
            this.maxSeats = keyInfo.MaxSeats;
            this.hasLimitedNumberOfDays = keyInfo.HasLimitedNumberOfDays == 1 ? true : false;
            this.hasLimitedSeats = keyInfo.HasLimitedSeats == 1 ? true : false;
            this.hasDomain = keyInfo.HasDomain == 1 ? true : false;
            this.noLicenseRequired = keyInfo.NoLicenseRequired == 1 ? true : false;


        }

        /// <summary>
        /// The expiration date takes priority over the day limit when both flags are set. With
        /// neither flag the result is 0, which KeyModel's validity check treats as expired. Results
        /// never drop below 0.
        /// </summary>
        public int GetDaysLeft()
        {
            int daysLeft = 0;

            if (hasExpirationDate)
            {
                // With a midnight expiration, expiring tomorrow gives 1 + 1 = 2, expiring today
                // gives 0 + 1 = 1, and expiring yesterday gives -1 + 1 = 0.
                int diff = expirationDateTime.Subtract(DateTime.Today).Days + 1;    // Adding 1 in order to make today last one day.
                if (diff <= 0)
                {
                    diff = 0;
                }
                daysLeft = diff;
            }
            else if (hasLimitedNumberOfDays)
            {
                // The end date is registerDateTime plus limitedDays. A key registered ten days
                // before today at midnight with limitedDays 30 ends twenty days ahead, so the
                // result is 21.
                DateTime keyActivationDatetTime = this.registerDateTime.AddDays((double)limitedDays);
                int diff = keyActivationDatetTime.Subtract(DateTime.Today).Days + 1;    // Adding 1 in order to make today last one day.
                if (diff <= 0)
                {
                    diff = 0;
                }
                daysLeft = diff;
            }
            return daysLeft;
        }


        [System.Serializable]
        public class KeyActivations
        {
            public DateTime activationDateTime;
            public string deviceID;
            public bool reclaimRequested;

            public KeyActivations()
            {
            }

            public KeyActivations(APIData_Activation apiData)
            {
                // A null or empty activation time is not parsed, and activationDateTime keeps
                // DateTime's default.
                if (!string.IsNullOrEmpty(apiData.ActivationDateTime))
                {
                    activationDateTime = Convert.ToDateTime(apiData.ActivationDateTime);
                }
                deviceID = apiData.DeviceId;
                reclaimRequested = apiData.ReclaimRequested == 1 ? true : false;
            }
        }
    }


}
