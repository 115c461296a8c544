/*
 * Streams one collection's LOD asset bundles as a state machine that advances one step per frame
 * in Update. It waits for a StreamDataHandler on the same GameObject, then queues the collection's
 * LOD entries and takes the lowest level first. For each entry it reads a local file or downloads
 * it with WWW, decrypts it when a key phrase applies, builds an AssetBundle from memory, and
 * instantiates the chosen GameObject under this object's parent. The first pass applies collection
 * data to the model, and later passes hand their model to ApplyHighRes on that first root. The
 * static currentAssetStream lets only one handler advance at a time, and the handler destroys its
 * own GameObject once the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine.Analytics;

namespace PelteTo
{
	public class StreamAssetHandler : MonoBehaviour 
	{
		/// <summary>
		/// Shared by every handler. It holds either "free" or the collectionName of the handler
		/// allowed to advance. Update claims it when it is free and releases it on failure or after
		/// each loaded pass.
		/// </summary>
		public static string currentAssetStream = "free";
		/// <summary>
		/// Must be assigned before the first Update, because Update and GetFirstBundle read it
		/// without a null check.
		/// </summary>
		public CollectionManager.CACollection myCollection;
		/// <summary>
		/// Set from whichever request is pending: the WWW, the bundle creation or the asset load.
		/// It is reset to 0 once a download completes.
		/// </summary>
		public float progress;
		public string feedback = string.Empty; //so we know why it failed etc
		/// <summary>
		/// The LOD entry now being streamed. It is null until GetFirstBundle runs and again after
		/// the queue runs out.
		/// </summary>
		CollectionLODAsset currentAsset;

		string modelExtention
		{
			get
			{
				return ProductManager.use.assetBundleExtention;
			}
		}
		/// <summary>
		/// Pending LOD entries. GetFirstBundle fills it with a copy of the collection's list, so
		/// removing entries here leaves the collection metadata intact.
		/// </summary>
		List<CollectionLODAsset> lodAssetsToLoad = new List<CollectionLODAsset>();
		/// <summary>
		/// Returns -1 before the first entry is picked and after the last one has been taken.
		/// </summary>
		public int currentLOD
		{
			get
			{
				if(currentAsset != null)
				{
					return currentAsset.lodLevel;
				}
				return -1;
			}
		}
		
		/// <summary>
		/// Per-name loading override. With LoadAsync false, State_MakeBundle loads every GameObject
		/// synchronously and takes index BundleNumToLoad. With LoadAsync true, the async path is
		/// used, and BundleNumToLoad only matters when State_Loading finds the first asset's name
		/// in the table.
		/// </summary>
		struct LoadMethod
		{
			public bool LoadAsync;
			public int BundleNumToLoad;
			/// <summary>
			/// Index defaults to 1 when only the async flag is given.
			/// </summary>
			public LoadMethod(bool async)
			{
				this.LoadAsync = async;
				this.BundleNumToLoad = 1;
			}
			
			/// <summary>
			/// Passing only an index always selects the async path.
			/// </summary>
			public LoadMethod(int bundle)
			{
				this.LoadAsync = true;
				this.BundleNumToLoad = bundle;
			}
			
			public LoadMethod(bool async,int bundle)
			{
				this.LoadAsync = async;
				this.BundleNumToLoad = bundle;
			}
		}
		
		/// <summary>
		/// Keyed by collection name in State_MakeBundle and by the first loaded asset's name in
		/// State_Loading. Dictionary.Add throws on a duplicate key, so each name may appear only
		/// once in Start.
		/// </summary>
		Dictionary<string, LoadMethod> LoadMethodList = new Dictionary<string, LoadMethod>();
		/// <summary>
		/// Collections whose bundles are passed to AssetBundle.LoadFromMemoryAsync without
		/// decryption.
		/// </summary>
		List<string> Unity5CreatedModels = new List<string>();

		// State
		public enum State
		{
			init=0,
			waitingForData,
			downloadingAssetBundle,
			decryptingAssetBundle,
			makingBundle,
			loading,
			loaded,
			failed,
			loading_NonAsync,
		}
		/// <summary>
		/// Normal order is waitingForData, init, then downloadingAssetBundle when no local file is
		/// read, then decryptingAssetBundle, makingBundle, loading or loading_NonAsync, and loaded.
		/// From loaded it returns to init for each further LOD. Any step can jump to failed.
		/// </summary>
		public State state;

		
		/// <summary>
		/// Unity runs Start before the first Update, so dataHandler exists before
		/// State_WaitingForData reads it.
		/// </summary>
		void Start()
		{
			this.dataHandler = this.gameObject.AddComponent<StreamDataHandler>();
			this.state = State.waitingForData;


			// For example, new LoadMethod(1) means async with index 1. new LoadMethod(false,1)
			// makes State_MakeBundle take the second GameObject returned by LoadAllAssets.
			LoadMethodList.Add("allasaurus",new LoadMethod(1));
			LoadMethodList.Add("clock",new LoadMethod(0));
			LoadMethodList.Add("alternator",new LoadMethod(false,1));
			LoadMethodList.Add("bevel_gear",new LoadMethod(false,1));
			LoadMethodList.Add("worm_gear",new LoadMethod(false,1));
			LoadMethodList.Add("w16",new LoadMethod(false,1));
			LoadMethodList.Add("2speed_gearbox",new LoadMethod(false,1));
			LoadMethodList.Add("straight-8",new LoadMethod(false,1));
			LoadMethodList.Add("simple_I4",new LoadMethod(false,1));
			LoadMethodList.Add("helical_gears",new LoadMethod(false,1));
			LoadMethodList.Add("hydraulic_cylinder",new LoadMethod(false,1));
			LoadMethodList.Add("Vertical_Steam_Engine",new LoadMethod(false,1));
			LoadMethodList.Add("auto_transmission",new LoadMethod(false,0));
			LoadMethodList.Add("Reduction_Gear",new LoadMethod(false,1));
			LoadMethodList.Add("gearbox_with_motor",new LoadMethod(false,0));
			LoadMethodList.Add("I4",new LoadMethod(false,1));
			LoadMethodList.Add("M72",new LoadMethod(false,1));
			LoadMethodList.Add("manual_transmission",new LoadMethod(false,1));
			LoadMethodList.Add("rack_in_pinion",new LoadMethod(false,0));
			LoadMethodList.Add("modello_single",new LoadMethod(false,1));
			LoadMethodList.Add("Diplodocus",new LoadMethod(false,0));
			LoadMethodList.Add("CA_Arenavirus",new LoadMethod(1));
			LoadMethodList.Add("Human_Cell",new LoadMethod(false,0));
			LoadMethodList.Add("HD_Intro_Human_arteries", new LoadMethod(true, 1));
			LoadMethodList.Add("rotax_4cyl", new LoadMethod(false, 1));
			LoadMethodList.Add("50_V8", new LoadMethod(false, 1));
			LoadMethodList.Add("beetle", new LoadMethod(false, 1));
			LoadMethodList.Add("Water_Displacement_Barge", new LoadMethod(1));
			LoadMethodList.Add("TreewithRoots", new LoadMethod(1));

			Unity5CreatedModels.Add("cotton");
			Unity5CreatedModels.Add("Saturn");
			Unity5CreatedModels.Add("human_skeleton");


		}


		/// <summary>
		/// Called once the data handler reports done. It copies the LOD list and takes the lowest
		/// level. An empty list reports an analytics error and fails the collection; otherwise the
		/// collection is marked streaming and the state moves to init.
		/// </summary>
		void GetFirstBundle()
		{
			lodAssetsToLoad = new List<CollectionLODAsset>(myCollection.meta.lodAssetBundles);
			currentAsset = GetQueuedAssetBundle();
			if(currentAsset == null)
			{
				
				///Send Analytics
				string analyticsData = "Analytics CollectionLoadingError: ";
				string eventName1 = "CollectionLoadingError";
				Dictionary<string, object> eventData1 = new Dictionary<string, object>();
				eventData1.Add("Product Name", ProductManager.use.product.ToString() );
				eventData1.Add("Hardware Platform", ApplicationVariables.use.hardwarePlatform.ToString() );
				eventData1.Add("Collection Name", myCollection.collectionName );
				eventData1.Add("Collection Platform", Path.GetFileName(PathManager.use.webModelURL));
				// Only a download sets modelDownloaded, so on this path the value is still false
				// and "Local" is reported.
				eventData1.Add("Local or Download", modelDownloaded ? "Download" : "Local");
				eventData1.Add("Trigger", AnalyticsData.use.currentLoadTrigger.ToString() + " Session");
				eventData1.Add("Error Message", "Could not get first LOD asset bundle data");
				analyticsData += Analytics.CustomEvent(eventName1, eventData1);
				Debug.Log(analyticsData);
				
				Debug.LogError("Problem getting first LOD asset bundle data for " + myCollection.collectionName);
				myCollection.state = CollectionManager.CACollection.State.failed;
				state = State.failed;
				return;
			}
			
			myCollection.state = CollectionManager.CACollection.State.streaming;
			state = State.init;
		}
		
		/// <summary>
		/// Linear scan for the smallest lodLevel. The strict less-than keeps the first of several
		/// equal levels. For example, levels [2,0,1] return the level 0 entry and leave [2,1]
		/// queued. An empty queue returns null.
		/// </summary>
		CollectionLODAsset GetQueuedAssetBundle()
		{
			int lowestLOD = -1;
			CollectionLODAsset result = null;

			foreach(CollectionLODAsset assetBundleData in lodAssetsToLoad)
			{
				int lod = assetBundleData.lodLevel;
				if(lowestLOD < 0 || lod < lowestLOD)
				{
					lowestLOD = lod;
					result = assetBundleData;
				}
			}
			
			if(lowestLOD >= 0)
			{
				lodAssetsToLoad.Remove(result);
			}
			return result;
			
		}

		/// <summary>
		/// A failed handler only gives up the shared token. Any other handler claims the token if
		/// it is free, returns at once if another collection holds it, and otherwise runs exactly
		/// one state step.
		/// </summary>
		void Update()
		{
			if(state == State.failed)
			{
				if(currentAssetStream == myCollection.collectionName)
				{
					// Frees the stream so the next handler can claim it in its own Update.
					currentAssetStream = "free";
				}
				return;
			}

			if(currentAssetStream == "free")
			{
				currentAssetStream = myCollection.collectionName;
			}
			
			if(currentAssetStream != myCollection.collectionName)
			{
				return;
			}
			if(state == State.waitingForData)
			{
				State_WaitingForData();
				return;
			}
			if(state == State.init)
			{
				State_Init();
				return;
			}
			if(state == State.downloadingAssetBundle)
			{
				State_Download();
				return;
			}
			if(state == State.decryptingAssetBundle)
			{
				State_Decrypting();
				return;
			}
			if(state == State.makingBundle)
			{
				State_MakeBundle();
				return;
			}
			if(state == State.loading)
			{
				State_Loading();
				return;
			}
			if(state == State.loaded)
			{
                // The token is freed before State_Loaded may send this handler back to init.
                // Another collection can therefore claim the stream between two LOD passes of this
                // one.
                currentAssetStream = "free";
				State_Loaded();
				return;
			}

			if(state == State.loading_NonAsync)
			{
				State_Loading_NonAsync();
				return;
			}

		}

		StreamDataHandler dataHandler;
		/// <summary>
		/// Polled each frame until the data handler reaches done or failed.
		/// </summary>
		void State_WaitingForData()
		{
			if(dataHandler.state == StreamDataHandler.State.done)
			{
				GetFirstBundle();
				return;
			}
			if(dataHandler.state == StreamDataHandler.State.failed)
			{
				myCollection.state = CollectionManager.CACollection.State.failed;
				this.state = State.failed;
				return;
			}
			feedback = "Waiting for data";
		}
		/// <summary>
		/// Waits while the entry's LOD is finer than CollectionManager's streamLODLevel. For
		/// example, with streamLODLevel 0, an entry at level 1 stays here. In local mode an
		/// existing file is read whole and the state skips straight to decryption. An IOException
		/// falls back to downloading.
		/// </summary>
		void State_Init()
		{
			if(currentAsset.lodLevel > CollectionManager.use.streamLODLevel)
			{
				feedback = "Waiting for LOD level";
				return;
			}
			bool doDownload = true;
			// Try to open locally
			if(ApplicationVariables.isLocal)
			{
				// Local paths are joined with a backslash. For one particular product value, the
				// filename comes from the collection metadata by LOD level instead of from the
				// entry.
				string filepath = PathManager.use.localModelDirectory + "\\" + currentAsset.assetBundleFilename;
				if(ProductManager.use.product == ProductManager.Product.ObvoRa)
				{
					filepath = PathManager.use.localModelDirectory + "\\" + myCollection.meta.GetCAModelFilename(currentAsset.lodLevel);
				}
				if(File.Exists(filepath))
				{
					Debug.Log("Model file is local: " + filepath);
					
					try 
					{
						using(FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
						{
							BinaryReader reader = new BinaryReader (fileStream);
							long totalByteCount = fileStream.Length;
							// Reads the whole file in one call, with the length cast to int.
							assetBundleBytes = reader.ReadBytes((int)totalByteCount);
							reader.Close();
							fileStream.Dispose();
							
							doDownload = false;
							state = State.decryptingAssetBundle;
						}
					} 
					catch (IOException) 
					{
						doDownload = true;
					}
					
				}
				
			}
			if(doDownload)
			{
				// Download file instead
				string filepath = PathManager.use.webModelURL + "/" + currentAsset.assetBundleFilename;
				if(ProductManager.use.product == ProductManager.Product.ObvoRa)
				{
					filepath = PathManager.use.webModelURL + "/" + myCollection.meta.GetCAModelFilename(currentAsset.lodLevel);
				}
				Debug.Log ("File needs to be downloaded: " + filepath);
				// The request starts at once; State_Download polls it on the following frames.
				currentWWW = new WWW(filepath);
				this.state = State.downloadingAssetBundle;
				feedback = "WWW initiated for Asset";
				
			}
		}
		
		WWW currentWWW;


		bool modelDownloaded = false;
		/// <summary>
		/// Sets modelDownloaded on the first poll, so every later analytics event reports
		/// "Download". The error is checked before isDone, so a finished request that has an error
		/// still fails.
		/// </summary>
		void State_Download()
		{
			this.modelDownloaded = true;
			if(!string.IsNullOrEmpty(currentWWW.error))
			{
				///Send Analytics
				string analyticsData = "Analytics CollectionLoadingError: ";
				string eventName1 = "CollectionLoadingError";
				Dictionary<string, object> eventData1 = new Dictionary<string, object>();
				eventData1.Add("Product Name", ProductManager.use.product.ToString() );
				eventData1.Add("Hardware Platform", ApplicationVariables.use.hardwarePlatform.ToString() );
				eventData1.Add("Collection Name", myCollection.collectionName );
				eventData1.Add("Collection Platform", Path.GetFileName(PathManager.use.webModelURL));
				eventData1.Add("Local or Download", modelDownloaded ? "Download" : "Local");
				eventData1.Add("Trigger", AnalyticsData.use.currentLoadTrigger.ToString() + " Session");
				eventData1.Add("Error Message", currentWWW.error);
				analyticsData += Analytics.CustomEvent(eventName1, eventData1);
				Debug.Log(analyticsData);
				
				feedback = string.Format("WWW Error for Asset {0}: {1}", currentWWW.url, currentWWW.error);
				Debug.LogError(currentWWW.url + " failed to stream" );
				myCollection.state = CollectionManager.CACollection.State.failed;
				this.state = State.failed;
				return;
			}
			
			if(currentWWW.isDone)
			{
				// The downloaded bytes go through the same decrypting step as a local file.
				assetBundleBytes = currentWWW.bytes;
				this.state = State.decryptingAssetBundle;
				this.progress = 0;
				return;
			}
			
			progress = currentWWW.progress;
			feedback = string.Format("Downloading {0}: {1}", currentWWW.url, currentWWW.progress);
			
		}
		
		
		
		/// <summary>
		/// Handed from state to state: raw bytes, then the bundle creation request, then the asset
		/// load request.
		/// </summary>
		byte[] assetBundleBytes;
		AssetBundleCreateRequest createBundleRequest;
		AssetBundleRequest assetBundleRequest;
		
		Object LoadAssetObject;
		/// <summary>
		/// Empty or null bytes fail the load. With no key phrase, or a collection listed in
		/// Unity5CreatedModels, the bytes are loaded as they are. Otherwise they are decrypted
		/// using the key phrase, a filename derived from the collection name with ".csModel"
		/// appended, and a fixed salt. Both branches start an async bundle creation.
		/// </summary>
		void State_Decrypting()
		{
			if(assetBundleBytes == null || assetBundleBytes.Length == 0)
			{
				///Send Analytics
				string analyticsData = "Analytics CollectionLoadingError: ";
				string eventName1 = "CollectionLoadingError";
				Dictionary<string, object> eventData1 = new Dictionary<string, object>();
				eventData1.Add("Product Name", ProductManager.use.product.ToString() );
				eventData1.Add("Hardware Platform", ApplicationVariables.use.hardwarePlatform.ToString() );
				eventData1.Add("Collection Name", myCollection.collectionName );
				eventData1.Add("Collection Platform", Path.GetFileName(PathManager.use.webModelURL));
				eventData1.Add("Local or Download", modelDownloaded ? "Download" : "Local");
				eventData1.Add("Trigger", AnalyticsData.use.currentLoadTrigger.ToString() + " Session");
				eventData1.Add("Error Message", "Asset bundle byte array is empty or null");
				analyticsData += Analytics.CustomEvent(eventName1, eventData1);
				Debug.Log(analyticsData);
				
				Debug.LogError("Asset bundle byte array is empty or null");
				feedback = "There is a problem with the asset bundle byte array";
				myCollection.state = CollectionManager.CACollection.State.failed;
				this.state = State.failed;
				return;
			}
			
			string keyPhrase = ProductManager.use.assetKeyphrase;
			if(string.IsNullOrEmpty(keyPhrase) || Unity5CreatedModels.Contains(this.myCollection.collectionName))
			{
				// Load Asset Bundle!
				byte[] Bytes = assetBundleBytes;
				createBundleRequest = AssetBundle.LoadFromMemoryAsync(Bytes);
				this.state = State.makingBundle;
				
			}
			else
			{
				// The filename argument is built from ModelManifest and DataManifest lookups on
				// the collection name, followed by ".csModel".
				byte[] d_Bytes = CryptKeeper.DecryptBytes(assetBundleBytes, keyPhrase, ModelManifest.GetFilename(DataManifest.GetModelName(this.myCollection.collectionName))+".csModel", 
				                                          "YOUR_16CHAR_SALT" );
				// Load Asset Bundle!
				createBundleRequest = AssetBundle.LoadFromMemoryAsync(d_Bytes);
				this.state = State.makingBundle;
				
			}
			
			
			// In local mode the bytes as read or downloaded, not the decrypted ones, are written
			// to the same path State_Init checks. A later local load therefore still passes
			// through this decryption.
			if(ApplicationVariables.isLocal)
			{
				// save local copy!
				string filepath = PathManager.use.localModelDirectory + "\\" + currentAsset.assetBundleFilename;
				if(ProductManager.use.product == ProductManager.Product.ObvoRa)
				{
					filepath = PathManager.use.localModelDirectory + "\\" + myCollection.meta.GetCAModelFilename(currentAsset.lodLevel);
				}
				
				// Any exception from the write is caught, and the state has already moved to
				// makingBundle.
				try 
				{
					using (FileStream SourceStream = new FileStream(filepath, FileMode.Create, System.IO.FileAccess.Write, FileShare.Read)) 
					{
						SourceStream.Write(assetBundleBytes,0, assetBundleBytes.Length);
					}
				} 
				catch 
				{
					
				}
			}
			
		}
		/// <summary>
		/// Waits for the async bundle creation to finish. A null request or a null resulting bundle
		/// fails the collection. A collection whose override disables async loading goes to the
		/// synchronous path; every other collection loads rootObjectName asynchronously.
		/// </summary>
		void State_MakeBundle()
		{
			// AssetBundle
			if(createBundleRequest == null)
			{
				///Send Analytics
				string analyticsData = "Analytics CollectionLoadingError: ";
				string eventName1 = "CollectionLoadingError";
				Dictionary<string, object> eventData1 = new Dictionary<string, object>();
				eventData1.Add("Product Name", ProductManager.use.product.ToString() );
				eventData1.Add("Hardware Platform", ApplicationVariables.use.hardwarePlatform.ToString() );
				eventData1.Add("Collection Name", myCollection.collectionName );
				eventData1.Add("Collection Platform", Path.GetFileName(PathManager.use.webModelURL));
				eventData1.Add("Local or Download", modelDownloaded ? "Download" : "Local");
				eventData1.Add("Trigger", AnalyticsData.use.currentLoadTrigger.ToString() + " Session");
				eventData1.Add("Error Message", "Created GameObject is empty or null");
				analyticsData += Analytics.CustomEvent(eventName1, eventData1);
				Debug.Log(analyticsData);
				
				Debug.LogError("createBundleRequest is empty or null");
				feedback = "There is a problem with the asset bundle byte array";
				myCollection.state = CollectionManager.CACollection.State.failed;
				this.state = State.failed;
				return;
				
			}
			if(createBundleRequest.isDone)
			{
				// No asset bundle... Did we fail?
				if(createBundleRequest.assetBundle == null)
				{
					///Send Analytics
					string analyticsData1 = "Analytics CollectionLoadingError: ";
					string eventName2 = "CollectionLoadingError";
					Dictionary<string, object> eventData2 = new Dictionary<string, object>();
					eventData2.Add("Product Name", ProductManager.use.product.ToString() );
					eventData2.Add("Hardware Platform", ApplicationVariables.use.hardwarePlatform.ToString() );
					eventData2.Add("Collection Name", myCollection.collectionName );
					eventData2.Add("Collection Platform", Path.GetFileName(PathManager.use.webModelURL));
					eventData2.Add("Local or Download", modelDownloaded ? "Download" : "Local");
					eventData2.Add("Trigger", AnalyticsData.use.currentLoadTrigger.ToString() + " Session");
					eventData2.Add("Error Message", "Created GameObject is empty or null");
					analyticsData1 += Analytics.CustomEvent(eventName2, eventData2);
					Debug.Log(analyticsData1);
					
					Debug.LogError("createBundleRequest is empty or null");
					feedback = "There is a problem with the asset bundle byte array";
					myCollection.state = CollectionManager.CACollection.State.failed;
					this.state = State.failed;
					return;
					
				}
				
				if(LoadMethodList.ContainsKey(myCollection.collectionName))
				{
					LoadMethod lm = LoadMethodList[myCollection.collectionName];
					if(!lm.LoadAsync)
					{
						
						// Loads every GameObject in the bundle within this frame; the override
						// index then selects one.
						Object[] os = createBundleRequest.assetBundle.LoadAllAssets(typeof(GameObject));
						
						LoadAssetObject = os[lm.BundleNumToLoad];
						state = State.loading_NonAsync;
						return;
					}
				}
				// Only this path leaves an AssetBundleRequest, which State_Loading reads through
				// its asset and allAssets.
				assetBundleRequest = createBundleRequest.assetBundle.LoadAssetAsync(currentAsset.rootObjectName, typeof(GameObject));
				this.state = State.loading;
				return;
				
				
			}
			this.progress = createBundleRequest.progress;
			feedback = string.Format("Making asset bundle", this.createBundleRequest.progress);
		}
		
		/// <summary>
		/// Instantiates the object picked in State_MakeBundle in a single frame, then follows the
		/// same parenting and pass logic as State_Loading.
		/// </summary>
		void State_Loading_NonAsync()
		{
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(LoadAssetObject);
			
			if(go == null)
			{
				///Send Analytics
				string analyticsData1 = "Analytics CollectionLoadingError: ";
				string eventName2 = "CollectionLoadingError";
				Dictionary<string, object> eventData2 = new Dictionary<string, object>();
				eventData2.Add("Product Name", ProductManager.use.product.ToString() );
				eventData2.Add("Hardware Platform", ApplicationVariables.use.hardwarePlatform.ToString() );
				eventData2.Add("Collection Name", myCollection.collectionName );
				eventData2.Add("Collection Platform", Path.GetFileName(PathManager.use.webModelURL));
				eventData2.Add("Local or Download", modelDownloaded ? "Download" : "Local");
				eventData2.Add("Trigger", AnalyticsData.use.currentLoadTrigger.ToString() + " Session");
				eventData2.Add("Error Message", "Created GameObject is empty or null");
				analyticsData1 += Analytics.CustomEvent(eventName2, eventData2);
				Debug.Log(analyticsData1);
				
				Debug.LogError("Created Game Object empty or null");
				myCollection.state = CollectionManager.CACollection.State.failed;
				this.state = State.failed;
				return;
			}
			// Set up parent
			go.transform.parent= this.transform.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			
			// The first pass runs ApplyData, which sets rootObject. Later passes call ApplyLOD,
			// which depends on that rootObject.
			if(this.lodPass == 0)
			{
				//setup myCollection CAData
				this.ApplyData(go);
			}
			else
			{
				// add ApplyHighRes
				ApplyLOD(go);
			}
			
			// State done
			this.state = State.loaded;
			
			this.feedback = string.Format("{0} streaming is complete!", currentAsset.rootObjectName);
		}
		
		/// <summary>
		/// Waits for the async load and then picks the object to instantiate. For one particular
		/// product value it takes the last entry of allAssets. Otherwise, when asset is non-null,
		/// it tries these in order: the override index when the first asset's name is in
		/// LoadMethodList; the first asset whose lossyScale.x is not 1; the first asset whose first
		/// child has localScale.x equal to 1; and finally the last asset.
		/// </summary>
		void State_Loading()
		{
			// Gameobject data loaded!
			if(assetBundleRequest.isDone)
			{
				// Create "root" backup
				GameObject go = null;
				
				if (ProductManager.use.product  == ProductManager.Product.ObvoRa)
				{
					go = (GameObject)UnityEngine.Object.Instantiate(assetBundleRequest.allAssets[assetBundleRequest.allAssets.Length - 1]);
					
					Debug.Log("CA method 2");
				}
				else
				{
					
					if(assetBundleRequest.asset != null)
					{
						bool bGoAssigned = false;
						// Special permutation for motor
						GameObject lodRoot = (GameObject)assetBundleRequest.allAssets[0];
						// Looked up by the first loaded asset's name, not by the collection name
						// used in State_MakeBundle.
						if(this.LoadMethodList.ContainsKey(lodRoot.name.ToString()))
						{
							
							int BundleNum = this.LoadMethodList[lodRoot.name.ToString()].BundleNumToLoad;
							Debug.Log("Using preset load method: " +BundleNum);
							
							go = (GameObject)UnityEngine.Object.Instantiate(assetBundleRequest.allAssets[BundleNum]);
							bGoAssigned = true;
						}	
						
						if(!bGoAssigned)
						{
							foreach(Object o in assetBundleRequest.allAssets)
							{
								GameObject doTest = (GameObject)o;
								// For example, an asset scaled 0.01 in x is chosen here ahead of
								// an asset scaled 1.
								if(doTest.transform.lossyScale.x != 1)
								{
									go = (GameObject)UnityEngine.Object.Instantiate(o);
									bGoAssigned = true;
									break;
								}
								
							}
						}
						if(!bGoAssigned)
						{
							foreach(Object o in assetBundleRequest.allAssets)
							{
								GameObject doTest = (GameObject)o;
								if(doTest.transform.childCount > 0)
								{
									if(doTest.transform.GetChild(0).transform.localScale.x == 1)
									{
										go = (GameObject)UnityEngine.Object.Instantiate(o);
										bGoAssigned = true;
										break;
									}
								}
								
							}
						}
						if(!bGoAssigned)
						{
							go = (GameObject)UnityEngine.Object.Instantiate(assetBundleRequest.allAssets[assetBundleRequest.allAssets.Length-1]);

						}
					}
				}

				// Reached when no candidate was instantiated, for example when asset was null
				// outside the special product.
				if(go == null)
				{
					///Send Analytics
					string analyticsData1 = "Analytics CollectionLoadingError: ";
					string eventName2 = "CollectionLoadingError";
					Dictionary<string, object> eventData2 = new Dictionary<string, object>();
					eventData2.Add("Product Name", ProductManager.use.product.ToString() );
					eventData2.Add("Hardware Platform", ApplicationVariables.use.hardwarePlatform.ToString() );
					eventData2.Add("Collection Name", myCollection.collectionName );
					eventData2.Add("Collection Platform", Path.GetFileName(PathManager.use.webModelURL));
					eventData2.Add("Local or Download", modelDownloaded ? "Download" : "Local");
					eventData2.Add("Trigger", AnalyticsData.use.currentLoadTrigger.ToString() + " Session");
					eventData2.Add("Error Message", "Created GameObject is empty or null");
					analyticsData1 += Analytics.CustomEvent(eventName2, eventData2);
					Debug.Log(analyticsData1);
					
					Debug.LogError("Created Game Object empty or null");
					myCollection.state = CollectionManager.CACollection.State.failed;
					this.state = State.failed;
					return;
				}
				// Set up parent
				go.transform.parent= this.transform.parent;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				
				if(this.lodPass == 0)
				{
					//setup myCollection CAData
					this.ApplyData(go);
				}
				else
				{
					// add ApplyHighRes
					ApplyLOD(go);
				}
				
				// State done
				this.state = State.loaded;
				
				this.feedback = string.Format("{0} streaming is complete!", currentAsset.rootObjectName);
				return;
			}
			// Still loading, so only progress and feedback are updated.
			this.progress = assetBundleRequest.progress;
			this.feedback = string.Format("Loading {0}: {1}", currentAsset.rootObjectName, this.progress);
		}
		/// <summary>
		/// 0 on the first bundle; State_Loaded increments it before each further LOD.
		/// </summary>
		int lodPass =0;
		
		
		/// <summary>
		/// Sends a CollectionLoaded analytics event, then unloads the bundle with false so
		/// instantiated objects remain. If no LOD entry is left, it marks the collection ready and
		/// destroys this GameObject, the StreamDataHandler included. Otherwise it advances lodPass
		/// and returns to init, where the next level waits on streamLODLevel.
		/// </summary>
		void State_Loaded()
		{
			Debug.Log("Analytics CollectionLoaded - " + myCollection.collectionName + ": " + Analytics.CustomEvent("CollectionLoaded", new Dictionary<string, object>
			                                                                                                       {
				{"Product Name", ProductManager.use.product.ToString()},
				{"Hardware Platform", ApplicationVariables.use.hardwarePlatform.ToString() },
				{"Collection Name", myCollection.collectionName },
				{"Collection Platform", Path.GetFileName(PathManager.use.webModelURL)},
				{"Local or Download", modelDownloaded ? "Download" : "Local"},
				{"Trigger", AnalyticsData.use.currentLoadTrigger.ToString() + " Session"}
			}));
			
			createBundleRequest.assetBundle.Unload(false);

			// Is there another?
			currentAsset = GetQueuedAssetBundle();
			if(currentAsset == null)
			{
				
				myCollection.state = CollectionManager.CACollection.State.ready;
				GameObject.Destroy(this.gameObject);
				
			}
			else
			{
				this.lodPass ++;
				// A new WWW is created in State_Init only if the next entry is not read locally.
				currentWWW = null;
				this.state = State.init;
			}
		}

		/// <summary>
		/// Set by ApplyData and read by ApplyLOD, so the first pass must finish before any later
		/// pass.
		/// </summary>
		Transform rootObject;
		/// <summary>
		/// Tags the root with AssetName, then gives each transform an id and sets it up. A
		/// transform whose name is in goDataLookup gets InitializeData with that data, and is
		/// deactivated if it has a ParticleSystem. Otherwise a bond is forced active as a scene
		/// object, a Light is deactivated, and a ParticleSystem gets scene-object setup and fresh
		/// shaders. Tag listeners are then notified.
		/// </summary>
		void ApplyData(GameObject root)
		{
			AssetName assetNameComp = root.AddComponent<AssetName>();
			assetNameComp.assetName = myCollection.collectionName;

			// bond connection
			Transform[] children = root.GetComponentsInChildren<Transform>();
			foreach(Transform tr in children)
			{
				DHLink_v2 dept = tr.GetComponent<DHLink_v2>();
				if(dept != null)
					continue;
				if(tr.parent != root.transform)
				{}

			}

			// scene object setup
			children = root.GetComponentsInChildren<Transform>();
			foreach(Transform tr in children)
			{
				string uid = assetNameComp.GetID(tr.gameObject);

				// Applying regular data
				CAData gameObjectData;
				// The match is by name, so every transform sharing a name receives the same
				// CAData.
				if(myCollection.goDataLookup.TryGetValue(tr.name, out gameObjectData))
				{
					InitializeData init = tr.gameObject.AddComponent<InitializeData>();
					init.forceActive = myCollection.setAllActive;
					init.SetToData(gameObjectData, uid);
					
					// particle hack
					ParticleSystem ps = tr.gameObject.GetComponent<ParticleSystem>();
					if(ps != null)
					{
						tr.gameObject.SetActive(false);
					}
					continue;
				}

				// Molecular Bond Hack
				DrawMolecularBond bond = tr.GetComponent<DrawMolecularBond>();
				if(bond != null)
				{
					InitializeData init = tr.gameObject.AddComponent<InitializeData>();
					init.forceActive = true;
					init.ApplySceneObjectOnly(uid, true);
					continue;
				}




				// experimental psrticle hack
				Light light = tr.GetComponent<Light>();
				if(light != null)
				{
					light.gameObject.SetActive(false);
					continue;
				}
				ParticleSystem ps2 = tr.GetComponent<ParticleSystem>();
				if(ps2 != null)
				{
					InitializeData init = tr.gameObject.AddComponent<InitializeData>();
					init.forceActive = true;
					init.ApplySceneObjectOnly(uid, false);

					Renderer rend = ps2.GetComponent<Renderer>();
					foreach(Material mat in rend.materials)
					{
						// Replaces each material's shader with the one Shader.Find returns for the
						// same shader name.
						mat.shader = Shader.Find(mat.shader.name);
					}
					continue;
				}
			}

			TagsController.Instance.BroadcastChange();

			rootObject = root.transform;
		}

		/// <summary>
		/// Flags every ApplyHighRes already on the first root with abort, then adds a new one that
		/// refers to this pass's model, so the newest pass carries the latest reference.
		/// </summary>
		void ApplyLOD(GameObject lodRoot)
		{
			ApplyHighRes[] removers = rootObject.GetComponents<ApplyHighRes>();
			foreach(ApplyHighRes remover in removers)
			{
				remover.abort = true;
			}

			ApplyHighRes lodAssigner = rootObject.gameObject.AddComponent<ApplyHighRes>();
			lodAssigner.lodReference = lodRoot.transform;
		}
	}
}
