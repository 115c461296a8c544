/*
 * Waits for the "LoadInitialScene_Complete" notification. Unless the product is ZSBrain, it then
 * runs a coroutine that sets camera distances, clip planes and the sensitivities of several
 * controllers. The observer is added in Start and removed in OnDestroy. The coroutine yields
 * between groups of changes, so the work is spread over three frames.
 */
using UnityEngine;
using System.Collections;

using PelteTo;

public class CSSceneSetup : MonoBehaviour {
	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter().AddObserver(this, "LoadInitialScene_Complete");


    }
	
	void OnDestroy()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "LoadInitialScene_Complete");
	}
	
	void LoadInitialScene_Complete( Notification n )
	{
        // Convert setting to default FourD settings
        if( ProductManager.use.product != ProductManager.Product.ZSBrain )
            StartCoroutine(DoCSSceneSetup());
	}


	/// <summary>
	/// Every FindObjectOfType result is used without a check, so a missing component throws and
	/// ends the coroutine at that point. The 35 used here serves as the reset distance, the
	/// camera's z position and the reset data, facing (0,180,0).
	/// </summary>
	IEnumerator DoCSSceneSetup()
	{
        Debug.Log("Doing CS specific scene setup");
        
        int zoomDist = 35;

        FocusCamera fc = FindObjectOfType( typeof(FocusCamera) ) as FocusCamera;
        fc.resetDistance = zoomDist;
        // Keeps the camera's x and y and moves it to z = 35.
        fc.transform.position = new Vector3( fc.transform.position.x, fc.transform.position.y, fc.resetDistance);
        fc.minDistance = 0.5f;
		fc.maxDistance = 80;
        fc.SetCurrentResetCameraData( Vector3.zero, new Vector3( 0, 180, 0 ), zoomDist );
    
        yield return(null);

        FocusCamera.use.GetComponent<Camera>().farClipPlane = 200;
        FocusCamera.use.GetComponent<Camera>().nearClipPlane = 0.1f;

        // The same 0.1 to 200 clip range goes to the zSpace frustum when a zCore exists, so it
        // matches the Unity camera.
        if (VRController.use.zCore != null)
        {
            VRController.use.zCore.SetFrustumAttribute(zSpace.Core.ZCore.FrustumAttribute.FarClip, 200);
            VRController.use.zCore.SetFrustumAttribute(zSpace.Core.ZCore.FrustumAttribute.NearClip, 0.1f);
        }

        yield return(null);

        CalloutController cc = FindObjectOfType (typeof(CalloutController)) as CalloutController;
        cc.maxCalloutSize = 20;

        LandmarksController lc = FindObjectOfType (typeof(LandmarksController)) as LandmarksController;
        lc.minSize = 5;
        lc.maxSize = 150;
        
		FCam_FocusOnClick fCamFocus = FindObjectOfType( typeof(FCam_FocusOnClick) ) as FCam_FocusOnClick;
        fCamFocus.moveSpeed = 20;

 		FCam_MouseZoom fCamZoom = FindObjectOfType( typeof(FCam_MouseZoom) ) as FCam_MouseZoom;
        fCamZoom.sensitivity = 0.1f;

		Zoom zoom = FindObjectOfType( typeof(Zoom) ) as Zoom;
        zoom.sensitivity = 0.1f;

		FCam_StylusZoom stylusZoom = FindObjectOfType( typeof(FCam_StylusZoom) ) as FCam_StylusZoom;
        stylusZoom.zoomSensitivity = -100;
    }
}
