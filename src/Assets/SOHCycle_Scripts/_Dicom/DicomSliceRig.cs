/*
 * Places one saved slice plane in the scene as a transform plus a distance marker, and ties its
 * shown, selected or hidden state to the shared DicomController. Setting melreVanMeta copies the
 * stored rotation, position, scale and maxDistance onto the transforms. Reading it first writes
 * the current transforms back, so the returned object reflects any movement since. Start finds the
 * child Dicom_SlicePlane, applies the stored values, hooks clicks and controller events, and runs
 * OnDicomUpdate once so the state is right before the first image event. Clicking the plane while
 * it is shown asks the controller to load this entry, and an unload destroys the rig.
 */
using UnityEngine;
using System;

namespace MelreVan
{
	public class DicomSliceRig : MonoBehaviour
	{
		public enum State
		{
			shown, selected,
			hidden, unknown
		}

		State _currentState = State.unknown;
		public State currentState
		{
			get { return _currentState; }
			set
			{
				// Assigning the current state again raises no OnStateUpdate.
				if (value == _currentState) return;

				_currentState = value;
				if (OnStateUpdate != null) OnStateUpdate();
			}
		}
		public event Action OnStateUpdate;

		public Transform maxPoint;
		
		MelreVanMeta _melreVanMeta;
		public MelreVanMeta melreVanMeta
		{
			get
			{
				StoreCurrentToCDM();
	
				return _melreVanMeta;
			}
			set
			{
				_melreVanMeta = value;
				SetToCDM();
			}
		}
	
		void StoreCurrentToCDM()
		{
			if (_melreVanMeta == null) _melreVanMeta = new MelreVanMeta();
	
			_melreVanMeta.initialPlanePosition = transform.localPosition;
			// Only the z of maxPoint is kept; SetToCDM restores it as (0, 0, maxDistance).
			_melreVanMeta.maxDistance = maxPoint.localPosition.z;
			_melreVanMeta.planeRotation = transform.localRotation;
			_melreVanMeta.planeScale = transform.localScale;
		}
	
		void SetToCDM()
		{
			// Does nothing until the metadata, maxPoint and the child slice are all present. The
			// setter can run before Start has found the slice, so Start calls this again.
			if (_melreVanMeta == null) return;
			if (maxPoint == null) return;
			if (_mySlice == null) return;
	
			transform.localRotation = _melreVanMeta.planeRotation;
			transform.localPosition = _melreVanMeta.initialPlanePosition;
			transform.localScale = _melreVanMeta.planeScale;
			maxPoint.localPosition = new Vector3(0, 0, _melreVanMeta.maxDistance);
		}
		
		Dicom_SlicePlane _mySlice;

		void OnPlaneClick(GameObject go)
		{
			if (currentState == State.shown) DicomController.use.InitDicomPackage(melreVanMeta);
		}

		void OnDicomUpdate()
		{
			if ( DicomController.use.hasDicom )
			{
				// This rig is selected when its guid equals the loaded entry's guid, and its slice
				// then follows the controller's percent; every other rig is hidden.
				if (object.Equals(DicomController.use.currentMelreVanMeta.guid, _melreVanMeta.guid))
				{
					currentState = State.selected;
					_mySlice.desiredPercent = DicomController.use.percent;
				}
				else
				{
					currentState = State.hidden;
				}
			}
			else
			{
				currentState = State.shown;
				_mySlice.desiredPercent = 0;
			}
		}

		void Start()
		{
			_mySlice = GetComponentInChildren<Dicom_SlicePlane>();
			SetToCDM();
	
			UIEventListener.Get(_mySlice.gameObject).onClick += OnPlaneClick;

			DicomController.use.OnImageUpdate += OnDicomUpdate;
			DicomController.use.OnUnload += HandleOnDicomUnload;
	
			OnDicomUpdate();

			//name the gameobject, for debugging
			gameObject.name = melreVanMeta.localFolderName + "_" + melreVanMeta.dicomFileNameWithWildcard;
		}

		void OnDestroy()
		{
			DicomController.use.OnImageUpdate -= OnDicomUpdate;
			DicomController.use.OnUnload -= HandleOnDicomUnload;
		}

		void HandleOnDicomUnload ()
		{
			GameObject.Destroy(gameObject);
		}
	}
}
