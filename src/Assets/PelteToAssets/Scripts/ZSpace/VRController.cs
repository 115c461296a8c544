/*
 * A lazily created singleton that drives stereoscopic rendering through a zSpace ZCore. Turning
 * stereo on creates the ZCore prefab on first use. Stereo effect, viewer scale and the focus
 * camera's near clip are then pushed into the ZCore, and a "VRParameterChange" notification is
 * posted after each change. Each LateUpdate rebuilds a zero-parallax plane and stores where the
 * screen corners hit it, which CalculateProjectionMatrix projects onto a camera's near plane to
 * build an off-axis frustum. The stereo effect is saved to and loaded from an XML file, with one
 * slot for zSpace and one for other hardware, and handlers registered in Start react to platform,
 * display and zSpace changes.
 */
using UnityEngine;
using zSpace.Core;

namespace PelteTo
{
	public class VRController : MonoBehaviour 
	{
		/// <summary>
		/// Rebuilt every LateUpdate by CalculateZeroParallax, perpendicular to the focus camera's
		/// forward axis at zeroParallaxDistance.
		/// </summary>
		public Plane	zeroParallaxPlane;
	
		/// <summary>
		/// Serialized as XML to localFile; StoreValues writes the effect field for the active
		/// platform, and ApplyMyData reads it back as a stereoEffect ratio.
		/// </summary>
		public class VRSettingsClass
		{
			public bool	eyesAreFlipped;
			public bool	eyesAreFlipped_zSpace;
			public float effect = 0.2f;
			public float effect_zSpace = 0.2f;
		}
	
		/// <summary>
		/// While false, the enableStereoscopic setter returns at once, so stereo can never be
		/// turned on.
		/// </summary>
		public static bool canDoVR;
		
		private bool _enableStereoscopic;
		public ZCore zCore;
		public GameObject leftEyeGO;
		public GameObject rightEyeGO;
		public GameObject eyeCenterGO;
		
		/// <summary>
		/// Overwritten each LateUpdate with FocusCamera.use.distance when a focus camera exists.
		/// </summary>
		public float zeroParallaxDistance = 10.0f;
		/// <summary>
		/// Divisor in the stereoEffect getter and multiplier in its setter, so it must be nonzero.
		/// </summary>
		private float _maxPupillaryDistance = 0.2f;
		private float _viewerScale = 1.0f;
		
		/// <summary>
		/// World-space hits of the screen's bottom-right and top-left corners on the zero-parallax
		/// plane. When a pick misses, the out parameter leaves the failed corner at Vector3.zero.
		/// </summary>
		private Vector3 bottomRight = Vector3.zero;
		private Vector3 topLeft = Vector3.zero;
		
		private VRSettingsClass myData;
		
		private string localFile = PathManager.use.deviceApplicaitonData + "/vrSettings.xml";
		
		/// <summary>
		/// Starts at NA so the first SetCameraStates call configures cameras unless the platform
		/// itself is NA.
		/// </summary>
		private ApplicationVariables.HardwarePlatform previousPlatform = ApplicationVariables.HardwarePlatform.NA;
		#region init
		private static VRController _use = null;
		/// <summary>
		/// Creates a "_VRRoot" object tagged "VRRoot" on first access; once ApplicationShuttingDown
		/// is set, it returns null instead of creating a new root during teardown.
		/// </summary>
		public static VRController use
		{
			get 
			{
				if (_use == null)
				{
					if (ApplicationShuttingDown)
					{
						return null;			
					}			
					GameObject go = new GameObject("_VRRoot") as GameObject;
					go.tag = "VRRoot";					
					_use = go.AddComponent<VRController>();			
				}
				return _use;
			}
		}
		#endregion

