/*
 * Defines a plain serializable user record and a license key record. CAUserKey.DaysLeft computes
 * the remaining days from either an absolute expiry date or a day count from registration, and
 * IsExpired treats exactly zero days left as expired.
 */
using System;

[Serializable()]
public class CAUser
{
    public int UserId;
    public string UserName;
    public string Password;
    public string Email;

    public CAUser()
    {
    }
}

[Serializable()]
public class CAUserKey
{
    public string UniqueId;
    public string RegisterDateTime;
    public string CreateDateTime;
    public int LicenseKeyId;
    public int KeyTypeId;
    public string KeyTypeName;
    public byte HasLimitedNumberOfDays;
    public int LimitedDays;
    public byte HasExpirationDate;
    public string ExpirationDateTime;
    public byte HasLimitedSeats;
    public int MaxSeats;
    public byte AuthenticationRequired;
    public byte HasDomain;
    public byte HasVR;
    public byte NoLicenseRequired;
    public string Value;
    public string DomainName;


    /// <summary>
    /// Returns the number of days left on this key
    /// If there is no expiration date or day limit, returns -1
    /// </summary>
    /// <returns></returns>
    public int DaysLeft()
    {
        int daysLeft = -1;

        // When both flags are 1, the explicit expiration date takes precedence over the day limit.
        if (HasExpirationDate == 1)
        {
            System.DateTime endDate = System.DateTime.Parse(ExpirationDateTime);
            // The +1 counts today: an expiry two days from today at midnight gives 2 + 1 = 3, one
            // ending today gives 1, and any past date clamps to 0.
            int deltaTimeInDays = endDate.Subtract(System.DateTime.Today).Days + 1;
            if (deltaTimeInDays <= 0) deltaTimeInDays = 0;
            daysLeft = deltaTimeInDays;
        }
        else if (HasLimitedNumberOfDays == 1)
        {
            System.DateTime startDate = System.DateTime.Parse(RegisterDateTime);
            // For example, with LimitedDays 30 and registration 30 days ago at midnight, the end
            // date is today, so the result is 0 + 1 = 1.
            System.DateTime endDate = startDate.AddDays(LimitedDays);
            int deltaTimeInDays = endDate.Subtract(System.DateTime.Today).Days + 1;
            if (deltaTimeInDays <= 0) deltaTimeInDays = 0;
            daysLeft = deltaTimeInDays;
        }

        // For one particular key type name, a positive count is reported as -1, the same as no
        // limit. A count of 0 is left unchanged, so such a key can still read as expired.
        if (KeyTypeName == "Zenvilin - Subscription" && daysLeft > 0) daysLeft = -1;

        return daysLeft;
    }

    public bool IsExpired()
    {
        int cachedDaysLeft = DaysLeft();
        // Both -1 (no limit) and any positive count mean not expired.
        if (cachedDaysLeft == 0)
            return true;

        return false;
    }

    public CAUserKey()
    {
    }
}
