using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PelteTo;
using UnityEngine;

namespace MelreVan
{
	/// <summary>
	/// Dicom controller.
	/// </summary>
	public class DicomController : MonoBehaviour
	{
		/// <summary>
		/// The static way to access this script.
		/// </summary>
		public static DicomController use;

		/// <summary>
		/// The scene root.
		/// </summary>
		public Transform sceneRoot;

		/// <summary>
		/// The private _dicom.
		/// </summary>
		DicomDecoder _dicom;

		#region Prefabs

		[HideInInspector]
		public GameObject dicomPrefab;

		[HideInInspector]
		public GameObject dicomSlicePrefab;

		#endregion Prefabs

		/// <summary>
		/// The _slice.
		/// </summary>
		int _slice;

		/// <summary>
		/// The DICOMMeta file.
		/// </summary>
		public MelreVanMeta currentMelreVanMeta;

		/// <summary>
		/// The _pixels.
		/// </summary>
		List<Color> _pixels = new List<Color>();

		/// <summary>
		/// The ui panel.
		/// </summary>
		DicomUIPanel uiPanel;

		/// <summary>
		/// The _contrast.
		/// </summary>
		float _contrast = 0.0325f;

		/// <summary>
		/// The _luminance.
		/// </summary>
		float _luminance = 0.5f;

		/// <summary>
		/// The table of control values: FloatPixelValue -> ScreenBrightness.
		/// </summary>
		float[] _lookupValueTable16;

		/// <summary>
		/// All the dicom metas
		/// </summary>
		public List<MelreVanMeta> dicomMetas = new List<MelreVanMeta>();

		public event Action OnImageUpdate;

		public event Action OnUnload;

		#region Init

		/// <summary>
		/// Init the selected prefabs.
		/// </summary>
		public void InitInterface()
		{
			if (dicomPrefab == null) {
				Debug.LogError("Cannot initi Dicom because the prefab has not been initialized");
				return;
			}
		}