		/// <summary>
		/// Setting the same value, or any value while canDoVR is false, does nothing, so no rescale
		/// or notification happens. Enabling creates the ZCore if needed before stereo is switched
		/// on.
		/// </summary>
		public bool enableStereoscopic
		{
			get {return _enableStereoscopic;}
			set
			{
				if (canDoVR == false)
				{
					return;
				}
				if (_enableStereoscopic == value)
				{
					return;
				}
			
				_enableStereoscopic = value;
				
				if ( _enableStereoscopic )
				{
					if ( zCore == null )
					{
						InstantiateZCore();
					}
					zCore.EnableStereo = true;
				}
				
				// Covers disabling too: an existing ZCore has stereo switched off, but none is
				// created for that.
				if (zCore != null)
				{
					zCore.EnableStereo = _enableStereoscopic;				
				}
				
				AutoScaleWorldFocusCamera();
				
				Notify();
			}
		}
		
		public float maxPupillaryDistance
		{
			get {return _maxPupillaryDistance;}
			set {_maxPupillaryDistance = value;}
		}
		
		/// <summary>
		/// Ratio of the ZCore's Ipd to _maxPupillaryDistance, e.g. Ipd 0.04 / 0.2 = 0.2; setting
		/// 0.2 writes Ipd 0.2 × 0.2 = 0.04. The getter returns 0 and the setter drops the value
		/// while stereo is off or no ZCore exists.
		/// </summary>
		public float stereoEffect
		{
			get 
			{
				float stereoP = 0.0f;
				if ( _enableStereoscopic && zCore != null )
				{
					float ipd = zCore.Ipd;
					stereoP = ipd / _maxPupillaryDistance;
				}
				return stereoP;
			}
			set
			{
				if ( _enableStereoscopic && zCore != null )
				{
					float goalIPD = value * _maxPupillaryDistance;

					float ipd = zCore.Ipd;
					// An unchanged Ipd posts no notification.
					if (ipd == goalIPD)
					{
						return;
					}
					
					zCore.Ipd = goalIPD;
					
					Notify();
				}
			}
		}

		/// <summary>
		/// Reports 1 while stereo is off; the setter writes the ZCore and the cached value
		/// together.
		/// </summary>
		public float viewerScale
		{
			get 
			{
				if (!_enableStereoscopic || (zCore == null))
				{
					return 1.0f;
				}
				return _viewerScale;
			}
			set 
			{
				if (!_enableStereoscopic || (zCore == null) || (zCore.ViewerScale == value))
				{
					return;
				}
				
				zCore.ViewerScale = _viewerScale = value;
				
				Notify();
			}
		}

		/// <summary>
		/// Traces the screen centre at a depth equal to the ZCore frustum offset length, then
		/// divides the focus distance by that point's distance from the camera, e.g. 10 / 0.4 gives
		/// a viewer scale of 25. The focus camera's near clip becomes 0.1 × ViewerScale (2.5 here),
		/// while the ZCore's own near clip stays at 0.1.
		/// </summary>
		public void AutoScaleWorldFocusCamera()
		{
			// Check for existence of FocusCamera
		    if ((FocusCamera.use == null) || (FocusCamera.use.GetComponent<Camera>() == null) || (!_enableStereoscopic))
		    {
		    	return;
		    }
		    
    		Camera camToUse = FocusCamera.use.GetComponent<Camera>();
    		
            // ScreenToWorldPoint reads z as a distance in world units in front of the camera.
            Vector3 CenterOfCamera = (Vector3) camToUse.pixelRect.center;
            Vector3 CameraCenterOffsetPerZDistance = zCore.GetFrustumCameraOffset();
            CenterOfCamera[2] = CameraCenterOffsetPerZDistance.magnitude;
            Vector3 cameraTargetWorldPos = camToUse.ScreenToWorldPoint(CenterOfCamera);
            Vector3 dirVec = cameraTargetWorldPos - camToUse.transform.position;
			viewerScale = FocusCamera.use.distance / dirVec.magnitude;

            float floatingViewerScale = zCore.ViewerScale * 0.1f;
            FocusCamera.use.SetNearClip(floatingViewerScale);
			
            zCore.SetFrustumAttribute(zSpace.Core.ZCore.FrustumAttribute.NearClip, 0.1f);
		}

