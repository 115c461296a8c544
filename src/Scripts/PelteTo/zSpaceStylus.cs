using UnityEngine;
using System;
using zSpace.Core;



/// <summary>
/// The main zSpace Stylus behaviour.
/// Handles the various functions that the stylus can provide.
/// </summary>

public class zSpaceStylus : MonoBehaviour
{
	public static zSpaceStylus use = null;
	
	/// <summary>Gets the ray that is generated from the stylus tip.</summary>
	public Ray stylusRay {
		get { 
			if( use == null)
				return new Ray();
			
			return new Ray(use.transform.TransformPoint(0, 0, -0.05f), use.transform.TransformDirection(Vector3.forward)); 
		}
	}

	/// <summary>Gets the value of the button with 'id'</summary>
	public bool GetButton(int id)
	{ 
		if (!PelteTo.VRController.canDoVR)
			return false;
		return PelteTo.VRController.use.zCore.IsTargetButtonPressed(ZCore.TargetType.Primary,id);			 
	}

	/// <summary>Gets whether the stylus tip is tapped on the screen</summary>
	public bool GetScreenTap()
	{
		if (!PelteTo.VRController.canDoVR)
			return false;
		bool tapped = PelteTo.VRController.use.zCore.IsTargetTapPressed(ZCore.TargetType.Primary);
		return tapped;
	}

	/// <summary>The amount that the position of the Stylus changed between the 2 most recent evaluations.</summary>
	public Vector3 stylusPositionChange = Vector3.zero;

	/// <summary>The amount that the rotation of the Stylus changed between the 2 most recent evaluations.</summary>
	public Quaternion stylusRotationChange = Quaternion.identity;

	/// <summary>The position where the stylus tip intersects the viewport of the display plane.</summary>
	public Vector2 viewportPosition = Vector2.zero;

	/// <summary>The position where the stylus vector intersects the display plane.</summary>
	public Vector2 pointingAtPixel = Vector2.zero;

	/// <summary>The stylus position relative to the display plane.</summary>
	public Vector3 positionInScreenSpace = Vector3.zero;
	
	public RaycastHit lastHit;
	public float distanceToScreenPlane = 0;
	public float distanceToDevice = 0;
	
	public event Action OnStylusUpdate;

	// Internal variables.
	private bool lockMovement = false;
	private Transform displayPlaneT = null;
	private Vector2 _lastPixel = Vector2.zero;
	private Matrix4x4 _lastPose = Matrix4x4.identity;
	// Use this for initialization
	void Awake ()
	{
		use = this;
	}
	
	void OnEnable ()
	{
		if (displayPlaneT == null) {
			displayPlaneT = CADisplayPlane.use.transform;
		}
	}

	void OnDisable ()
	{
	}

	void zSpaceWorldScaleChange (Notification n)
	{
		Matrix4x4 trackerPostureMatrix = PelteTo.VRController.use.zCore.GetTargetPose(ZCore.TargetType.Primary, ZCore.CoordinateSpace.World).Matrix;
		UpdatePosition(trackerPostureMatrix);
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if (lockMovement)
			return;
		
		Matrix4x4 trackerPostureMatrix = PelteTo.VRController.use.zCore.GetTargetPose(ZCore.TargetType.Primary, ZCore.CoordinateSpace.World).Matrix;
		
		if (trackerPostureMatrix != _lastPose) {
			UpdatePosition (trackerPostureMatrix);
			
		} else {
			stylusPositionChange = Vector3.zero;
			stylusRotationChange = Quaternion.identity;
		}	
	}


	void UpdatePosition (Matrix4x4 pose)
	{
		_lastPose = pose;
		Vector3 position = pose * new Vector4 (0f, 0f, 0f, 1f);
		Vector3 forward = pose * Vector3.forward;
		Vector3 up = pose * Vector3.up;
		Quaternion rotation = Quaternion.LookRotation (forward, up);


		Vector3 prevPos = transform.position;
		Quaternion prevRot = transform.rotation;

		transform.position = position;
		transform.rotation = rotation;
		transform.localScale = PelteTo.VRController.use.zCore.GetFrustumAttributeFloat(ZCore.FrustumAttribute.ViewerScale) * Vector3.one;

		stylusPositionChange = position - prevPos;
		stylusRotationChange = rotation * Quaternion.Inverse (prevRot);


		// Find out where in the screen plane the stylus is pointing.
		Plane plane = new Plane (displayPlaneT.forward, displayPlaneT.position);
		if (plane.Raycast (stylusRay, out distanceToScreenPlane)) {
			viewportPosition = displayPlaneT.InverseTransformPoint (stylusRay.GetPoint (distanceToScreenPlane));
		}
		
		ZCore.Pose zCoreTrackerPrimaryPose = PelteTo.VRController.use.zCore.GetTargetPose (ZCore.TargetType.Primary, ZCore.CoordinateSpace.Tracker);			
		ZCore.DisplayIntersectionInfo diinfo = PelteTo.VRController.use.zCore.IntersectDisplay (zCoreTrackerPrimaryPose);
		
		if (diinfo.Hit) {
			pointingAtPixel = new Vector2 ((float)diinfo.X, (float)(Screen.height - diinfo.Y));
			distanceToDevice = diinfo.Distance;
		}

		Matrix4x4 trackerToDisplay = PelteTo.VRController.use.zCore.GetCoordinateSpaceTransform(ZCore.CoordinateSpace.Tracker, ZCore.CoordinateSpace.Display);
		positionInScreenSpace =  trackerToDisplay * zCoreTrackerPrimaryPose.Matrix.GetColumn(3);


		if (OnStylusUpdate != null) OnStylusUpdate();
	}
}