		#endregion Init

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) {
				if (Input.GetKeyDown(KeyCode.D)) {
                    showUI = !showUI;
                    if (showUI && PresenterController.use.focusedSlide.myData.slideState.dicomData != null && PresenterController.use.focusedSlide.myData.slideState.dicomData.dicomIsShown) {
                        InitDicomPackageToState(PresenterController.use.focusedSlide.myData.slideState.dicomData);
                    }
                }
			}
		}

		int _lastStateTransition = -1;

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this <see cref="DicomController"/> has dicom file.
		/// </summary>
		/// <value><c>true</c> if has dicom file; otherwise, <c>false</c>.</value>
		public bool hasDicom
		{
			get
			{
				if (_dicom == null || !_dicom.dicmFound)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Gets the width.
		/// </summary>
		/// <value>The width.</value>
		public int width
		{ 
			get
			{ 
				if (_dicom == null || !_dicom.dicmFound)
					return 1;
				return _dicom.width;
			} 
		}

		/// <summary>
		/// Gets the height.
		/// </summary>
		/// <value>The height.</value>
		public int height
		{
			get
			{
				if (_dicom == null || !_dicom.dicmFound)
					return 1;
				return _dicom.height;
			} 
		}

		/// <summary>
		/// Gets the pixels.
		/// </summary>
		/// <value>The pixels.</value>
		public Color[] pixels
		{
			get { return _pixels.ToArray(); }
		}

		/// <summary>
		/// Gets or sets the contrast.
		/// </summary>
		/// <value>The contrast.</value>
		public float contrast
		{
			get
			{
				return _contrast;
			}
			set
			{
				float val = Mathf.Clamp(value, 0.0f, 1.0f);
				if (val == _contrast)
					return;

				_contrast = val;
				CalculateLookupTable();
				CalculatePixels();
			}
		}

		/// <summary>
		/// Gets or sets the luminance.
		/// </summary>
		/// <value>The luminance.</value>
		public float luminance
		{
			get
			{
				return _luminance;
			}
			set
			{
				float val = Mathf.Clamp(value, 0.0f, 1.0f);
				if (val == _luminance)
					return;

				_luminance = val;
				CalculateLookupTable();
				CalculatePixels();
			}
		}

		/// <summary>
		/// Gets or sets the slice.
		/// </summary>
		/// <value>The slice.</value>
		public int slice
		{
			get
			{
				return _slice;
			}
			set
			{
				if (currentMelreVanMeta == null) {
					return;
				}

				int val = Mathf.Clamp(value, minSliceIndex, maxSliceIndex);
				if (val == _slice)
					return;
				
				_slice = val;
				LoadDicom();
				if (_lookupValueTable16 == null)
					CalculateLookupTable();
				CalculatePixels();
			}
		}

		/// <summary>
		/// Gets the path to the default dicoms.
		/// </summary>
		/// <value>The path to default dicoms.</value>
		public string pathToDefaultDicoms
		{
			get
			{
				if (PathManager.isAvailable)
					return PathManager.use.commonApplicationData + "/DICOM";
				return "C:/ProgramData/VELLANEX/Common/DICOM";

			}
		}

		/// <summary>
		/// Gets or sets the percent.
		/// </summary>
		/// <value>The percent.</value>
		public float percent
		{
			get
			{
				if (!hasDicom || maxSliceIndex == minSliceIndex)
					return 0.0f;
				return ((float)(slice - minSliceIndex) / (float)(maxSliceIndex - minSliceIndex));
			}
			set
			{
				if (hasDicom)
					this.slice = (int)(value * (maxSliceIndex - minSliceIndex) + minSliceIndex);
			}
		}

		/// <summary>
		/// Gets the minimum index of the dicom set.
		/// </summary>
		/// <returns>The minimum index.</returns>
		public int minSliceIndex
		{
			get
			{
				return currentMelreVanMeta == null ? 0 : currentMelreVanMeta.minIndex;
			}
		}

		/// <summary>
		/// Gets the max index of the dicom set.
		/// </summary>
		/// <returns>The max index.</returns>
		public int maxSliceIndex
		{
			get
			{
				return currentMelreVanMeta == null ? 0 : currentMelreVanMeta.maxIndex;
			}
		}


		string _pathWithWildcard
		{
			get
			{
				if (currentMelreVanMeta == null)
					return string.Empty;

				return pathToDefaultDicoms + "/" + currentMelreVanMeta.dicomFileNameWithWildcard;
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="DicomController"/> show dicom ui.
		/// </summary>
		/// <value><c>true</c> if show dicom ui; otherwise, <c>false</c>.</value>
		public bool showUI
		{
			get
			{
				return (uiPanel == null ? false : true);
			}
			set
			{
				if (value)
					LoadUI();
				else
					UnloadUI();
			}
		}

		#region Transition related methods

	    /// <summary>
		/// Gets the state of the current.
		/// </summary>
		/// <returns>The current state.</returns>
		public DicomStateData GetCurrentState()
		{
			DicomStateData state = new DicomStateData();
			if (showUI && use.hasDicom)
			{
				state.dicomIsShown = true;
				state.melreVanMeta = use.currentMelreVanMeta;
				state.slice = use.slice;
				state.contrast = use.contrast;
				state.luminance = use.luminance;
			}
			else
				state.dicomIsShown = false;

			return state;
		}

		/// <summary>
		/// Sets the state of the dicom.
		/// </summary>
		/// <param name="finalState">Final state.</param>
		/// <param name="time">Time.</param>
		public void SetDicomState(DicomStateData finalState, float time)
		{
			DicomStateData currentState = GetCurrentState();
			if (!ViewerEditorController.use.isInEditorMode && !finalState.dicomIsShown && showUI)
			{
				showUI = false;
				return;
			}

			if (finalState.Compare(currentState))
				return;

			if (hasDicom)
			{ 
				if (!finalState.dicomIsShown)
				{
					if (ViewerEditorController.use.isInEditorMode)
						CloseSet();
					else
						showUI = false;
				}
				else if (Equals(currentMelreVanMeta.guid, finalState.melreVanMeta.guid)) 
				{
					if (time <= 0.0f)
					{
						slice = finalState.slice;
						contrast = finalState.contrast;
						luminance = finalState.luminance;
					}
					else
					{
						Dicom_Lerp lerp = gameObject.AddComponent<Dicom_Lerp>();
						lerp.StartLerp(time, finalState);
					}
				}
				else
				{ 
					SwitchDicomSets(finalState.melreVanMeta);
					Dicom_Lerp lerp = gameObject.AddComponent<Dicom_Lerp>();
					lerp.StartLerp(time, finalState);
				}
			}
			else
			{
				showUI = true;
				InitDicomPackageToState(finalState);
			}
		}

		/// <summary>
		/// Gets the tag string from dicom.
		/// </summary>
		/// <returns>The tag string.</returns>
		/// <param name="tag">Tag.</param>
		public bool GetTagString(string tag, out string tagString)
		{ 
			tagString = string.Empty;
			//try to get core string as value could have been unavailable.
			if (!_dicom.tagLookup.TryGetValue(tag, out tagString))
				return false;

			string[] tmp = tagString.Split(':');

			if (tmp.Length != 2)
				return false;

			tagString = tmp[1].Trim();
			if (string.IsNullOrEmpty(tagString))
				return false;

			return true;
		}

		/// <summary>
		/// Initt the DICOM package.
		/// </summary>
		/// <param name="melreVanMeta">Dicom meta.</param>
		public void InitDicomPackage(MelreVanMeta melreVanMeta)
		{
			currentMelreVanMeta = melreVanMeta;
			_slice = minSliceIndex;
			LoadDicom();

			_luminance = 0.5f;
			_contrast = 0.0325f;
			CalculateLookupTable();
			CalculatePixels();
		}

		/// <summary>
		/// Switches the dicom sets.
		/// </summary>
		/// <param name="melreVanMeta">Dicom meta.</param>
		public void SwitchDicomSets(MelreVanMeta melreVanMeta)
		{
			float percent = this.percent;
			currentMelreVanMeta = melreVanMeta;
			_slice = (int)Mathf.Lerp(currentMelreVanMeta.minIndex, currentMelreVanMeta.maxIndex, percent);
			LoadDicom();
			CalculateLookupTable();
			CalculatePixels();
		}

		/// <summary>
		/// Inits the dicom package to a state.
		/// </summary>
		/// <param name="state">State.</param>
		public void InitDicomPackageToState(DicomStateData state)
		{
            StartCoroutine(DoInitDicomPackageToState(state));
		}

        private IEnumerator DoInitDicomPackageToState(DicomStateData state)
		{
            yield return new WaitForSeconds(0.3f);
            currentMelreVanMeta = state.melreVanMeta;
			_slice = state.slice;
			_luminance = state.luminance;
			_contrast = state.contrast;
			LoadDicom();
			CalculateLookupTable();
			CalculatePixels();
		}

		/// <summary>
		/// Closes the DICOM Package if there is one open.
		/// </summary>
		public void CloseSet()
		{
			_dicom = new DicomDecoder();

			if (OnImageUpdate != null)
				OnImageUpdate();
		}

		#endregion 


		/// <summary>
		/// Loads the UI.
		/// </summary>
		public void LoadUI()
		{
			if (uiPanel != null)
				return;

			GameObject go = ContentInterfaceManager.use.AddPrefab(dicomPrefab);
			uiPanel = go.GetComponent<DicomUIPanel>();
		}

		/// <summary>
		/// Unloads the dicom UI.
		/// </summary>
		public void UnloadUI()
		{
			if (uiPanel == null)
				return;

			CloseSet();
			uiPanel.SlideOutAndDie();
			uiPanel = null;
			if (OnUnload != null)
				OnUnload();
		}

		/// <summary>
		/// Gets executed when there is an anatomy state transition.
		/// Makes sure that the visual state we set is valid.
		/// </summary>
		/// <param name="n">N.</param>
		void DoStateTransition(Notification n)
		{
			if (Time.frameCount == _lastStateTransition)
				return;

			_lastStateTransition = Time.frameCount;
			TransitionAnatomyState transition = (TransitionAnatomyState)n.data;
			SetDicomState(transition.finalState.dicomData, transition.transitionDuration);
		}

		#region Unity

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
            use = this;
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
			if (sceneRoot == null)
			{
				GameObject anatomyRoot = GameObject.FindGameObjectWithTag("AnatomyRoot");
				if (anatomyRoot == null)
				{
					anatomyRoot = new GameObject("AnatomyRoot");
					anatomyRoot.tag = "AnatomyRoot";
				}

				GameObject dicomRoot = new GameObject("DicomRoot");
				sceneRoot = dicomRoot.transform;
				sceneRoot.parent = anatomyRoot.transform;
				sceneRoot.localScale = Vector3.one;
				sceneRoot.localPosition = Vector3.zero;
				sceneRoot.localRotation = Quaternion.identity;
			}

			//Find dicom sets at start.
			ScanForSets();

			NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
		}

		/// <summary>
		/// Scans for sets.
		/// </summary>
		void ScanForSets()
		{
			DirectoryInfo directory = new DirectoryInfo(DicomController.use.pathToDefaultDicoms);
			if (!directory.Exists)
				return;

			DirectoryInfo[] directories = directory.GetDirectories();
			foreach (DirectoryInfo di in directories)
			{
				FileInfo[] findCyd = di.GetFiles("*.cdm");
				if (findCyd.Length > 0)
				{
					MelreVanMeta cd = Utilities.DeserializeFromFile<MelreVanMeta>(findCyd[0].ToString());
					dicomMetas.Add(cd);
					cd.localFolderName = di.Name;
				}
			}
		}

		/// <summary>
		/// Loads the dicom.
		/// </summary>
		void LoadDicom()
		{
			string finalPath = string.Empty;
			//we first try to load from local folder
			if (!string.IsNullOrEmpty(currentMelreVanMeta.localFolderName))
			{ 
				finalPath = string.Format("{0}/{1}/{2}", pathToDefaultDicoms, currentMelreVanMeta.localFolderName, currentMelreVanMeta.dicomFileNameWithWildcard);
			}
			else if (!string.IsNullOrEmpty(currentMelreVanMeta.pathToData))
			{ 
				finalPath = string.Format ("{0}/{1}", currentMelreVanMeta.pathToData, currentMelreVanMeta.dicomFileNameWithWildcard);
			}
			else
			{
                Debug.LogWarning("Dicom path poorly defined");
				return;
			}

			string path = string.Format (finalPath, slice);

			_dicom = new DicomDecoder ();
			if (File.Exists (path))
				_dicom.DicomFileName = path;
			else
			{
				Debug.LogWarning ("Dicom file does not exist: " + path);
				return;
			}

			if (!_dicom.dicmFound)
				Debug.LogWarning("Dicom failed to load: " + path);
		}

		/// <summary>
		/// Calculates the pixels.
		/// </summary>
		void CalculatePixels()
		{
			_pixels.Clear();
			if (_dicom == null || !_dicom.dicmFound)
				_pixels.Add(Color.white);
			else if (_dicom.bitsAllocated == 16)
			{
				List<ushort> pix = new List<ushort>();
				_dicom.GetPixels16(ref pix);
				foreach (ushort p in pix)
				{
					float cval = _lookupValueTable16[p];
					_pixels.Add(new Color(cval, cval, cval));
				}
			}
			else
				Debug.LogWarning(String.Format("Unhandled {0} bits allocated", _dicom.bitsAllocated));

			if (OnImageUpdate != null)
				OnImageUpdate();
		}

		/// <summary>
		/// Determines if Lookup table should be calculated.
		/// </summary>
		void CalculateLookupTable()
		{
			if (_dicom == null || !_dicom.dicmFound)
				return;
			if (_dicom.bitsAllocated == 16)
				CalculateLookupTable16();
			else
				Debug.LogWarning(String.Format("Unhandled {0} bits allocated", _dicom.bitsAllocated));
		}

		void CalculateLookupTable16()
		{
			// Lookup table from pixel value to LDR values.  The window is centered on
			// luminance and its width is set by contrast (at least 2 levels).
			// Pixels at or below the window minimum are black, pixels at or above the
			// window maximum are white, and pixels in between are mapped linearly.
			int numLevels = 65536;
			float dynamicRange = numLevels * _contrast;
			if (dynamicRange < 2.0f)
				dynamicRange = 2.0f;
			float brightness = 0.5f * dynamicRange;
			float center = numLevels * _luminance;
			int minimum = (int)(center - brightness);
			int maximum = (int)(center + brightness);

			_lookupValueTable16 = new float[numLevels];
			for (int val = 0; val < numLevels; ++val)
			{
				if (val <= minimum)
					_lookupValueTable16[val] = 0.0f;
				else if (val >= maximum)
					_lookupValueTable16[val] = 1.0f;
				else
					_lookupValueTable16[val] = (val - minimum) / dynamicRange;
			}
		}
		#endregion
	}
}
