/*
 * Holds a saved session's scene state in public fields: focus and camera pose, per-object opacity,
 * marks, annotations, custom labels and slides, with each pose also exposed as a string for
 * serialization. ConvertToCASession builds an AnatomySession from this state. It also sets the
 * live focus camera, clears tags and links, and posts a note notification for each annotation.
 * FinalizeDataForGO is then called per loaded object to add that object's position data and re-aim
 * its callout labels. It reads slideLookup, which only ConvertToCASession fills, so the conversion
 * must run first and only once per instance.
 */
using UnityEngine;
using System.Xml.Serialization;

using System.Collections.Generic;

using PelteTo;

namespace TaltaLor{
	public class CSSession
	{
        public string sessionName = string.Empty;
        public string sessionDiscription = string.Empty;
        public string sessionFilename = string.Empty;
        public string dataFileName = string.Empty;
        public bool isPublic = true;
        public bool isLocal = true;
        public string syncKey = string.Empty;
        public string tagList = string.Empty;

        public int selectedSlide = -1;

        public List<CSPresentationSlide> presentationSlides = new List<CSPresentationSlide>();

        public List<CSObjectState> objectStates = new List<CSObjectState>();
        public List<CSAnnotation> annotations = new List<CSAnnotation>();
        public List<CSMark> marks = new List<CSMark>();
        public List<CustomLabel> customLabels = new List<CustomLabel>();
        public List<string> multiModels = new List<string>();

        /// <summary>
        /// Maps a slide's position in presentationSlides to its converted data; FinalizeDataForGO
        /// reads it back by that position, so the list order must not change between the two calls.
        /// </summary>
        private Dictionary<int, PresenterSlideData_v1> slideLookup = new Dictionary<int, PresenterSlideData_v1>();


        public Vector3 _focusPosition = Vector3.zero;
        /// <summary>
        /// The string form round-trips _focusPosition through Utilities, so the serialized text and
        /// the vector field always stay in step.
        /// </summary>
        public string focusPosition {
            get{
                return Utilities.VectorToString(_focusPosition);
            }
            set{
                _focusPosition = Utilities.StringToVector(value);
            }
        }

        public Quaternion _focusRotation = Quaternion.identity;
        public string focusRotation {
            get{
                return Utilities.QuatToString(_focusRotation);
            }
            set{
                _focusRotation = Utilities.StringToQuat(value);
            }
        }

        public Vector3 _cameraPosition = Vector3.zero;
        public string cameraPosition {
            get{
                return Utilities.VectorToString(_cameraPosition);
            }
            set{
                _cameraPosition = Utilities.StringToVector(value);
            }
        }

        public Quaternion _cameraRotation = Quaternion.identity;
        public string cameraRotation {
            get{
                return Utilities.QuatToString(_cameraRotation);
            }
            set{
                _cameraRotation = Utilities.StringToQuat(value);
            }
        }

