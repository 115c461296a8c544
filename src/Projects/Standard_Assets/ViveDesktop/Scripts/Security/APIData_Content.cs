using System;

namespace VELLANEX.Security
{
    /// <summary>The account's cloud session folders as a sign-in reply lists them (same names as EvroNo, which AWSSession.Content is filled with).</summary>
    [Serializable]
    public class APIData_Content
    {
        public APIData_Folder[] Folders;
        public APIData_Folder[] Subscriptions;
    }
}
