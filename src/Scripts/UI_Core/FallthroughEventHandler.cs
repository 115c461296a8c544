using UnityEngine;
using PelteTo;

// Automatically creates an object with this script and a post input notification.
// Use if you have low priority events that need to process after UI handling,
// or if you don't mind a little jittery response on UI.  Easier than you would
// think to cause problems with timing on a fallthrough handler
namespace PelteTo
{
    public class FallthroughEventHandler : MonoBehaviour
    {
        public static FallthroughEventHandler use
        {
            get
            {
                if (_use == null)
                    Init();
                
                return _use;
            }
        }
        static FallthroughEventHandler _use;

        public static void Init()
        {
            if (_use != null)
                return;

            var go = new GameObject("Fallthrough Event Handler");
            _use = go.AddComponent<FallthroughEventHandler>();

            var notify = go.AddComponent<PostInputNotification>();
            notify.appendMessageWith = "Fallthrough";

            UICamera.fallThrough = go;

            Object.DontDestroyOnLoad(go);
        }
    }
}
