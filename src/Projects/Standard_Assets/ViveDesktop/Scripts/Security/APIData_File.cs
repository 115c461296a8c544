using System;

namespace VELLANEX.Security
{
    /// <summary>A cloud session file (same names as CAFile); the session itself is the S3 object S3Name.</summary>
    [Serializable]
    public class APIData_File
    {
        public int Id;
        public string Title;
        public string Description;
        public string Thumbnail;
        public string S3Name;
        public int IsPublic;
        public string UpdateDateTime;
    }
}
