using System;

namespace VELLANEX.Security
{
    /// <summary>A cloud session folder with its files (same names as CAFolder).</summary>
    [Serializable]
    public class APIData_Folder
    {
        public int Id;
        public int UserId;
        public string Name;
        public int IsPublic;
        public string UpdateDateTime;
        public string UniqueId;
        public APIData_File[] Files;
    }
}
