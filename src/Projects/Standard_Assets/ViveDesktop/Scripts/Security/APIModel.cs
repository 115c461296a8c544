using UnityEngine;

namespace VELLANEX.Security
{
    /// <summary>Which account service the APIService calls post to (set from SecurityController_Desktop.apiToUse).</summary>
    public class APIModel : MonoBehaviour
    {
        public static APIModel use { get; set; }

        public enum Service
        {
            AWS
        }

        public Service service;
    }
}