        public AnatomySession ConvertToCASession() {
			AnatomySession returnData = new AnatomySession();

            // The stored rotation is mirrored for the camera: yaw turns 180 degrees and pitch is
            // negated, so Euler (30, 10, 0) becomes (-30, -170, 0).
            Vector3 newFocusEuler = _focusRotation.eulerAngles;
            newFocusEuler.y -= 180;
            newFocusEuler.x *= -1;


            FocusCamera.use.focusRotation = Quaternion.Euler( newFocusEuler );
            FocusCamera.use.focusPoint = _focusPosition;
            
            // Distance is derived from the stored camera z; for example z = 1 gives 50, while z =
            // 0.1 gives 5, which is under 10 and is replaced by 40, as is any zero or negative z.
            float newDist = _cameraPosition.z * 50.0f;
            if( newDist < 10 ){
                newDist = 40;
            }

            FocusCamera.use.SetDistance(newDist, true );
            FocusCamera.use.SetCurrentResetCameraData( _focusPosition, newFocusEuler, newDist );


			// Set Initial transparency for all objects and set transparency for non-displayed objects            
            TagsController.Instance.ClearAllTags();
            LinkedObjectController.use.UnlinkAll();

            foreach( CSObjectState objState in objectStates)
			{
                // IDs join the data file name and object name with a tab; callouts and labels use
                // the same format, and FinalizeDataForGO matches callouts against an id in this
                // form.
                string id = string.Format("{0}\t{1}", dataFileName, objState.objName);
                
                float opacity = objState.objectOpacity;
                // An inactive object is treated as fully transparent; only objects not fully
                // opaque get an entry, coloured white with alpha equal to the opacity, so active
                // at 0.5 gives alpha 0.5 and active at 1 gives no entry.
                if (!objState.isActive) {
                    opacity = 0;
                }
                if( opacity != 1f ) {
                    AppearanceData appData = new AppearanceData();
                    appData.objectID = id;
                    appData.color = new Color(1.0f, 1.0f, 1.0f, opacity);

                    returnData.currentState.appearances.Add(appData);
                }
			}
			
				
			// Setup the callouts
			foreach( CSMark mark in marks )
			{
                CalloutData calData = mark.ConvertToCallout();
                calData.parentObjectID = string.Format("{0}\t{1}", dataFileName, mark.parentObj);

				returnData.currentState.callouts.Add( calData );
			}
				
			// Setup the notes
			foreach( CSAnnotation annotation in annotations )
			{
				NoteData noteData = annotation.ConvertToNote();
                // Each conversion assigns a fresh guid, so converting the same annotation twice
                // yields two distinct notes.
                noteData.guid = System.Guid.NewGuid();
				returnData.currentState.notes.Add( noteData );
				NotificationCenter.DefaultCenter().PostNotification( NoteController.use, "MakeNote", noteData );
			}
			
			// Setup the labels
			foreach( CustomLabel label in customLabels )
			{
                LabelData labData = new LabelData();
                labData.defaultLabel = label.originalLabel;
                labData.label = label.customLabel;
                labData.objectID = string.Format("{0}\t{1}", dataFileName, label.objectName);

                returnData.currentState.labels.Add(labData);
			}

			// i serves as both the slide's index and its lookup key.
			int i = 0;
			foreach( CSPresentationSlide slide in presentationSlides )
			{
                PresenterSlideData_v1 psData = slide.ConverToCS5();
                psData.index = i;

                // Dictionary.Add throws on a duplicate key, so a second ConvertToCASession call on
                // the same instance fails here.
                slideLookup.Add(i, psData);

                returnData.slides.Add(psData);
				i++;
			}

			return returnData;
		}




        /// <summary>
        /// Matches the object to saved states by go.name. The id must be the tab-joined file and
        /// object name so that callout parentObjectID comparisons succeed.
        /// </summary>
        public void FinalizeDataForGO(GameObject go, string id) {
            foreach (CSObjectState objState in objectStates)
            {
                if (objState.objName != go.name) continue;

                PositionAndOrientationData poData = objState.ConvertToPOData(go);

                // With no initial session, the object's pose is dropped rather than stored.
                if (SessionManager.use.initialSession != null)
                    SessionManager.use.initialSession.currentState.positionAndOrientations.Add(poData);
            }

            if (SessionManager.use.initialSession != null) {
                foreach (CalloutData callout in SessionManager.use.initialSession.currentState.callouts) {
                    if (callout.parentObjectID != id) continue;

                    // The label faces the focus camera's current rotation, converted through
                    // Utilities.MakeQuaternionLocal against the object's transform.
                    callout.labelRotation = Utilities.MakeQuaternionLocal(FocusCamera.use.GetComponent<Camera>().transform.rotation, go.transform);
                }
            }

            int i = 0;
            foreach (CSPresentationSlide slide in presentationSlides) {
                // Throws KeyNotFoundException if ConvertToCASession has not run or slides were
                // added since.
                PresenterSlideData_v1 psData = slideLookup[i];

                foreach (CSObjectState objState in slide.objectStates) {
                    if (objState.objName != go.name) continue;

                    PositionAndOrientationData poData = objState.ConvertToPOData(go);

                    psData.slideState.positionAndOrientations.Add(poData);
                }
                // Only callouts already put in the slide state by ConverToCS5 are re-aimed here.
                foreach (CalloutData callout in psData.slideState.callouts) {
                    if (callout.parentObjectID != id) continue;

                    callout.labelRotation = Utilities.MakeQuaternionLocal( FocusCamera.use.GetComponent<Camera>().transform.rotation, go.transform);
                }

                i++;
            }
        }
    }
}
