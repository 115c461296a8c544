/*
 * Singleton component on the shared spawned root that holds the zSpace core and reports whether
 * stereo is on. The use accessor creates it lazily but returns null while the root does not exist.
 * Awake and OnDestroy keep the static field pointing at the live instance. zsCore is found by a
 * scene search for zSpace and cleared for desktop, and isVR is false whenever it is null.
 */
using UnityEngine;
using zSpace.Core;


namespace PelteTo
{
    /// <summary>
    /// CyberDisplay - A singleton for managing a few more specific display properties. Similar to Unity's Screen class.
    /// </summary>

    public class CyberDisplay : SpawnedSingleton
    {
        static CyberDisplay _use;
        public static CyberDisplay use
        {
            get
            {
                // Unity's overloaded test also counts a destroyed instance as missing, so a new
                // one is added.
                if (!_use)
                {
                    if (SpawnedSingleton.rootGO == null)
                        return null;
                    else
                        _use = SpawnedSingleton.rootGO.AddComponent<CyberDisplay>();
                }
                return _use;
            }
        }

        public static void Init()
        {
            if (_use != null)
                return;
            else
                _use = SpawnedSingleton.rootGO.AddComponent<CyberDisplay>();
        }

        public bool isVR
        {
            get
            {
                if (zsCore == null)
                    return false;
                else
                    return zsCore.IsStereoEnabled();
            }
        }

        public ZCore zsCore { get; set; }

        void Awake()
        {
            // Awake runs inside AddComponent, so _use is already set when the accessor assigns it.
            // An instance added any other way also registers itself.
            _use = this;
        }

        void Start()
        {
        }

        void HandleOnzSpaceFlagChange(bool isZSpace)
        {
            if (isZSpace)
                SetupForZSpace();
            else
                SetupForDesktop();
        }

        void SetupForDesktop()
        {
            zsCore = null;
            Debug.Log("Desktop!");
        }

        void SetupForZSpace()
        {
            // FindObjectOfType returns a ZCore from the scene, or null if there is none, in which
            // case isVR reports false.
            zsCore = FindObjectOfType(typeof(ZCore)) as ZCore;
            Debug.Log("zSpace!");
        }

        void OnDestroy()
        {
            _use = null;
        }
    }
}
