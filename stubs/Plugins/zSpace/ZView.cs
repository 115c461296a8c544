// Stand-in for the zSpace zView SDK's ZView: the plugin is initialised but no viewer is ever found, so no connection opens.
using System;
using UnityEngine;

namespace zSpace.zView
{
    public class ZView : MonoBehaviour
    {
        public enum PluginError { Ok, Failed, NotInitialized, InvalidParameter, InvalidConnection }
        public enum ConnectionState { NoMode, ModeActive, ModePaused, Error }
        public enum ModeAvailability { Available, NotAvailable }
        public enum ConnectionCloseAction { None, ExitApplication }
        public enum ConnectionCloseReason { Unknown, UserRequested }

        public struct SupportedMode
        {
            public IntPtr Mode;
            public ModeAvailability ModeAvailability;
        }

        public delegate void EventHandler(ZView sender, IntPtr connection);

        /// <summary>
        /// These events are declared but never raised here, unlike the zView plugin, which raises
        /// them as a viewer connects, changes mode or disconnects.
        /// </summary>
        public event EventHandler ConnectionAccepted;
        public event EventHandler ConnectionModeSwitched;
        public event EventHandler ConnectionModeActive;
        public event EventHandler ConnectionModePaused;
        public event EventHandler ConnectionClosed;
        public event EventHandler ConnectionError;

        static readonly IntPtr StandardMode = new IntPtr(1);
        static readonly IntPtr AugmentedRealityMode = new IntPtr(2);

        public bool IsInitialized() { return true; }

        // Looks for a viewer on the network; there is none, so the active connection stays IntPtr.Zero.
        public void ConnectToDefaultViewer() { }

        public IntPtr GetCurrentActiveConnection() { return IntPtr.Zero; }
        public IntPtr GetStandardMode() { return StandardMode; }
        public IntPtr GetAugmentedRealityMode() { return AugmentedRealityMode; }

        // Every connection handle is unknown: the queries answer as the plugin does for an invalid connection.
        public IntPtr GetConnectionMode(IntPtr connection) { return IntPtr.Zero; }
        /// <summary>
        /// Both arguments are ignored and nothing changes, while the plugin requests the mode
        /// switch on the connection.
        /// </summary>
        public void SetConnectionMode(IntPtr connection, IntPtr mode) { }
        public ConnectionState GetConnectionState(IntPtr connection) { return ConnectionState.Error; }
        public int GetNumConnectionSupportedModes(IntPtr connection) { return 0; }
        public SupportedMode GetConnectionSupportedMode(IntPtr connection, int index) { return new SupportedMode { ModeAvailability = ModeAvailability.NotAvailable }; }
        public string GetConnectedNodeName(IntPtr connection) { return string.Empty; }
        public string GetConnectedNodeStatus(IntPtr connection) { return string.Empty; }
        public ConnectionCloseAction GetConnectionCloseAction(IntPtr connection) { return ConnectionCloseAction.None; }
        public ConnectionCloseReason GetConnectionCloseReason(IntPtr connection) { return ConnectionCloseReason.Unknown; }
        public PluginError GetConnectionError(IntPtr connection) { return connection == IntPtr.Zero ? PluginError.InvalidParameter : PluginError.InvalidConnection; }
        public void CloseConnection(IntPtr connection, ConnectionCloseAction action, ConnectionCloseReason reason, string reasonDetails) { }
    }
}
