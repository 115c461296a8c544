/*
 * Keeps a thin quad at the focus point, sized and turned to match what the active camera sees, so
 * HUD items can sit on it. Each LateUpdate, UpdateDisplay picks a camera, moves the quad to the
 * focus, sets its rotation and then its scale, and scales the HUD root to the screen width. It
 * then raises DisplayPlaneUpdateEvent for listeners such as anchors. The static use is set in
 * Awake.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CADisplayPlane : MonoBehaviour {

	public static CADisplayPlane use;

	public GameObject hudRoot;
	public Transform focus;
	public Camera camera;
	private Vector3 _orignalScale;
	
    public static event System.Action DisplayPlaneUpdateEvent;
	
	public bool enableAngleAwareness = false;
	
	void Awake() {
		use = this;
		_orignalScale = transform.localScale;
	}

	

	void LateUpdate () {
		UpdateDisplay();
	}
	
	bool isVR = false;
	
	void SetWindowRotation() {
		Quaternion focusRot = focus.rotation;
		if(PelteTo.zSpaceController.isUsingZSpace) {
			zSpace.Core.ZCore core = PelteTo.VRController.use.zCore;
			Vector3 displayAngle = core.GetDisplayAngle();
			
			// The zSpace camera rotation is copied only after the portal mode is set on the core.
			core.SetFrustumPortalMode(1);
			transform.rotation = core.CurrentCameraObject.transform.rotation;
			
			// Pitch loses the display's tilt and gains 30 plus a fixed offset, so a 30-degree tilt
			// leaves only the 2.76-degree term.
			Vector3 euler = transform.eulerAngles;
			euler.x -= displayAngle.x;
			euler.x += 30;
			euler.x += 2.760403f;
			transform.eulerAngles = euler;
			
		}
		else {
			transform.rotation = focusRot;
		}
	}
	
	void SetWindowScale() {
		
		Vector2 pixelSize = new Vector2(Screen.width, Screen.height);
		if(PelteTo.zSpaceController.isUsingZSpace) {
			Vector3 s = Vector3.zero;
			Vector2 size = PelteTo.VRController.use.zCore.GetDisplaySize();
			Vector2 resolution = PelteTo.VRController.use.zCore.GetDisplayNativeResolution();
			float viewerScale = PelteTo.VRController.use.zCore.GetFrustumAttributeFloat(zSpace.Core.ZCore.FrustumAttribute.ViewerScale);
			
			// Physical size per native pixel times window pixels, e.g. 0.52 across 1920 native
			// pixels on a 960-pixel window gives 0.26, then multiplied by viewer scale.
			s[0] = (size.x/resolution.x)*pixelSize.x;
			s[1] = (size.y/resolution.y)*pixelSize.y;
			s[2] = 0.01f;

			transform.localScale = s*viewerScale;
		}
		else {
			//http://forum.unity3d.com/threads/140219-Perspective-camera-scale-an-object-to-always-be-a-certain-size-on-screen
			float viewHeight = 2f*PelteTo.FocusCamera.use.distance*Mathf.Tan(PelteTo.FocusCamera.use.GetComponent<Camera>().fieldOfView*0.5f*Mathf.Deg2Rad);
			// The height above is the frustum height at the focus distance, 2·d·tan(fov/2);
			// distance 10 with a 60-degree field gives about 11.55, and width multiplies by
			// aspect.
			float viewWidth = viewHeight*camera.aspect;
			transform.localScale = new Vector3(viewWidth, viewHeight, 0.01f);
		}
		
	}
	
	public void UpdateDisplay() {
		//get CA camera 
		isVR = false;
		// Outside play mode VRController is not consulted and Camera.main is used.
		if(Application.isPlaying) {
			if(PelteTo.VRController.use.enableStereoscopic && PelteTo.zSpaceController.isUsingZSpace) {
				camera = PelteTo.VRController.use.zCore.GetStereoCamera(zSpace.Core.ZCore.Eye.Left).GetCamera();
			}
			else if(PelteTo.VRController.use.enableStereoscopic && !PelteTo.zSpaceController.isUsingZSpace) {
				camera = PelteTo.VRController.use.leftEyeGO.GetComponent<Camera>();
			}
			else {
				camera = PelteTo.FocusCamera.use.GetComponent<Camera>();
			}

		}
		else {
			camera = Camera.main;
		}
		
		transform.position = focus.position;
		
		SetWindowRotation();
		SetWindowScale();
		
		if(hudRoot != null) {
			// A plane 20 wide on a 1000-pixel screen gives a HUD scale of 0.02, so pixel-sized
			// widgets span the plane.
			float s = transform.localScale.x/Screen.width;
			hudRoot.transform.localScale = s*Vector3.one;
			hudRoot.transform.position = focus.position;
			hudRoot.transform.rotation = focus.rotation;
		}
		
		// Raised last so listeners read the final position, rotation and scale.
		if(DisplayPlaneUpdateEvent != null)
			DisplayPlaneUpdateEvent();
	}
	
	//http://answers.unity3d.com/questions/336002/raycasting-to-a-plane-and-getting-the-position-of.html
	private bool ScreenPickThroughPlane(Plane plane, Vector2 screenPos, out Vector3 pickPos)
	{
        Ray r = camera.ScreenPointToRay(screenPos);
        pickPos = Vector3.zero;
		
        float enter;
        // Plane.Raycast fails when the ray is parallel to the plane or points away from it,
        // leaving pickPos at zero.
        if (!plane.Raycast(r, out enter)) return false;

        pickPos = r.GetPoint(enter);
 
        return true;
    }
}
