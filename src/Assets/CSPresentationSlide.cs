/*
 * Holds one slide's focus point, camera and model transforms, thumbnail, per-object states,
 * annotations and marks, keeping them as Unity values and exposing them as strings through
 * Utilities converters. ConverToCS5 builds a PresenterSlideData_v1 from them: it picks a random
 * hue, copies the speed and derives focus camera data. That derivation re-expresses the adjusted
 * focus rotation relative to the model rotation using temporary GameObjects. It then turns
 * opacities, annotations and marks into appearances, notes and callouts, naming objects as
 * modelDataName, a tab, then the object name.
 */
using PelteTo;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace TaltaLor{

public class CSPresentationSlide
{
    private Vector3 _focusPosition = Vector3.zero;
    /// <summary>
    /// Each get re-encodes the stored vector and each set parses the string, so the string form is
    /// never cached.
    /// </summary>
    public String focusPosition
    {
        get { return Utilities.VectorToString(_focusPosition); }
        set { _focusPosition = Utilities.StringToVector(value); }
    }
    private Quaternion _focusRotation = Quaternion.identity;
    public String focusRotation
    {
        get { return Utilities.QuatToString(_focusRotation); }
        set { _focusRotation = Utilities.StringToQuat(value); }
    }

    private Vector3 _cameraPosition = Vector3.zero;
    public String cameraPosition
    {
        get { return Utilities.VectorToString(_cameraPosition); }
        set { _cameraPosition = Utilities.StringToVector(value); }
    }
    private Quaternion _cameraRotation = Quaternion.identity;
    public String cameraRotation
    {
        get { return Utilities.QuatToString(_cameraRotation); }
        set { _cameraRotation = Utilities.StringToQuat(value); }
    }

    private Vector3 _ModelPosition = Vector3.zero;
    public String modelPosition
    {
        get { return Utilities.VectorToString(_ModelPosition); }
        set { _ModelPosition = Utilities.StringToVector(value); }
    }
    private Quaternion _ModelRotation = Quaternion.identity;
    public String modelRotation
    {
        get { return Utilities.QuatToString(_ModelRotation); }
        set { _ModelRotation = Utilities.StringToQuat(value); }
    }

    /// <summary>
    /// Starts as a blank 64x64 ARGB32 texture without mipmaps, replaced wholesale whenever the
    /// string setter runs.
    /// </summary>
    private Texture2D _thumbnail = new Texture2D(64, 64, TextureFormat.ARGB32, false);
    public String thumbnail
    {
        get { return Utilities.TextureToString(_thumbnail); }
        set { _thumbnail = Utilities.StringToTexture(value); }
    }

    public Single transitionSpeed;

    public List<CSObjectState> objectStates = new List<CSObjectState>();
    private Dictionary<GameObject, CSObjectState> objectStatesDict = new Dictionary<GameObject, CSObjectState>();

    public List<CSAnnotation> annotations = new List<CSAnnotation>();
    public List<CSMark> marks = new List<CSMark>();

    public String modelDataName;

    public string interactionVaraibles;

    public PresenterSlideData_v1 ConverToCS5() {
		
		//New PresenterSlideData_v1
		PresenterSlideData_v1 newData = new PresenterSlideData_v1();
		
		//Color - random
		newData.color = new HSBColor(UnityEngine.Random.Range(0.0f,1.0f), 1.0f, 0.75f).ToColor();
		
		//Transition Speed
		newData.speed = this.transitionSpeed;
		
		//Focus Camera Data
		FocusCameraData cameraData = new FocusCameraData();
		
			//focus rotation
			Vector3 eulerAngles = _focusRotation.eulerAngles;
			// Yaw is shifted by -180 and pitch negated, e.g. Euler (10, 30, 0) becomes (-10, -150,
			// 0) before being rebuilt as a quaternion.
			eulerAngles.y = eulerAngles.y - 180;
			eulerAngles.x = eulerAngles.x*-1.0f;
			cameraData.focusRot = Quaternion.Euler(eulerAngles);
			
			//focus position
			cameraData.focusPos = _focusPosition;
			
			//camera distance
			cameraData.distance = this._cameraPosition.z * 50.0f;
			
			//version number
			cameraData.version = FocusCamera.currentDataVersion;
			
			//flip that camera data!!!!
			
			//creat a fake camera
			GameObject cam = new GameObject();
			cam.transform.position = Vector3.zero;
			cam.transform.rotation = cameraData.focusRot;
			
			GameObject celeste = new GameObject();
			celeste.transform.parent = cam.transform;
			celeste.transform.localPosition = new Vector3(0,0,-40); //back 40 from the new focus spot
			celeste.transform.localRotation = Quaternion.Euler(Vector3.zero);
			
			GameObject objectGroup = new GameObject();
			objectGroup.transform.rotation = this._ModelRotation;
			
			//rotate celeste by the focus rotation
			cam.transform.parent = objectGroup.transform;
			// Parenting keeps world rotation, so cam's local rotation becomes inverse(model) *
			// focus; resetting the parent to identity leaves that product as cam's world rotation.
			objectGroup.transform.rotation = Quaternion.Euler(Vector3.zero);
			
			//now we've rotated the celeste camera by the inverse rotation of the model
			//now set the new focus rotation
			cameraData.focusRot = cam.transform.rotation;
			
			//Finally, destroy all the fake stuff
			GameObject.Destroy(cam);
			// Unity defers Destroy to the end of the frame, but the rotation needed was already
			// read above.
			GameObject.Destroy(celeste);
			GameObject.Destroy(objectGroup);
			
		newData.slideState.focusCamData = cameraData;
		
		//Appearance (Opacity)
		foreach(CSObjectState state in this.objectStates) {
			// Appearances and callouts share this tab-joined ID format, so both refer to the same
			// object.
			String objectName = String.Format("{0}\t{1}", modelDataName, state.objName);
			float opacity = state.objectOpacity;
			// An inactive object is written as fully transparent whatever its stored opacity.
			if (!state.isActive)
			{
				opacity = 0.0f;
			}
			// Only objects that are not fully opaque get an entry; opacity 0.5 yields white with
			// alpha 0.5.
			if (opacity != 1.0f)
			{
				AppearanceData d = new AppearanceData();
				d.objectID = objectName;
				d.color = Color.white;
				d.color.a = opacity;
				newData.slideState.appearances.Add(d);
			}
		}
		
		//Annotations (Notes)
		foreach(CSAnnotation anno in this.annotations) {
			NoteData note = anno.ConvertToNote();
			
			// A fresh guid is assigned every time, so converting the same slide twice gives notes
			// different IDs.
			note.guid = System.Guid.NewGuid();
			
			newData.slideState.notes.Add(note);
		}
		
		//Callouts (Marks)
		foreach(CSMark mark in this.marks) {
			CalloutData callout = mark.ConvertToCallout();
			callout.parentObjectID = String.Format("{0}\t{1}", modelDataName, mark.parentObj);
			newData.slideState.callouts.Add(callout);
		}
		
		return newData;
	} 
}
}