		/// <summary>
		/// Offsets an eye camera along its local x by half of Ipd × stereoEffect × unit scale. For
		/// example, Ipd 0.04, effect 0.2 and scale 50 give 0.2 units. The centre eye gets zero, and
		/// zCore must already exist.
		/// </summary>
		public void PositionCamera(Transform cameraT, ZCore.Eye eye)
		{
			float gameUnitToCM = 1.0f;
			
			if (ProductManager.use.product != ProductManager.Product.SketchUp)
			{
				gameUnitToCM = 50.0f;
			}
			
			float stereoIPD = 0.5f * zCore.Ipd * stereoEffect * gameUnitToCM;
			
			Vector3 cameraLocalPosToUse = Vector3.zero;
			if ( eye == ZCore.Eye.Right )
			{
				cameraLocalPosToUse = Vector3.right;
			}
			else if ( eye == ZCore.Eye.Left )
			{
				cameraLocalPosToUse = Vector3.left;
			}
			
			cameraT.localPosition = stereoIPD * cameraLocalPosToUse;
		}

		/// <summary>
		/// Needs topLeft and bottomRight from a prior LateUpdate. Projecting them onto this
		/// camera's near plane gives l, r, t and b in camera-local coordinates. The result is
		/// Matrix4x4.zero when either ray misses the near plane.
		/// </summary>
		public Matrix4x4 CalculateProjectionMatrix(Camera camToUse)
		{
			Vector3 topLeftToUse, bottomRightToUse;
			if(	!NearPlanePick(camToUse, topLeft, out topLeftToUse) || 
				!NearPlanePick(camToUse, bottomRight, out bottomRightToUse) )
			{
				Debug.Log("Problems with raycast to near clip");
				return Matrix4x4.zero;
			}
			
			float r = bottomRightToUse.x;
			float l = topLeftToUse.x;
			float t = topLeftToUse.y;
			float b = bottomRightToUse.y;
			float aspect = camToUse.aspect;
			float n = camToUse.nearClipPlane;
			float f = camToUse.farClipPlane;
			
			Vector4 row1 = Vector4.zero;
			// The rows follow the OpenGL glFrustum layout, with an off-centre term in column 2 so
			// each eye's frustum can be asymmetric.
			row1[0] =  ( 2.0f * n ) / (r - l);
			row1[2] =  (r + l) / (r - l);
			
			Vector4 row2 = Vector4.zero;
			row2[1] =  ( 2.0f * n ) / (t - b);
			row2[2] =  (t + b) / (t - b);
			
			Vector4 row3 = Vector4.zero;
			row3[2] = (n + f) / (n - f);
			row3[3] = ( 2.0f * n * f ) / (n - f);
			
			Vector4 row4 = Vector4.zero;
			// Puts -z into w for the perspective divide.
			row4[2] = -1.0f;

			Matrix4x4 mat = Matrix4x4.zero;
			mat.SetRow(0, row1);
			mat.SetRow(1, row2);
			mat.SetRow(2, row3);
			mat.SetRow(3, row4);
			
			return mat;
		}

		/// <summary>
		/// Registering another eye of the same kind replaces the stored GameObject.
		/// </summary>
		public void RegisterEye(CAVR_Eye eye)
		{
			if ( eye.myEye == ZCore.Eye.Center )
			{
				eyeCenterGO = eye.gameObject;
			}
			else if ( eye.myEye == ZCore.Eye.Right )
			{
				rightEyeGO = eye.gameObject;
			}
			else if ( eye.myEye == ZCore.Eye.Left )
			{
				leftEyeGO = eye.gameObject;
			}
		}

		/// <summary>
		/// Skips loading on an unknown OS. A missing file, or a deserializer that yields null,
		/// falls back to default settings. Called from InstantiateZCore after _enableStereoscopic
		/// is set, so the stereoEffect setter in ApplyMyData reaches the new ZCore.
		/// </summary>
		void GetStoredValues()
		{
			if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Unknown || ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.NA)
			{
				return;				
			}
			
