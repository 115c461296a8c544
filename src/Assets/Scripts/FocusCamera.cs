using UnityEngine;
using System.Xml.Serialization;
using System;

namespace PelteTo{
	public class FocusCamera : MonoBehaviour {
		public static FocusCamera use;
		public Camera focusCamera{ get; set; }

		// used for resetting to a particular view
		public float speed = 0.1f;
		public Vector3 resetPosition = Vector3.zero;
		public Vector3 resetEuler = new Vector3 (0f, 180f, 0f);
		public float resetDistance = 5f;
		
		public Vector3 currentResetPosition = Vector3.zero;
		public Vector3 currentResetEuler = new Vector3 (0f, 180f, 0f);
		public float currentResetDistance = 5f;
		
		public bool externalFocusUpdate = false;
		private bool updateFocusPoint = false;
		private bool updateFocusRotation = false;
		private float _desiredDistance;
		private Transform _focus;
		private Vector3 focusPointToSet = Vector3.zero;
		private Quaternion focusRotationToSet = Quaternion.identity;
		
		public Vector2 distanceConstraint = new Vector2 (1f, 40f);
		public float range { get { return distanceConstraint.y - distanceConstraint.x; } }


		// static integer so I know what data the app is storing as a FocusCameraData
		public static int currentDataVersion = 1;
		
		public FocusCameraData focusCameraData {
			get {
				FocusCameraData fcd = new FocusCameraData(this);
				return fcd;
			}
			set {
				FocusCameraData fcd = value;
				focusPoint = fcd.focusPos;
				focusRotation = fcd.focusRot;
				SetDistance (fcd.distance, true);
			}
		}
		
		public Vector3 focusPoint { 
			get{ return _focus.position; }
			set{ 
				// just because it's safe *sigh* prevents CameraHasMoved event when you don't actually move it
				if (_focus.position == value){ return; }

				if (externalFocusUpdate == true) {
					// VR-ONLY ... make changes in LateUpdate as part of VRController, 
					// so that it happens after VRController has set camera transforms
					focusPointToSet = value;
					updateFocusPoint = true;
				} else {
					_focus.position = value;
					NotifyCameraHasMoved ();
				}
			}
		}
		
		public Quaternion focusRotation { 
			get{ return _focus.rotation; }
			set{ 
				// just because it's safe *sigh* prevents CameraHasMoved event when you don't actually move it
				if (_focus.rotation == value){ return; }

				if (externalFocusUpdate == true) {
					// VR-ONLY .... make changes in LateUpdate as part of VRController, 
					// so that it happens after VRController has set camera transforms
					focusRotationToSet = value;
					updateFocusRotation = true;
				} else {
					_focus.rotation = value;
					NotifyCameraHasMoved ();
				}
			}
		}
		
		public float distance{ get {
				float d = transform.localPosition.z;
				d *= -1f; // to give us a positive number
				return d;
			}
		}
		
		public float desiredDistance{ get { return _desiredDistance; } }

		public float minDistance{ 
			get { 
				return distanceConstraint.x;
			}
			set {
				distanceConstraint.x = value;
			}
		}
		
		public float maxDistance{ 
			get { 
				return distanceConstraint.y;
			}
			set {
				distanceConstraint.y = value;
			}
		}
		
		public float distancePercent {
			get {
				float p = (distance - minDistance) / range;
				return p;
			}
			set {
				float p = value;
				float dist = Mathf.Lerp(minDistance, maxDistance, p);
				SetDistance(dist, true);
			}
		}
		
		
		public FocusCameraData UpdateData(FocusCameraData fcd){
			// check version of xml being loaded
			if (fcd.version == 0){
				fcd.focusRot = Quaternion.Euler(new Vector3(fcd.azimuth, fcd.heading, 0f));
				fcd.version = currentDataVersion;
			}
			return fcd;
		}
		
		public void ResetCamera() {
			focusPoint = currentResetPosition;
			focusRotation = Quaternion.Euler(currentResetEuler);
			SetDistance (currentResetDistance, true);
		}

		public void ResetCurrentCameraData() {
			currentResetPosition = Vector3.zero;
			currentResetEuler = new Vector3 (0f, 180f, 0f);
			currentResetDistance = 5f;
		}
		
		
		public void SetCurrentResetCameraData(Vector3 newFocusPoint, Vector3 newFocusRotation, float newResetDistance) {
			currentResetPosition = newFocusPoint;
			currentResetEuler = newFocusRotation;
			currentResetDistance = newResetDistance;
		}
		
		public void NotifyCameraHasMoved() {
			NotificationCenter.DefaultCenter().PostNotification(this, "CameraHasMoved");
		}
		
