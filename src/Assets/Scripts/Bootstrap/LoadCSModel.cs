/*
 * Loads a named data set and its matching model on request, then attaches per-object data to the
 * model's parts under a shared anatomy root. Awake finds or creates the root. Start loads both
 * manifests and only then subscribes to the LoadCSModelByDataName notification, whose string data
 * starts the LoadModel coroutine. LoadModel waits on both manifests and posts
 * AssetStreamingStarted. It then runs LoadData, runs LoadModelBytes only if the data loaded, and
 * runs ApplyDefaultData only if both succeeded, before posting AssetStreamingIsComplete. Results
 * pass between steps through the dataLoaded and modelLoaded flags and the static state in
 * CSDataManager and CSModelManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PelteTo;

public class LoadCSModel : MonoBehaviour {

	private GameObject _anatomyRoot = null;

	public bool doLoadTestFile=false;
	public string testFileName=string.Empty;

	/// <summary>
	/// Shared by every instance and not reset between loads, so suffixes keep growing. Each
	/// duplicate name gets the current value appended: a second "Rib" becomes "Rib1", and a later
	/// duplicate "Rib" becomes "Rib2".
	/// </summary>
	private static int uniqueNameAddition=1;

	/// <summary>
	/// Set by LoadData and LoadModelBytes and read by LoadModel after it awaits each one, to decide
	/// whether the next step runs.
	/// </summary>
	private bool dataLoaded = false;
	private bool modelLoaded = false;

	void Awake()
	{
		// Reuses an existing tagged root so that repeated loads share one parent, and otherwise
		// creates one. Assigning the tag needs "AnatomyRoot" to be defined among the project's
		// tags.
		_anatomyRoot = GameObject.FindGameObjectWithTag("AnatomyRoot");
		if(_anatomyRoot==null)
		{
			_anatomyRoot = new GameObject("_AnatomyRoot");
			_anatomyRoot.tag = "AnatomyRoot";
		}
	}

	void Start()
	{
		// If either manifest fails to load, the observer is never registered, so load
		// notifications are ignored for this component's lifetime.
		if(!DataManifest.GetManifestFromResources())
		{
			Debug.LogError("Data manifest not found in resources");
			return;
		}
		if(!ModelManifest.GetManifestFromResources())
		{
			Debug.LogError("Model manifest not found in resources");
			return;
		}

		//Ready to receive notification to load a new model
		NotificationCenter.DefaultCenter().AddObserver(this,"LoadCSModelByDataName");
	}

	void OnDestroy()
	{
		// Unregisters so the notification center no longer calls into this destroyed component.
		NotificationCenter.DefaultCenter().RemoveObserver(this,"LoadCSModelByDataName");
	}

	void LoadCSModelByDataName(Notification n)
	{
		// The notification's data must be the data name as a string; any other type makes this
		// cast throw.
		string dataName = (string)n.data;
		StartCoroutine(LoadModel(dataName));
	}

	IEnumerator LoadModel(string dataName)
	{
		// Waiting here lets a load request arrive before the manifests are ready without failing.
		while(!DataManifest.ManifestIsReady())
		{
			yield return null;
		}

		while(!ModelManifest.ManifestIsReady())
		{
			yield return null;
		}

		// Streaming is flagged before loading starts and cleared at the end whatever the outcome,
		// because failures below only skip steps through the flags rather than ending this
		// coroutine.
		NotificationCenter.DefaultCenter().PostNotification(this,"AssetStreamingStarted");
		CollectionManager.use.isStreaming = true;

		yield return null;

		yield return StartCoroutine(LoadData(dataName));

		// Looked up even when data loading failed, but only used when dataLoaded is true.
		string modelName = DataManifest.GetModelName(dataName);
		if(dataLoaded)
		{
			yield return StartCoroutine(LoadModelBytes(modelName));
		}

		if(dataLoaded && modelLoaded)
		{
			ApplyDefaultData();
		}

		yield return null;

		NotificationCenter.DefaultCenter().PostNotification(this,"AssetStreamingIsComplete");
		CollectionManager.use.isStreaming = false;
	}

	IEnumerator LoadData(string dataName)
	{
		while(!DataManifest.ManifestIsReady())
		{
			yield return null;
		}
		string filename = DataManifest.GetFilename(dataName);
		// Reset first so an early exit leaves it false instead of carrying the previous load's
		// result.
		dataLoaded = false;
		
		yield return null;
		if(filename==string.Empty)
		{
			Debug.Log("Could not get filename from data manifest");
			LogManager.AddError("Could not get filename from data manifest for " + dataName, "LoadContents/LoadData");
			yield break;
		}
		string filenameNoExtension = filename;
		// Set true before trying sources. A resources hit leaves it true, while the local-file
		// path overwrites it with that load's result.
		dataLoaded = true;
		filename = filename + ".csData";
		
		
		// Resources are tried with the bare name first; only when that fails is the local model
		// directory searched for the name plus ".csData".
		if(!CSDataManager.LoadDataFromResources(filenameNoExtension))
		{
			string localFilePath = PathManager.use.localModelDirectory + "/" + filename;
			LogManager.AddLogItem("Loading " + localFilePath, "LoadContents/LoadData");
			if(File.Exists(localFilePath))
			{			
				dataLoaded = CSDataManager.LoadDataFromFile(localFilePath);
			}
			else
			{
				Debug.LogError("Didn't find data file in resources or local");
				dataLoaded = false;
			}
		}
	}

	IEnumerator LoadModelBytes(string modelName)
	{
		LogManager.AddLogItem("Requesting Asset Bytes for " + modelName, "LoadContents/LoadModel");
		modelLoaded = false;
		
		while(!ModelManifest.ManifestIsReady())
		{
			yield return null;
		}
		
		// Started without being awaited. Completion is detected by polling bundleIsReady, which
		// that coroutine clears before its first yield and sets only on success, while errorThrown
		// signals failure.
		StartCoroutine(CSModelManager.LoadLocalAssetBundleBytes(modelName));
		
		yield return null;
		
		while(!CSModelManager.bundleIsReady)
		{
			if(CSModelManager.errorThrown)
			{
				Debug.LogError("Failed to get asset bundle");
				yield break;
			}
			yield return null;
		}

		
		yield return null;
		
		Debug.Log("Decrypting asset bundle...");
		// This coroutine clears bundleIsReady again when it starts, so the second polling loop
		// waits for the bundle rather than seeing the flag left by the byte load.
		StartCoroutine(CSModelManager.MakeBytesIntoAssetBundle(modelName));
		
		yield return null;
		
		
		while(!CSModelManager.bundleIsReady)
		{
			if(CSModelManager.errorThrown)
			{
				Debug.LogError("Make Bytes into Bundle failed");
				yield break;
			}
			yield return null;
		}
		
		yield return null;
		
		//Load from assetBundle
		CSModelManager.modelRoot = Instantiate(CSModelManager.currentBundle.mainAsset) as GameObject;
		// Drops entries from any earlier model before this one's parts are registered.
		CSModelManager.children.Clear();
		// Ensures an object holding both a MeshRenderer and a LineRenderer is registered once, by
		// the renderer branch, because the line branch skips it.
		List<GameObject> uniqueGOs = new List<GameObject>();

		AssetName assetName = CSModelManager.modelRoot.GetComponent<AssetName>();
		// Added with the model name when missing. It supplies the IDs for line objects here and
		// for data objects in ApplyDefaultData.
		if(assetName==null)
		{
			assetName = CSModelManager.modelRoot.AddComponent<AssetName>();
			assetName.assetName = modelName;
		}

		// Gathered once, so the second pass walks the same transforms and sees the MeshRenderers
		// added in the first pass.
		Transform[] transforms  = CSModelManager.modelRoot.GetComponentsInChildren<Transform>();
		//Replace all the skinned mesh renderers with meshrenders
		foreach(Transform currentTransform in transforms)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = currentTransform.GetComponent<SkinnedMeshRenderer>();
			if(skinnedMeshRenderer!=null)
			{
				// Each skinned mesh gets a MeshFilter, a MeshCollider and a MeshRenderer over its
				// shared mesh, and the skinned renderer is disabled, so the part is drawn and
				// hit-tested as a static mesh.
				MeshFilter meshFilter = currentTransform.gameObject.AddComponent<MeshFilter>();
				meshFilter.mesh = skinnedMeshRenderer.sharedMesh;
				
				MeshCollider meshCollider = currentTransform.gameObject.AddComponent<MeshCollider>();
				meshCollider.sharedMesh = skinnedMeshRenderer.sharedMesh;
				
				MeshRenderer meshRenderer = currentTransform.gameObject.AddComponent<MeshRenderer>();
				meshRenderer.sharedMaterials = skinnedMeshRenderer.materials;
					
				skinnedMeshRenderer.enabled = false;
				
				meshCollider.enabled = true;
				meshRenderer.enabled = true;
			}
		}

		foreach(Transform currentTransform in transforms)
		{

			MeshRenderer renderer = currentTransform.GetComponent<MeshRenderer>();
			if(renderer!=null)
			{
				GameObject childGO = renderer.gameObject;

				if(uniqueGOs.Contains(childGO))
				{
					continue;
				}
				uniqueGOs.Add(childGO);
				
				// Flattens the hierarchy by putting every rendered part directly under the model
				// root; assigning parent this way keeps the part's world position.
				if(childGO.transform.parent!=CSModelManager.modelRoot.transform)
				{
					childGO.transform.parent = CSModelManager.modelRoot.transform;
				}
				// Names are the dictionary keys, so a duplicate gets the counter appended first;
				// otherwise Add would throw on the existing key.
				if(CSModelManager.children.ContainsKey(childGO.name))
				{
					childGO.name += uniqueNameAddition.ToString();
					uniqueNameAddition++;
				}
				CSModelManager.children.Add(childGO.name,childGO);
			}

			LineRenderer line = currentTransform.GetComponent<LineRenderer>();
			if(line!=null)
			{
				GameObject childGO = line.gameObject;
				
				if(uniqueGOs.Contains(childGO))
				{
					continue;
				}
				uniqueGOs.Add(childGO);
				
				childGO.layer=LayerMask.NameToLayer("Anatomy");
				
				if(CSModelManager.children.ContainsKey(childGO.name))
				{
					childGO.name += uniqueNameAddition.ToString();
					uniqueNameAddition++;
				}

				// Line objects are not reparented. Instead they get a SceneObject carrying their
				// AssetName ID, and they are made active when there is no initial session.
				string myID = assetName.GetID(childGO);

				SceneObject so = childGO.AddComponent<SceneObject>();
				so.myID = myID;
				if(!SessionManager.use.hasInitialSession)
				{
					SceneObjectController.use.AddObjectToActiveList(myID);
				}
				CSModelManager.children.Add(childGO.name,childGO);
			}
		}
		
		LogManager.AddLogItem(modelName + " loaded with " + CSModelManager.children.Count.ToString() + " objects", "LoadContent/LoadModelBytes");
		// The model is parented under the anatomy root only after all of its parts are registered.
		CSModelManager.modelRoot.transform.parent = _anatomyRoot.transform;
		modelLoaded = true;
		
		yield return null;
	}

	void ApplyDefaultData()
	{
		// Relies on LoadModelBytes having set modelRoot and ensured that it has an AssetName.
		AssetName assetName = CSModelManager.modelRoot.GetComponent<AssetName>();

		foreach(CSObjectInfo info in CSDataManager.currentData.csObjects)
		{
			// Entries that resolve to no scene object are logged and skipped. Each other entry
			// becomes a CAData with a copied tag list and is handed with its ID to a new
			// InitializeData component.
			GameObject currentGameObject = info.GetGameObject();
			if(currentGameObject==null)
			{
				Debug.LogWarning("Could not get a game object for " + info.goName);
				continue;
			}

			CAData data = new CAData();
			data.goName = currentGameObject.name;
			data.defaultLabel = info.defaulLabel;
			data.tags = new List<string>(info.tags);

			string goId = assetName.GetID(currentGameObject);
			if(!SessionManager.use.hasInitialSession)
			{
				SceneObjectController.use.AddObjectToActiveList(goId);
			}
			InitializeData iData = currentGameObject.AddComponent<InitializeData>();

			iData.SetToData(data,goId);
		}

	}

}
