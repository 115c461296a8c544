using UnityEngine;
using System;
using System.Xml.Serialization;
using zSpace.Core;

namespace PelteTo
{
	/// <summary>
	/// zSpace controller should:
	/// handle zSpace related options like stylus, tracking, etc...
	/// moved some function from AdditionalPlayerConfig to this class
	/// </summary>
	public class zSpaceController : MonoBehaviour
	{
		static zSpaceController _use = null;
		public event Action OnChange;
		public static zSpaceController use {
			get {
				if (_use == null) 
				{
					if (ApplicationShuttingDown)
						return null;

					_use = VRController.use.gameObject.AddComponent<zSpaceController> ();
				}
				return _use;
			}
		}

		Camera myCamera;

		static bool _zSpaceIsAvailable = false;
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="PelteTo.zSpaceController"/> zSpace is available.
		/// Moved from AdditionalPlayerConfig.
		/// </summary>
		/// <value><c>true</c> if zSpace is available; otherwise, <c>false</c>.</value>
		public static bool zSpaceIsAvailable {
			get { 
				if (!Application.isPlaying)
					return false;
				if (VRController.use.zCore == null)
					return false;
				return _zSpaceIsAvailable;
			}
			set { _zSpaceIsAvailable = value; }
		
		}

		static bool _isUsingZSpace = false;
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="PelteTo.zSpaceController"/> zSpace is used by the default player config.
		/// Moved from AdditionalPlayerConfig.
		/// </summary>
		/// <value><c>true</c> if is using zSpace; otherwise, <c>false</c>.</value>
		public static bool isUsingZSpace {
			get {
				if (!zSpaceIsAvailable)
					return false;
				return _isUsingZSpace;
			}
			set {
				if (!zSpaceIsAvailable) {
					_isUsingZSpace = false;
				} else {			
					// Only update when the value is different. Otherwise re-entry is possible
					if (_isUsingZSpace != value) {	
						_isUsingZSpace = value;
						if (use != null) {
							use.isTracking = value;
							if (use.OnChange != null)
								use.OnChange ();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="PelteTo.zSpaceController"/> is tracking are enabled.
		/// </summary>
		/// <value><c>true</c> if tracking is enabled; otherwise, <c>false</c>.</value>
		public bool isTracking {
			get {
				if (!zSpaceIsAvailable || !VRController.use.enableStereoscopic)
					return false;
				return VRController.use.zCore.IsTrackingEnabled ();
			}
			set {
				if (VRController.use.zCore == null)
					return;

				VRController.use.zCore.SetTrackingEnabled (value);
				VRController.use.zCore.SetTargetEnabled (ZCore.TargetType.Head, value);
				VRController.use.zCore.SetTargetEnabled (ZCore.TargetType.Primary, value);
				zSpaceStylusController.use.enableStylus = value;		
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="PelteTo.zSpaceController"/> mouse emulation are enabled.
		/// </summary>
		/// <value><c>true</c> if mouse emulation enabled; otherwise, <c>false</c>.</value>
		public bool isEmulateMouse {
			get {
				if (!zSpaceIsAvailable || !VRController.use.enableStereoscopic || VRController.use.zCore == null)
					return false;
				return VRController.use.zCore.IsMouseEmulationEnabled ();
			}
			set {
				if (!zSpaceIsAvailable || !VRController.use.enableStereoscopic || VRController.use.zCore == null)
					return;
				bool iseme = VRController.use.zCore.IsMouseEmulationEnabled ();
				if (iseme == value)
					return;
				VRController.use.zCore.EnableMouseEmulation = value;	
			}
		}

		
		// Use this for initialization
		void Start ()
		{
			NotificationCenter.DefaultCenter().AddObserver (this, "OnApplicationQuitNotification");
			if (AdditionalPlayerConfig.use.currentConfig.zSpaceDefault)
			{
				bool vr = zViewManager.use.zViewIsAvailable;
				Debug.Log ("zSpaceController - zViewReady: " + vr);	
			}
		}

		protected static bool ApplicationShuttingDown = false;
		void OnApplicationQuitNotification()
		{
			ApplicationShuttingDown = true;
		}

	}
}
