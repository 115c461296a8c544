using UnityEngine;
using PelteTo;
using ObvoRa;

public class Callout_AddWithMouse : MonoBehaviour 
{	
    Plane dragPlane;    
    bool doDrag = false;
    Vector3 pickOffset = Vector3.zero;

    
    void PressOnAnatomy( Notification n )
    {
        int touchID = UICamera.currentTouchID;
        if ( touchID != -1 && touchID != 20 )
        {
            return;
        }
        
        bool press = (bool)n.data;
        if ( press )
        {
            MousePress_Down();
        }
        else
        {
            MousePressUp();
        }
    }
    
    void MousePress_Down()
    {
        if( CASelection.use.selection.Count > 0 && CASelection.use.selectionType != CASelection.SelectionType.callout)
        {
            return;
        }
               
        GameObject go = UICamera.lastHit.transform.gameObject;
           
        SceneObject mySO = go.GetComponent<SceneObject>();
        if ( mySO == null )
        {
            return;
        }        

        Vector3 point = UICamera.lastHit.point;
        Vector3 norm = UICamera.lastHit.normal;
        
        CalloutData data = new CalloutData();
        data.parentObjectID = mySO.myID;

        float dist = Vector3.Distance(FocusCamera.use.transform.position, point);
        float sizePercent = dist / (FocusCamera.use.distanceConstraint.y - FocusCamera.use.distanceConstraint.x);
        data.size = Mathf.Clamp( sizePercent, 0.0f, 1.0f );
        Label parentLabel = go.GetComponent<Label>();
        data.text = parentLabel != null ? parentLabel.label : string.Empty;

        //the ray from the mouse position to the point of anatomy
        Ray curRay = UICamera.currentRay;
        Vector3 worldLabelPos = curRay.GetPoint( UICamera.lastHit.distance * 0.95f );
        
        data.labelPosition = Utilities.MakeVectorLocal(worldLabelPos, go.transform);
        Quaternion currentCamRot = UICamera.currentCamera.transform.rotation;
        data.labelRotation = Utilities.MakeQuaternionLocal(currentCamRot, go.transform);
        
        data.rootPosition = Utilities.MakeVectorLocal(point, go.transform);
        data.rootRotation = Utilities.MakeQuaternionLocal(Quaternion.LookRotation( norm ), go.transform);

        Callout_UndoAdd Undo = new Callout_UndoAdd(data);
        Undo.RegisterUndo();

        NotificationCenter.DefaultCenter().PostNotification(this, "MakeCallout", data);
        
        dragPlane = new Plane(UICamera.currentCamera.transform.forward, point);
        doDrag = true;
    }
    
    void MousePressUp()
    {
        if ( doDrag )
            NotificationCenter.DefaultCenter().PostNotification( this, "ForceCalloutSelection", CalloutController.use.lastCreatedCallout.gameObject );
        doDrag = false;
    }
    
    void DragOnAnatomy( Notification n )
    {
        if ( doDrag == false )
        {
            return; 
        }
        
        Ray camRay = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
        float dist = 0.0f;

        // if the camera is looking down the pick plan normal, we might get no value here
        if( dragPlane.Raycast(camRay, out dist) )
        {
            // dragPlane gives depth position of point that was clicked based on the camera 
            // ray and the dragPlane transform.
            Vector3 normalPoint = camRay.GetPoint( dist * 0.95f );

            // labelPosition is local to the anatomy, so to move by a world position, we need to
            // set the labelPosition_world, which property will be located to the Anatomy for us
            CalloutController.use.lastCreatedCallout.labelPosition_world = normalPoint;
        }
    }
}
