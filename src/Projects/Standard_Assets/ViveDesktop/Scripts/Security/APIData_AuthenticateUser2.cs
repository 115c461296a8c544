using System;

namespace VELLANEX.Security
{
    /// <summary>AuthenticateUser2 reply: the session, the user and the user's keys, with the S3 fields and the cloud folders
    /// (Content) that AWSSession carries.</summary>
    [Serializable]
    public class APIData_AuthenticateUser2 : APIData_Base
    {
        public int UserId;
        public string SessionId;
        public string SessionToken;
        public string Expiration;
        public string FirstName;
        public string LastName;
        public string PhoneNumber;
        public string S3Bucket;
        public string S3Extension;
        public string S3Url;
        public string AccessKeyId;
        public string SecretAccessKey;
        public string FederatedUserId;
        public APIData_Key[] UserKeys;
        public APIData_Content Content;
    }
}