			if (System.IO.File.Exists( localFile))
			{
				myData = Utilities.DeserializeFromFile<VRSettingsClass>(localFile);
			}
			
			if (myData == null)
			{
				myData = new VRSettingsClass();
			}

			ApplyMyData();
		}
		
		/// <summary>
		/// Saves the current stereoEffect into the slot for the active hardware; write failures are
		/// logged as warnings and never thrown.
		/// </summary>
		void StoreValues()
		{
			if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Unknown || ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.NA)
			{
				return;				
			}
			
			if (zCore == null)
			{
				return;	
			}
			
			if (myData == null)
			{
				myData = new VRSettingsClass();
			}
			
			if (zSpaceController.isUsingZSpace)
			{
				myData.effect_zSpace = stereoEffect;
			}
			else
			{
				myData.effect = stereoEffect;
			}
	
			try
			{
				Utilities.SerializeToFile(myData, localFile);
			}
			catch(System.IO.IOException ex)
			{
	            Debug.LogWarning("Caught IO exception when trying to write " + localFile + ": " + ex.Message.ToString());
			}
			catch(System.Exception ex)
			{
	            Debug.LogWarning("Caught exception when trying to write " + localFile + ": " + ex.Message.ToString());
			}
		}

	    void VR_FlipEyes()
		{
			StoreValues();
		}
		
	    /// <summary>
	    /// n.data must hold a boxed float, or the cast throws; the value is applied first, then
	    /// saved.
	    /// </summary>
	    void VR_SetStereoEffect(Notification n)
		{
			float effect = (float)n.data;
			
			stereoEffect = effect;
			StoreValues();
		}

		/// <summary>
		/// Unity screen y starts at the bottom, so (width, 0) is the bottom-right corner and (0,
		/// height) the top-left. FocusCamera.use must be non-null here.
		/// </summary>
		void CalculateZeroParallax()
		{
			Vector2 screenMaxDims = new Vector2( Screen.width, Screen.height );
			
			// Setup the zero panel
			Vector3 zeroPlanePos = FocusCamera.use.transform.TransformPoint(new Vector3(0,0,zeroParallaxDistance));
			
			zeroParallaxPlane = new Plane(FocusCamera.use.transform.forward, zeroPlanePos);
			
			// Pick the edges of the zero parallax plane
			if( !ScreenPickThroughPlane(zeroParallaxPlane, new Vector2(screenMaxDims.x, 0), out bottomRight) ||
				!ScreenPickThroughPlane(zeroParallaxPlane, new Vector2(0, screenMaxDims.y), out topLeft) )
			{
				Debug.Log("Problems with raycast. Cannot position Display Plane");
				return;
			}
		}

		#region methods
		
		/// <summary>
		/// Uses the focus camera when one exists, otherwise Camera.main. pickPos is zero when the
		/// ray is parallel to the plane or the hit lies behind the camera.
		/// </summary>
		bool ScreenPickThroughPlane(Plane plane, Vector2 screenPos, out Vector3 pickPos)
		{
			Camera camToUse = Camera.main;
			if (FocusCamera.use != null)
			{
				camToUse = FocusCamera.use.GetComponent<Camera>();
			}
			
			Ray ray = camToUse.ScreenPointToRay(screenPos);
			

			// Cast a ray through the plane
			pickPos = Vector3.zero;
			float hitDistance;
			
			// if ray cast missed, return false
			if( !plane.Raycast(ray, out hitDistance) )
			{
				return false;
			}
				
			pickPos = ray.GetPoint(hitDistance);
			
			return true;
		}
		
		/// <summary>
		/// Casts from the camera position toward target, intersects the near-clip plane, and
		/// returns the hit in the camera transform's local space, so x and y are lateral offsets on
		/// that plane.
		/// </summary>
		bool NearPlanePick(Camera refCamera, Vector3 target, out Vector3 localPos)
		{
			localPos = Vector3.zero;
			
			// Object to perform raycasting to other planes
			Vector3 eyePos = refCamera.transform.position;
			
			Vector3 dir = target - eyePos;
			Ray ray = new Ray(eyePos, dir);

			Vector3 centerNearClip = refCamera.transform.TransformPoint(new Vector3(0,0,refCamera.nearClipPlane));
			Plane nearClipP = new Plane(refCamera.transform.forward, centerNearClip);
			float nearClipDist;
			
			if(	!nearClipP.Raycast(ray, out nearClipDist) )
			{
				return false;
			}
			
			localPos = refCamera.transform.InverseTransformPoint(ray.GetPoint(nearClipDist));
			return true;
			
		}
		
		void Notify(){
			NotificationCenter.DefaultCenter().PostNotification(this, "VRParameterChange");
		}
		
		#endregion
		// Use this for initialization
		void Start () 
		{
			// register Notifications to listen for
			NotificationCenter.DefaultCenter().AddObserver(this, "VR_FlipEyes");
			// Each notification name matches a handler method of this class.
			NotificationCenter.DefaultCenter().AddObserver(this, "VR_SetStereoEffect");
			
			NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");
			
			// Re-applies the stored effect when zSpace use changes, switching to the other slot.
			zSpaceController.use.OnChange += ApplyMyData;
			
			ApplicationVariables.use.OnChange += SetCameraStates;
			DisplayManager.use.OnChange += DisplayChanged;
			
			// Apply the stored values
			ApplyMyData();
			
			// Disable/enable cameras based on hardware
			SetCameraStates();
		}
		
		/// <summary>
		/// Acts only when the hardware platform has changed. Desktop gets fixed clip planes and
		/// field of view and all stereo cameras off. VR turns the named eye cameras on, and zSpace
		/// enables the ZCore stereo rig. The zSpace mouse click threshold is 50; the others use 10.
		/// </summary>
		private void SetCameraStates()
		{
			if (ApplicationVariables.use.hardwarePlatform == previousPlatform)
			{
				return;			
			}
			
			previousPlatform = ApplicationVariables.use.hardwarePlatform;
			
			if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.Desktop)
			{
				Debug.Log("=== NO Z SPACE - Desktop ===");
				
				InputThesholds.use.SetMouseClickThreshold(10);
				
				FocusCamera.use.GetComponent<Camera>().nearClipPlane = 0.100f;
				FocusCamera.use.GetComponent<Camera>().farClipPlane = 200;
				FocusCamera.use.GetComponent<Camera>().fieldOfView = 23.5f;			
				FocusCamera.use.GetComponent<Camera>().depth = 1.0f;
				
				if (zCore != null)
				{
					GameObject stereoRigObject = zCore.transform.FindChild("StereoRig").gameObject;
					if (stereoRigObject != null)
					{			
						stereoRigObject.SetActive(false);
					}
				}
				
				// Eye cameras are matched by GameObject name, so renaming them in the scene stops
				// them being toggled.
				CAVR_Eye[] eyes = FindObjectsOfType(typeof(CAVR_Eye)) as CAVR_Eye[];
				foreach (CAVR_Eye eye in eyes)
				{
					if (eye.gameObject.name == "ZSLeftCamera")
					{
						eye.enableCamera = false;
					}
					else if (eye.gameObject.name == "ZSRightCamera")
					{
						eye.enableCamera = false;
					}
				}
			}
			else if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.VR)//VR
			{
				Debug.Log("=== NO Z SPACE - VR ===");
				maxPupillaryDistance = 0.20f;
				
				InputThesholds.use.SetMouseClickThreshold(10);
				
				if (zCore != null)
				{
					GameObject stereoRigObject = zCore.transform.FindChild("StereoRig").gameObject;
					if (stereoRigObject != null)
					{			
						stereoRigObject.SetActive(false);
					}
				}
				
				CAVR_Eye[] eyes = FindObjectsOfType(typeof(CAVR_Eye)) as CAVR_Eye[];
				foreach (CAVR_Eye eye in eyes)
				{
					if (eye.gameObject.name == "ZSLeftCamera")
					{
						eye.enableCamera = true;
					}
					else if (eye.gameObject.name == "ZSRightCamera")
					{
						eye.enableCamera = true;
					}
				}
			}
			else if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
			{
				Debug.Log("=== Z SPACE ===");
				
				maxPupillaryDistance = 0.20f;
				
				InputThesholds.use.SetMouseClickThreshold(50);
				
				if (zCore != null)
				{
					GameObject stereoRigObject = zCore.transform.FindChild("StereoRig").gameObject;
					if (stereoRigObject != null)
					{			

						stereoRigObject.SetActive(true);
						
					}
				}
				
				CAVR_Eye[] eyes = FindObjectsOfType(typeof(CAVR_Eye)) as CAVR_Eye[];
				foreach (CAVR_Eye eye in eyes)
				{
					if (eye.gameObject.name == "ZSLeftCamera")
					{
						eye.enableCamera = false;
					}
					else if (eye.gameObject.name == "ZSRightCamera")
					{
						eye.enableCamera = false;
					}
				}
				// Delays the rescale by 0.1 s; Invoke looks the method up by its name string.
				Invoke("AutoScaleWorldFocusCamera", 0.1f);
			}
		}

		private void CheckZView()
		{
			if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
			{
				zViewManager.use.CheckForStoredEnable();
			}
		}
		
		/// <summary>
		/// Does nothing until settings are loaded. Both branches set the same maximum, so a stored
		/// ratio maps to the same Ipd on either platform.
		/// </summary>
		private void ApplyMyData()
		{
			if (myData == null)
			{
				return;	
			}
			if (zSpaceController.isUsingZSpace)
			{
				maxPupillaryDistance = 0.20f;
				
		    	stereoEffect = myData.effect_zSpace;
			}
			else
			{
				maxPupillaryDistance = 0.20f;
			
		    	stereoEffect = myData.effect;
			}			
		}
		
		void DisplayChanged()
		{
			AutoScaleWorldFocusCamera();
		}
		
		// Update is called once per frame
		void LateUpdate () 
		{
			// LateUpdate runs after every Update, so the plane follows the focus camera's distance
			// for the current frame.
			if (FocusCamera.use != null)
			{
				zeroParallaxDistance = FocusCamera.use.distance;
			}
			CalculateZeroParallax();
		}
	  
		/// <summary>
		/// Loads the "ZCore" prefab from Resources, parents it here and binds it to the focus
		/// camera, which must exist. It then adds key handlers and a focus-camera script on the
		/// left stereo camera, loads stored settings and records whether zSpace display hardware is
		/// present.
		/// </summary>
		void InstantiateZCore()
		{
			// Load zCore
			GameObject zCoreGO = Instantiate(Resources.Load("ZCore", typeof(GameObject))) as GameObject;
			zCoreGO.transform.parent = this.transform;

			// Get zCore object for references use
			zCore = zCoreGO.GetComponent<ZCore>();
			zCore.CurrentCameraObject = FocusCamera.use.focusCamera.gameObject;
			
			// Add FlipEyes_F5 script because we want F5 to trigger
			zCoreGO.AddComponent<FlipEyes_F5>();
			zCoreGO.AddComponent<SetEffect_F6>();
			
			Transform LeftCam = zCoreGO.transform.Find("StereoRig/LeftCamera");
			if (LeftCam != null)
			{
				LeftCam.gameObject.AddComponent<zSpaceFocusCamera>();
			}
			else
			{
				Debug.LogWarning ("StereoRig/LeftCamera not found. Might get a wobbly stereo camera.");
			}
			
			// Store Values
			GetStoredValues();
			
			// determine if zSpace is hardware present
			zSpaceController.zSpaceIsAvailable = VRController.use.zCore.IsDisplayHardwarePresent();
		}
		
		#region application quitting
		/// <summary>
		/// Static so the use getter can read it; set by the quit notification.
		/// </summary>
		protected static bool ApplicationShuttingDown = false;
		void OnApplicationQuitNotification()
		{
			ApplicationShuttingDown = true;
		}
		#endregion
	}
}
