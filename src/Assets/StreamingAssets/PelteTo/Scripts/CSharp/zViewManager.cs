/*
 * Keeps one zView connection for the app, and manages its mode, for the zSpace hardware platform.
 * Start loads the zView prefab, subscribes to its connection events and to display changes, then
 * sets startupComplete so that queued connect coroutines may run. Connect, Disconnect, Refresh and
 * the two mode setters each read the plugin's current active connection, and each ignores a second
 * call in the same frame by comparing a stored Time.time. Plugin events write the public status
 * field, which DoConnect polls while it has left fullscreen. Each frame, Update works out
 * availableGUI from the connection's supported modes and lets Ctrl+Z toggle the connection.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using ObvoRa;
using zSpace.zView;

namespace PelteTo
{
    //With the new input manager, this class should keep track of whether or not a zView connection has started
    //This manager should reconnect to zView on changes in stereo or rendering type
    public class zViewManager : MonoBehaviour
    {
        /// <summary>
        /// The mode getter maps plugin mode handles onto these values, and NA stands for no plugin,
        /// no active connection or a mode handle that matches neither known mode.
        /// </summary>
        public enum Mode
        {
            standard,
            augmented,
            NA
        }

        /// <summary>
        /// The UI choice that CheckForAugmentedAvailability and Disconnect publish through
        /// availableGUI.
        /// </summary>
        public enum AvailableGUIMode
        {
            none,
            standard,
            standardNoAugmented,
            standardAndAugmented
        }

        /// <summary>
        /// DoConnect sets waiting when it leaves fullscreen, OnConnectionModeActive sets success
        /// and OnConnectionError sets error.
        /// </summary>
        public enum zViewConnectionStatus
        {
            none,
            waiting,
            success,
            error
        }

        private zSpace.zView.ZView _zView = null;
        /// <summary>
        /// Shared by DoConnect, Disconnect and Refresh. Time.time stays the same within a frame, so
        /// after one of them runs, any other in that frame returns early: a Disconnect at t=12.5
        /// followed by a Connect in the same frame gives no reconnect.
        /// </summary>
        private float lastZViewConnectionTime = 0;
        /// <summary>
        /// The same once-per-frame guard, shared by SetZViewModeAugmented and SetZViewModeStandard.
        /// </summary>
        private float lastZViewModeTime = 0;
        private AvailableGUIMode _availableGUI = AvailableGUIMode.none;
        private bool startupComplete = false;
        private static zViewManager _use = null;

        public event System.Action OnChange;

        /// <summary>
        /// Creates the manager on first access by adding it to the VRController's GameObject. It
        /// returns null once the quit notification has set ApplicationShuttingDown, or when there
        /// is no VRController, so callers must check for null.
        /// </summary>
        public static zViewManager use
        {
            get
            {
                if (_use == null)
                {
                    if (ApplicationShuttingDown || VRController.use == null)
                    {
                        return null;
                    }
                    _use = VRController.use.gameObject.AddComponent<zViewManager>();
                }
                return _use;
            }
        }

        public Mode mode
        {
            get
            {
                if (!zViewIsAvailable)
                {
                    return Mode.NA;
                }

                // A zero pointer means no viewer is connected.
                System.IntPtr currentActiveConnection = _zView.GetCurrentActiveConnection();
                if (currentActiveConnection == System.IntPtr.Zero)
                {
                    return Mode.NA;
                }

                System.IntPtr currentMode = _zView.GetConnectionMode(currentActiveConnection);
                if (currentMode == _zView.GetStandardMode())
                {
                    return Mode.standard;
                }
                else if (currentMode == _zView.GetAugmentedRealityMode())
                {
                    return Mode.augmented;
                }
                else
                {
                    return Mode.NA;
                }
            }
        }

        public AvailableGUIMode availableGUI
        {
            get
            {
                return _availableGUI;
            }
            set
            {
                // The equality check means OnChange fires only on a real change, which matters
                // because Update assigns this property every frame.
                if (_availableGUI == value)
                {
                    return;
                }
                _availableGUI = value;
                if (OnChange != null)
                {
                    OnChange();
                }
            }
        }

        public zViewConnectionStatus status = zViewConnectionStatus.none;


        public bool zViewIsAvailable
        {
            get
            {
                // False until Start has created _zView, and false on any other hardware platform.
                if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace && _zView != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike zViewIsAvailable, this does not check the hardware platform, only whether the
        /// plugin reports a nonzero active connection.
        /// </summary>
        public bool isConnected
        {
            get
            {
                if (_zView != null)
                {
                    System.IntPtr currentActiveConnection = _zView.GetCurrentActiveConnection();
                    if (currentActiveConnection != System.IntPtr.Zero)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
        }


        //--//

        public void ToggleZViewMode()
        {
            // When mode is NA, neither branch runs and nothing happens.
            if (mode == Mode.augmented)
            {
                Debug.Log("zViewManager - ToggleZViewMode: setting to Standard");
                SetZViewModeStandard();
            }
            else if (mode == Mode.standard)
            {
                Debug.Log("zViewManager - ToggleZViewMode: setting to Augmented");
                SetZViewModeAugmented();
            }
        }

        public void SetZViewModeAugmented()
        {
            if (!zViewIsAvailable)
            {
                return;
            }
            if (mode == Mode.augmented)
            {
                return; //already in augmented mode
            }
            // Only the first mode change per frame goes through, so a toggle and a direct set in
            // the same frame cannot undo each other.
            if (lastZViewModeTime != Time.time)
            {
                lastZViewModeTime = Time.time;
            }
            else
            {
                return;
            }

            System.IntPtr currentActiveConnection = _zView.GetCurrentActiveConnection();
            if (currentActiveConnection == System.IntPtr.Zero)
            {
                Debug.LogWarning("Trying to set Augmented Mode, but not connection found");
                return;
            }
            // Switching needs a connection state of NoMode, ModeActive or ModePaused, and the
            // target mode must be listed as Available for this connection.
            if (isModeSwitchEnabled() && IsModeAvailable(currentActiveConnection, _zView.GetAugmentedRealityMode()))
            {
                _zView.SetConnectionMode(currentActiveConnection, _zView.GetAugmentedRealityMode());
            }
            else
            {
                Debug.LogWarning("Mode switching not enabled or augmented mode is not available");
            }
        }

        public void SetZViewModeStandard()
        {
            if (!zViewIsAvailable)
            {
                return;
            }
            if (mode == Mode.standard)
            {
                return; //already in standard mode
            }
            if (lastZViewModeTime != Time.time)
            {
                lastZViewModeTime = Time.time;
            }
            else
            {
                return;
            }

            System.IntPtr currentActiveConnection = _zView.GetCurrentActiveConnection();
            if (currentActiveConnection == System.IntPtr.Zero)
            {
                Debug.LogWarning("Trying to set Standard Mode, but not connection found");
                return;
            }
            if (isModeSwitchEnabled() && IsModeAvailable(currentActiveConnection, _zView.GetStandardMode()))
            {
                _zView.SetConnectionMode(currentActiveConnection, _zView.GetStandardMode());
            }
            else
            {
                Debug.LogWarning("Mode switching not enabled or standard mode is not available");
            }
        }

        /// <summary>
        /// Flips the connection and saves the new choice, 1 or 0, to PlayerPrefs and to the file
        /// that CheckForStoredEnable reads. The value is saved even if Connect or Disconnect
        /// returns early. A failed file write is only logged.
        /// </summary>
        public void ToggleZViewConnection()
        {
            if (_zView == null)
            {
                return;
            }
            System.IntPtr currentActiveConnection = _zView.GetCurrentActiveConnection();
            if (currentActiveConnection != System.IntPtr.Zero)
            {
                Disconnect();
                PlayerPrefs.SetInt("CA_ZViewEnabled", 0);
                try
                {
                    Utilities.SerializeToFile<int>(0, "C:\\ProgramData\\QuareRa\\CA_ZViewEnabled.txt");
                }
                catch (System.IO.IOException e)
                {
                    Debug.LogWarning("Caught IO exception when trying to write CA_ZViewEnabled.txt: " + e.Message.ToString());
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("Caught exception when trying to write CA_ZViewEnabled.txt: " + e.Message.ToString());
                }
            }
            else
            {
                Connect();
                PlayerPrefs.SetInt("CA_ZViewEnabled", 1);
                try
                {
                    Utilities.SerializeToFile<int>(1, "C:\\ProgramData\\QuareRa\\CA_ZViewEnabled.txt");
                }
                catch (System.IO.IOException e)
                {
                    Debug.LogWarning("Caught IO exception when trying to write CA_ZViewEnabled.txt: " + e.Message.ToString());
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("Caught exception when trying to write CA_ZViewEnabled.txt: " + e.Message.ToString());
                }
            }
        }


        /// <summary>
        /// Connects once if the config default is set, and once more if the stored flag is 1. A
        /// missing file counts as 1. When both start coroutines, the second DoConnect in that frame
        /// is dropped by the connection-time guard.
        /// </summary>
        public void CheckForStoredEnable()
        {
            Debug.Log("zViewManager - checking if zview should auto enable");
            if (AdditionalPlayerConfig.use.currentConfig.zSpaceDefault)
            {
                Debug.Log("zViewManager - auto enabling");
                StartCoroutine(WaitThenConnect());
            }
            int enabled = 1;
            if (File.Exists("C:\\ProgramData\\QuareRa\\CA_ZViewEnabled.txt"))
            {
                enabled = Utilities.DeserializeFromFile<int>("C:\\ProgramData\\QuareRa\\CA_ZViewEnabled.txt");
            }
            if (enabled == 1)
            {
                Debug.Log("zViewManager - auto enabling");
                StartCoroutine(WaitThenConnect());
            }
        }

        /// <summary>
        /// Can be started before Start: it checks once per frame until Start sets startupComplete,
        /// and only then connects.
        /// </summary>
        private IEnumerator WaitThenConnect()
        {
            while (!startupComplete) //see key comments on startup order in zViewManager.Start()
            {
                yield return null;
            }
            Connect();
        }

        /// <summary>
        /// Returns at once. The connection is made over later frames by the DoConnect coroutine.
        /// </summary>
        public void Connect()
        {
            StartCoroutine(DoConnect());
        }

        private IEnumerator DoConnect()
        {
            if (_zView == null && _zView==null)
            {
                yield break;
            }
            // The shared per-frame guard: a Disconnect or Refresh earlier in this frame cancels
            // this connect.
            if (lastZViewConnectionTime != Time.time)
            {
                lastZViewConnectionTime = Time.time;
            }
            else
            {
                yield break;
            }
            if (!AuthorizeApplication.use.isAuthorizedForZSpace)
            {
                Debug.Log("not authorized to run zView yet");
                yield break;
            }
            bool setWindowedTemporarily = false;
            // A fullscreen window that is not forced windowed is made windowed for the connection,
            // and status is set to waiting. Yielding one frame lets the display change apply
            // before the connect call.
            if (!DisplayManager.use.isAlwaysWindowed && DisplayManager.use.isFullscreen)
            {
                setWindowedTemporarily = true;
                DisplayManager.use.ToggleFullscreen();
                status = zViewConnectionStatus.waiting;
                yield return null;
            }
            // Restarts the four-second delay before augmented mode is reported as unavailable.
            augmentedWarningTimer = 0;
            System.IntPtr connection = _zView.GetCurrentActiveConnection();
            if (connection == System.IntPtr.Zero)
            {
                _zView.ConnectToDefaultViewer();                
            }
            else
            {
                Debug.LogWarning("Trying to connect, but current connection is not zero");
            }
            if (setWindowedTemporarily)
            {
                // Loops on both waiting and error, so it ends only when OnConnectionModeActive
                // sets success, and fullscreen is not restored before then.
                while (status == zViewConnectionStatus.waiting || status == zViewConnectionStatus.error)
                {
                    yield return null;
                }
                //this is crucial if you need to switch back to fullscreen immediately after starting the connection
                //we don't want to do that since it is buggy
                yield return null;
                // Returns to fullscreen one frame after success, as the comments above require.
                DisplayManager.use.ToggleFullscreen();
            }
        }

        public void Disconnect()
        {
            if (_zView == null)
            {
                return;
            }
            // Shares lastZViewConnectionTime with DoConnect and Refresh, so only one connect or
            // disconnect happens per frame.
            if (lastZViewConnectionTime != Time.time)
            {
                lastZViewConnectionTime = Time.time;
            }
            else
            {
                return;
            }
            System.IntPtr currentActiveConnection = _zView.GetCurrentActiveConnection();
            if (currentActiveConnection != System.IntPtr.Zero)
            {
                // Closes with the ExitApplication action and the UserRequested reason; these show
                // up again in OnConnectionClosed's log.
                _zView.CloseConnection(currentActiveConnection, zSpace.zView.ZView.ConnectionCloseAction.ExitApplication, zSpace.zView.ZView.ConnectionCloseReason.UserRequested, string.Empty);
            }
            else
            {
                //nothing
            }
            // Restarts the availability delay and clears the GUI mode, which raises OnChange if it
            // was not none.
            augmentedWarningTimer = 0;
            availableGUI = AvailableGUIMode.none;
        }

        public void Refresh()
        {
            // Reconnects only an existing connection, and only on the zSpace platform with zSpace
            // authorization. It shares the per-frame connection guard with DoConnect and
            // Disconnect.
            if (AuthorizeApplication.use.isAuthorizedForZSpace && ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace && isConnected)
            {
                Debug.Log("Attempting to refresh zView connection by reconnecting");
                if (lastZViewConnectionTime != Time.time)
                {
                    lastZViewConnectionTime = Time.time;
                    _zView.ConnectToDefaultViewer();                    
                }
            }
        }

        #region zView_Events

        /// <summary>
        /// Raises OnChange so that listeners read the connection state again once a viewer accepts.
        /// </summary>
        private void OnConnectionAccepted(zSpace.zView.ZView sender, System.IntPtr connection)
        {
            // Get the node name and status from the plugin
            string nodeName = sender.GetConnectedNodeName(connection);
            string nodeStatus = sender.GetConnectedNodeStatus(connection);

            // Write the node name and status to the Unity console
            Debug.Log(string.Format("<color=green>Connection Accepted: {0} ({1})</color>", nodeName, nodeStatus));

            if (OnChange != null)
            {
                OnChange();
            }
        }
        
        /// <summary>
        /// Only logs. Mode changes reach the UI through the mode getter and Update.
        /// </summary>
        private void OnConnectionModeSwitched(zSpace.zView.ZView sender, System.IntPtr connection)
        {
            // Get the connection mode from the plugin
            System.IntPtr connectionMode = sender.GetConnectionMode(connection);
            string modeName = "None";
            if (connectionMode == sender.GetStandardMode())
            {
                modeName = "Standard";
            }
            else if (connectionMode == sender.GetAugmentedRealityMode())
            {
                 modeName = "Augmented Reality";
            }
            // Write the Mode to the Unity console
            Debug.Log(string.Format("<color=green>Connection Mode Switched: {0}</color>", modeName));       
        }
        
        private void OnConnectionModeActive(zSpace.zView.ZView sender, System.IntPtr connection)
        {
            Debug.Log(string.Format("<color=green>Connection Mode Active</color>"));
            // Setting success ends DoConnect's wait so it can restore fullscreen.
            status = zViewConnectionStatus.success;
        }

        private void OnConnectionModePaused(zSpace.zView.ZView sender, System.IntPtr connection)
        {
            Debug.Log(string.Format("<color=green>Connection Mode Paused</color>"));   
            // No need to reinitialize the mirror scene.              
        }

        private void OnConnectionClosed(zSpace.zView.ZView sender, System.IntPtr connection)
        {
            // Get the connection mode close Action and Reason from the plugin
            zSpace.zView.ZView.ConnectionCloseAction closeAction = sender.GetConnectionCloseAction(connection);
            zSpace.zView.ZView.ConnectionCloseReason closeReason = sender.GetConnectionCloseReason(connection);

            // Write the connection close action and reason to the Unity console
            Debug.Log(string.Format("<color=green>Connection Closed: (Action={0}, Reason={1})</color>",
                                    closeAction, closeReason));
        }
        
        private void OnConnectionError(zSpace.zView.ZView sender, System.IntPtr connection)
        {
            // Get the error from the plugin
            zSpace.zView.ZView.PluginError pluginError = sender.GetConnectionError(connection);

            // Write the error as an error to the Unity console.
            Debug.LogError(string.Format("<color=green>Connection Error: {0}</color>", pluginError.ToString()));
            // Error keeps DoConnect waiting; it does not end the wait.
            status = zViewConnectionStatus.error;
        }

        #endregion zView_Events


        // Use this for initialization
        void Start()
        {
            // Raises OnChange only if the mode was something other than none.
            availableGUI = AvailableGUIMode.none;
            // The zView prefab is loaded from Resources and parented under this manager. From here
            // on _zView is non-null, which zViewIsAvailable and Update's availability check rely
            // on.
            GameObject go = (GameObject)Object.Instantiate(Resources.Load("zView", typeof(GameObject)));
            _zView = go.GetComponent<zSpace.zView.ZView>();
            go.transform.parent = transform;

			// The handlers write status and raise OnChange; DoConnect's fullscreen wait depends on
			// the ModeActive and Error events.
			_zView.ConnectionAccepted     += OnConnectionAccepted;
			_zView.ConnectionModeSwitched += OnConnectionModeSwitched;
			_zView.ConnectionModeActive   += OnConnectionModeActive;
			_zView.ConnectionModePaused   += OnConnectionModePaused;
			_zView.ConnectionClosed       += OnConnectionClosed;
			_zView.ConnectionError        += OnConnectionError;
			
			// Using the new input manager
			DisplayManager.use.OnChange += OnDisplayChange;

            // The handler of this name below sets ApplicationShuttingDown, which stops use from
            // creating a new manager during quit.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");

            //zviewmanager should always start up after Awake()
            //this allows any connections to spin up after awake, since they get disabled onAwake
            //usually ApplicationVariables.Awake() does that, but due to the order in which those scripts fire off,
            //sometimes awake doesn't get called until after we are here
            startupComplete = true;

            //set augmented mode background color, so objects in the environment color do not clash with it
            StartCoroutine(SetAugmentedCameraBackground());
        }

        /// <summary>
        /// Waits one second, then waits for _zView, then gives the augmented-reality virtual camera
        /// a fixed solid background colour. If that camera or its Camera component is missing, it
        /// does nothing.
        /// </summary>
        private IEnumerator SetAugmentedCameraBackground()
        {
            yield return new WaitForSeconds(1);
            while (_zView == null)
            {
                yield return null;
            }
            zSpace.zView.VirtualCameraAR augmentedGO = _zView.GetComponentInChildren<zSpace.zView.VirtualCameraAR>();
            if (augmentedGO != null)
            {
                Camera augmentedCam = augmentedGO.gameObject.GetComponent<Camera>();
                if (augmentedCam != null)
                {
                    augmentedCam.clearFlags = CameraClearFlags.SolidColor;
                    augmentedCam.backgroundColor = new Color(50/255.0f, 125/255.0f, 195/255.0f);
                }
            }
        }

        /// <summary>
        /// Seconds that a live connection has lacked an available augmented mode. Reset to 0 by
        /// DoConnect, by Disconnect, and whenever augmented mode becomes available.
        /// </summary>
        float augmentedWarningTimer = 0 ;
        /// <summary>
        /// WaitAndSetNoAugmentedWarning reads this flag and clears it when it stops early.
        /// </summary>
        bool cancelWarning = false;

        // Update is called once per frame
        void Update()
        {
            // Runs every frame so that availableGUI follows the connection, while the setter
            // limits OnChange to real changes.
            CheckForAugmentedAvailability();
            // Ctrl+Z: GetKeyDown makes one toggle per key press, not one per held frame.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.Z))
                {
                    ToggleZViewConnection();
                }
            }
        }
        void CheckForAugmentedAvailability()
        {
            System.IntPtr connection = _zView.GetCurrentActiveConnection();
            // With no connection, the GUI mode drops to none at once, but augmentedWarningTimer is
            // not reset here.
            if (connection == System.IntPtr.Zero)
            {
                availableGUI = AvailableGUIMode.none;
                return;
            }
            bool available = isModeSwitchEnabled() && IsModeAvailable(connection, _zView.GetAugmentedRealityMode());
            if (available)
            {
                availableGUI = AvailableGUIMode.standardAndAugmented;
                augmentedWarningTimer = 0;
            }
            else
            {
                // The standardNoAugmented mode is reported only after four seconds without
                // augmented mode. At 60 fps with a deltaTime of about 0.0167, that takes about 240
                // frames. A brief gap while the connection settles therefore changes nothing.
                if (augmentedWarningTimer < 4)
                {
                    augmentedWarningTimer += Time.deltaTime;
                }
                else
                {
                    availableGUI = AvailableGUIMode.standardNoAugmented;
                }
            }            
        }


        /// <summary>
        /// Waits four seconds of frame time, then sets standardNoAugmented, unless cancelWarning is
        /// set first; in that case it clears the flag and ends.
        /// </summary>
        IEnumerator WaitAndSetNoAugmentedWarning()
        {
            float waitTime = 4;
            float currentTime = 0;        
            while (currentTime < waitTime)
            {
                if (cancelWarning)
                {
                    cancelWarning = false;
                    yield break;
                }
                currentTime += Time.deltaTime;
                yield return null;
            }
            availableGUI = AvailableGUIMode.standardNoAugmented;
        }

        /// <summary>
        /// The first supported-mode entry whose handle matches decides the result. A zero
        /// connection, or a mode missing from the list, gives false.
        /// </summary>
        private bool IsModeAvailable(System.IntPtr connection, System.IntPtr mode)
        {
            if (connection != System.IntPtr.Zero)
            {
                int modeCount = _zView.GetNumConnectionSupportedModes(connection);
                for (int index = 0; index < modeCount; ++index)
                {
                    ZView.SupportedMode supportedMode = _zView.GetConnectionSupportedMode(connection, index);
                    if (supportedMode.Mode == mode)
                    {
                        return supportedMode.ModeAvailability == ZView.ModeAvailability.Available;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mode switching is allowed only in the NoMode, ModeActive or ModePaused states. The Error
        /// state that getConnectionState uses for no connection therefore rules it out.
        /// </summary>
        private bool isModeSwitchEnabled()
        {
            ZView.ConnectionState connectionState = getConnectionState();
            return (connectionState == ZView.ConnectionState.NoMode) || (connectionState == ZView.ConnectionState.ModeActive) || (connectionState == ZView.ConnectionState.ModePaused);
        }

        private ZView.ConnectionState getConnectionState()
        {
            System.IntPtr connection = _zView.GetCurrentActiveConnection();
            // Error is the default when there is no active connection.
            ZView.ConnectionState connectionState = ZView.ConnectionState.Error;
            if (connection != System.IntPtr.Zero)
            {
                connectionState = _zView.GetConnectionState(connection);
            }
            return connectionState;
        }

		///////////////////////
		// InputManagerEvent //
		///////////////////////
		void OnDisplayChange()
		{
			// Reconnects after a display change, within Refresh's own checks.
			Refresh();
		}

		// For situations where application shuts down. Unshelve crashes if unregister for zsapce events.
		protected static bool ApplicationShuttingDown = false;

		/// <summary>
		/// Set once and never cleared; because the field is static, every access to use afterwards
		/// returns null.
		/// </summary>
		private void OnApplicationQuitNotification()
		{
			ApplicationShuttingDown = true;
		}
    }
}
