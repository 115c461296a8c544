/*
 * Captures a snapshot of the anatomy scene and pushes it back onto GameObjects. Current() reads
 * each scene controller's singleton for its present data, and Copy() makes a snapshot whose lists
 * can be edited separately. ApplyToGO() matches label, position and appearance entries to one
 * GameObject by its scene-object ID. ConverFromFrameNumbers() rewrites integer frame references
 * into those string IDs, so a state that carries only frame numbers needs it before ApplyToGO can
 * match anything.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnatomyState {
	
	/// <summary>
	/// Scene-object IDs that ApplyToGO treats as visible; a GameObject whose SceneObject ID is not
	/// in this list is deactivated.
	/// </summary>
	public List<string> activeObjects = new List<string>();
		
	public PelteTo.FocusCameraData focusCamData = new PelteTo.FocusCameraData();
	[System.Obsolete("Use FocusCameraData instead")]
	public CameraRootData cameraData = new CameraRootData();


	[System.Obsolete("Use activeObjects instead")]
	public List<int> frameNumbers = new List<int>();
	
	public List<LabelData> labels = new List<LabelData>();
	public List<PositionAndOrientationData> positionAndOrientations = new List<PositionAndOrientationData>();
	public List<AppearanceData> appearances = new List<AppearanceData>();
	[System.Obsolete("Retired")]
	public List<QuizData> quizData = new List<QuizData>();
	
	public List<LandmarkData> landmarks = new List<LandmarkData>();
	
	public List<NoteData> notes = new List<NoteData>();
	public List<CalloutData> callouts = new List<CalloutData>();
	public List<PelteTo.LinkedObjectsData> linkObject = new List<PelteTo.LinkedObjectsData>();
	
	public AnatomyRootData anatomyRootData = new AnatomyRootData();
	public MelreVan.DicomStateData dicomData = new MelreVan.DicomStateData();

	/// <summary>
	/// Builds a state from the live scene, each list coming from its controller singleton, so those
	/// singletons must exist when this is called. Only the DICOM controller is checked for null;
	/// without it dicomData keeps its default-constructed value.
	/// </summary>
	public static AnatomyState Current(){
		
		AnatomyState ret = new AnatomyState();
		ret.activeObjects = PelteTo.SceneObjectController.use.GetActiveObjects();
		ret.positionAndOrientations = PositionandOrientationController.use.GetAllMovedPositionAndOrientationData();
		ret.appearances = PelteTo.AppearanceController.use.GetAllNonWhiteAppearanceData();
		ret.landmarks = PelteTo.LandmarksController.use.GetAllVisibleLandmarkData();
		ret.notes = PelteTo.NoteController.use.GetAllNoteData();
		ret.callouts = PelteTo.CalloutController.use.GetAllLandmarkDatas();
		ret.labels = PelteTo.LabelController.Instance.GetAllNonDefaultLabels();
		ret.linkObject = PelteTo.LinkedObjectController.use.GetLinkedData();
		ret.focusCamData = PelteTo.FocusCamera.use.focusCameraData;
		ret.anatomyRootData = ObvoRa.AnatomyRoot.use.GetAnatomyRootState();
		if( MelreVan.DicomController.use != null ){
			ret.dicomData = MelreVan.DicomController.use.GetCurrentState();
		}

		return ret;
	}
	
	/// <summary>
	/// List fields get new List instances built from the current contents, so adding or removing
	/// entries in the copy leaves this state's lists unchanged. focusCamData, anatomyRootData and
	/// dicomData go through their own Copy method or copy constructor, and frameNumbers and
	/// cameraData are left at their defaults.
	/// </summary>
	public AnatomyState Copy(){
		return new AnatomyState(){
			activeObjects				= new List<string>(activeObjects),
			labels 						= new List<LabelData>(labels),
			focusCamData				= focusCamData.Copy(),
			positionAndOrientations 	= new List<PositionAndOrientationData>(positionAndOrientations),
			appearances 				= new List<AppearanceData>(appearances),
			landmarks					= new List<LandmarkData>(landmarks),
			notes						= new List<NoteData>(notes),
			callouts					= new List<CalloutData>(callouts),
			linkObject					= new List<PelteTo.LinkedObjectsData>(linkObject),
			anatomyRootData				= anatomyRootData.Copy(),
			quizData					= new List<QuizData>(quizData),
			dicomData					= new MelreVan.DicomStateData(dicomData),
		};
	}
	
	/// <summary>
	/// For an object in the active set, reuses or adds Label, PositionAndOrientation and Appearance
	/// components and gives each the first entry whose objectID equals the object's ID; because of
	/// the break, later entries for the same ID are ignored. An object with no SceneObject or an
	/// inactive ID is switched off and gets nothing else, and nothing here sets an object active
	/// again.
	/// </summary>
	public void ApplyToGO( GameObject go ){
		PelteTo.SceneObject mySO = go.GetComponent<PelteTo.SceneObject>();
		if( mySO == null || !activeObjects.Contains(mySO.myID) ){
			go.SetActive(false);
			return;
		}
		
		foreach( LabelData labData in labels ){
			if (labData.objectID == mySO.myID){
				PelteTo.Label mylab = go.GetComponent<PelteTo.Label>();
				if( mylab == null ){
					mylab = go.AddComponent<PelteTo.Label>();
				}
				mylab.myData = labData;
				
				break;
			}
		}
		
		foreach( PositionAndOrientationData paoData in positionAndOrientations ){
			if( paoData.objectID == mySO.myID ){
				PelteTo.PositionAndOrientation myPAO = go.GetComponent<PelteTo.PositionAndOrientation>();
				if( myPAO == null ){
					myPAO = go.AddComponent<PelteTo.PositionAndOrientation>();
				}
				myPAO.myData = paoData;
				
				break;
			}
		}
		
		foreach( AppearanceData appearData in appearances ){
			if( appearData.objectID == mySO.myID ){
				PelteTo.Appearance myAppear = go.GetComponent<PelteTo.Appearance>();
				if( myAppear == null ){
					myAppear = go.AddComponent<PelteTo.Appearance>();
				}
				myAppear.myData = appearData;
				
				break;
			}
		}
	}
	/// <summary>
	/// Resolves frames through CA_FrameNumberMapping, whose instance must exist. activeObjects is
	/// rebuilt from scratch and frames whose lookup returns string.Empty are dropped: with
	/// frameNumbers [3, 7], where 3 maps to "a" and 7 has no mapping, activeObjects becomes ["a"].
	/// </summary>
	public void ConverFromFrameNumbers(){
		activeObjects = new List<string>();
		foreach( int frameNumber in frameNumbers){
			string id = ObvoRa.CA_FrameNumberMapping.use.GetID(frameNumber);
			if( id != string.Empty){
				activeObjects.Add(id);
			}
		}
		
		// Unlike activeObjects, no entry is dropped here; each objectID is overwritten with
		// whatever GetID returns, including an empty result.
		foreach( LabelData labData in labels){
			labData.objectID = ObvoRa.CA_FrameNumberMapping.use.GetID(labData.frame);
		}
		foreach( PositionAndOrientationData paoData in positionAndOrientations){
			paoData.objectID = ObvoRa.CA_FrameNumberMapping.use.GetID(paoData.frameNumber);
		}
		
		foreach( AppearanceData appearData in appearances){
			appearData.objectID = ObvoRa.CA_FrameNumberMapping.use.GetID(appearData.frame);
		}
		
		foreach( LandmarkData lmData in landmarks){
			lmData.parentObjectID = ObvoRa.CA_FrameNumberMapping.use.GetID(lmData.parentFrame);
		}
		
		foreach( CalloutData calloutData in callouts){
			calloutData.parentObjectID = ObvoRa.CA_FrameNumberMapping.use.GetID(calloutData.parentFrame);
		}
		
		foreach( PelteTo.LinkedObjectsData linkData in linkObject){
			//convert the linked object ids from int frame numbers to string ids
			linkData.linkedObjectIDs.Clear();
			foreach(int frameNumber in linkData.linkedObjectFrameNumber){
				string id = ObvoRa.CA_FrameNumberMapping.use.GetID(frameNumber);
				if( id != string.Empty){
					linkData.linkedObjectIDs.Add(id);
				}
			}
		}
		
		foreach( QuizData quizData in quizData ){
			// Quiz entries without landmark data are skipped.
			if(quizData.landmarkData != null){
					quizData.landmarkData.parentObjectID = ObvoRa.CA_FrameNumberMapping.use.GetID(quizData.landmarkData.parentFrame);
			}
		}
	}
}