		public void SetNearClip(float value) {
			focusCamera.nearClipPlane = value;
		}
		
		public void SetDistance(float dist, bool smooth) {
			_desiredDistance = dist;
			if (!smooth) {
				DoSetDistance(_desiredDistance);
			}
		}

		public void CheckAndUpdateFocusCameraExternal() {
			// VR-ONLY
			// ... we only use this if we're been config'd to update the focus camera externally
			// .. called by VRController.LateUpdate(), so VRController has time to set transforms on this object
			// in execution scheme system
			// ** the VRController must come later in execution time than FocusCamera, to assure the internal state and transforms are updated.
			bool didUpdate = false;
			if (updateFocusPoint == true) {
				_focus.position = focusPointToSet;
				updateFocusPoint = false;
				didUpdate = true;
			}
			if (updateFocusRotation == true) {
				_focus.rotation = focusRotationToSet;
				updateFocusRotation = false;
				didUpdate = true;
			}
			if (didUpdate == true) {
				// we moved, so post the notification at this point
				// but don't do this until after we've updated all our transforms
				NotifyCameraHasMoved();
			}
		}
		
		private void DoSetDistance(float dist){			
			Vector3 p = transform.localPosition;
			
			float d = dist;
			d = Mathf.Clamp (d, distanceConstraint.x, distanceConstraint.y);
			d *= -1f;
			
			p.z = d;
			transform.localPosition = p;
			
			// autoscale the VR camera with the change in distance of the world camera
			// in case this camera is not connected to the CADisplayPlane.
			// This is also perfect -- it locks the VRCamera and WorldCamera distances together with zero lag.
			if (VRController.use != null) { 
				VRController.use.AutoScaleWorldFocusCamera();
			}
			
			NotifyCameraHasMoved();
		}

		void Awake(){
			_focus = this.transform.parent;
			focusCamera = this.GetComponent<Camera>();
			_desiredDistance = distance;
			use = this;
		}
		
		void Start () {
			SceneSize.use.OnSceneBoundsChange +=HandleOnSceneBoundsChange;
		}
		
		void LateUpdate () {
			if (Mathf.Approximately(desiredDistance, distance)){
				return;
			}
			float step = range * speed;
			float newDist = Mathf.MoveTowards(distance, desiredDistance, step);
			DoSetDistance(newDist);
		}
		
		void HandleOnSceneBoundsChange ()
		{
			Vector3 size = SceneSize.use.sceneBounds.size;
			focusPoint =SceneSize.use.sceneBounds.center + new Vector3(0f,0f,0.5f*size.z);
			
			// pick the longer of width or height (this is the smaller value, as FoV decreases zooming increases)
			float s = 0f;
			if (size.x > size.y){
				s = size.x / GetComponent<Camera>().aspect;
			} else {
				s = size.y;
			}
			// use the smaller field of view for computing the distance
			float dist = (s*0.5f) / Mathf.Tan(focusCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			
			SetDistance (dist, true);
			
			minDistance = dist * 0.01f;
			maxDistance = 2f * dist;
		}
		
		
		void OnDestroy(){
			use = null;
		}

	}
	
	
	[Serializable]
	public class FocusCameraData {
		public int version = 0; // 0 means we're dealing with older data that doesn't have focusRot
		
		[Obsolete("Use focusRot instead")]
		public float heading = 0f;
		[Obsolete("Use focusRot instead")]
		public float azimuth = 0f;  
		public float distance = 1f;
		
		[XmlIgnore]
		public Vector3 focusPos = Vector3.zero;
		[XmlIgnore]
		public Quaternion focusRot = Quaternion.identity;
		
		//should be obsolete
		[XmlElement("focusPoint")] 
		public string focusPointStr {
			get {
				return PelteTo.Utilities.VectorToString(focusPos);
			}
			set {
				focusPos = PelteTo.Utilities.StringToVector(value);
			}
		}
		
		[XmlElement("focusRotation")]
		public string focusRotStr {
			get {
				return PelteTo.Utilities.QuatToString(focusRot);
			}
			set {
				if (!String.IsNullOrEmpty(value)){
					focusRot = PelteTo.Utilities.StringToQuat(value);
				}
			}
		}
		
		public FocusCameraData(){
		
		}
		
		
		public FocusCameraData(FocusCamera focusCamera){
			distance = focusCamera.distance;
			focusRot = focusCamera.focusRotation;
			focusPos = focusCamera.focusPoint;
			version = FocusCamera.currentDataVersion;
		}
		
		public FocusCameraData Copy(){
			return new FocusCameraData () { 
				distance = this.distance, focusRot = this.focusRot, focusPos = this.focusPos, 
				heading = this.heading, azimuth = this.azimuth, version = this.version
			};
		}
		
	}
}
