using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using BrideDor;

namespace PelteTo {
	public class CollectionManager : SpawnedSingleton {
		private static CollectionManager _use;
		public static CollectionManager use { get {
			if (!_use) {
				if (SpawnedSingleton.rootGO == null) {
					return null;
				}
                _use = SpawnedSingleton.rootGO.AddComponent<CollectionManager>();
			}
			return _use;
		}}

        public class CACollection {
            public enum State {
                notLoaded,
                streaming,
                ready,
                failed
            }

            public State state = State.notLoaded;

            public string collectionName = string.Empty;

            //Meta data which limits dependents between collections when loading updates
            public CollectionMeta meta;

            public List<CollectionLODAsset> lodAssetBundles = new List<CollectionLODAsset>();

            /// <summary>
            /// Description data
            /// </summary>
            public Dictionary<string, CAData> goDataLookup = new Dictionary<string, CAData>();

            /// <summary>
            /// Describes if all objects in the collection should be set active
            /// </summary>
            public bool setAllActive;

            //This handles all of assetbundle downloading, decompression and instantiation via web and locally
            public StreamAssetHandler streamingAssetHandler;
        }

        public Dictionary<string,CACollection> collectionLookup = new Dictionary<string, CACollection>();

        private GameObject _anatomyRoot;
        //when streaming is this number, all objects that the user asks to view are vidable
        public int streamLODLevel;

		[HideInInspector]	public bool	isStreaming;


        List<CACollection> streamingCollections = new List<CACollection>();

        Dictionary<string,CollectionMeta> collectionMetaLookup = new Dictionary<string, CollectionMeta>();

        //this is the current active version name
        string manifestName = string.Empty;

        //The manifestContent of the whole file as string is updated when new version is availabe
        string manifestContents = string.Empty;

        //loading all assets for current session
        public void LoadEntireCollection(Notification n) {
            string collectionName = (string)n.data;
            LoadEntireCollection(collectionName);
        }
        public void LoadEntireCollection(string collectionName) {

            CACollection collection;
            if (!collectionLookup.TryGetValue(collectionName,out collection)) {
                Debug.LogWarning(string.Format("Collect {0} is not available",collectionName));
                return;
            }

            //first set the new focus location of the anatomy view page
            Vector3 focusPoint = collection.meta.GetFocusPos();
            FocusCamera.use.focusPoint = focusPoint;

            //don't need to change the camera position since, we won't immediately refocus
            Vector3 focusEuler = collection.meta.GetFocusRot().eulerAngles;
            focusEuler.x *= -1; // same inversion from collectioneditor
            focusEuler.y -= 180;  // undo adding 180 from focuscamera
            focusEuler.z =  0f;
            FocusCamera.use.focusRotation = Quaternion.Euler(focusEuler); // because of the translate(.x*1) in focuscamera
            
            //default distance is farther back
            float factor = 3;
            if (zSpaceController.use.isTracking) {
                factor = 2;
            }
            float myDistance = collection.meta.GetCameraPos().z  * factor;

            //setting the distance but don't lock or auto transition there
            FocusCamera.use.SetDistance(myDistance, true);

            //this is the data that gets reset if user clicks on reset
            FocusCamera.use.SetCurrentResetCameraData(focusPoint, focusEuler, myDistance);

            //this data will be cached to load all objects
            collection.setAllActive = true;

            //either load all models and make them active now or set the state to load it
            if (collection.state == CACollection.State.ready) {
                List<string> newActiveObjects = new List<string>();
                foreach ( KeyValuePair<string, CAData> pair in collection.goDataLookup ) {
                    newActiveObjects.Add(collection.collectionName + "\t" + pair.Key);
                }
                SceneObjectController.use.SetActiveObjectList(newActiveObjects);
            } else if (collection.state == CACollection.State.notLoaded) {
                TriggerAssetLoad(collection);
            }
        }

		void Awake() {
			_use = this;
            NotificationCenter.DefaultCenter().AddObserver(this, "LoadEntireCollection");
		}

		void Start() {
            InitManifestName();
            ReadDefaultManifest();
            SceneObjectController.use.OnActiveListChange += HandleOnActiveListChange;
        }

        //if a user sets a new/different set of active objects, we only stream in what they absolutely need.
        void HandleOnActiveListChange () {

            if (!isChecking) {
                StartCoroutine(CheckingForAllPreviousObjects());
                //we need to send the start notification again so the overlay remains shown.
                NotificationCenter.DefaultCenter().PostNotification(this, "AssetStreamingStarted");
            }

            List<string> objectsToSetActive = SceneObjectController.use.objectToSetActive;

            //since these objects could cover multiple asset bundles, we need to find their name but remove all duplicates
            List<string> newBundlesToStream = new List<string>();
            foreach (string myObject in objectsToSetActive) {
                if (string.IsNullOrEmpty(myObject)) {continue;}
                
                string bundlename = SceneObject.GetBundle(myObject);
                if (!newBundlesToStream.Contains(bundlename)) {
                    newBundlesToStream.Add(bundlename);
                }
            }

            //streaming all models that contain bundle group
            bool cachedBool = true;
            foreach (string bundleName in newBundlesToStream) {
                CACollection collection;
                if (!collectionLookup.TryGetValue(bundleName,out collection)) {
                    Debug.LogWarning(string.Format("Collection {0} is not available",bundleName));
                    continue;
                }

                //cannot load item if not ready
                if (collection.state == CACollection.State.notLoaded) {
                    TriggerAssetLoad(collection);

                    //there are collections loading, so the done loading fxn cannot be called
                    cachedBool = false;
                }
            }

            //Since there are no assetbundle to load, turn off loading screen, otherwise, we need to look for objects first
            if (cachedBool) {
                Invoke("DoneLoadingObjects",0.1f);
            }
        }

        //setup a stream handler for a specific collection (from manifest)
        void TriggerAssetLoad (CACollection collection) {
            Debug.Log("Loading " + collection.collectionName);
            streamLODLevel = 0;
            GameObject newHandler = new GameObject("DownloadHandler_"+collection.collectionName);
            collection.state = CACollection.State.streaming;
            _anatomyRoot = GameObject.FindGameObjectWithTag("AnatomyRoot");
            if (_anatomyRoot == null) {
                _anatomyRoot = new GameObject("_AnatomyRoot");
				_anatomyRoot.tag = "AnatomyRoot";
			}
            newHandler.transform.parent = _anatomyRoot.transform;
            StreamAssetHandler newCollectionContainer = newHandler.AddComponent<StreamAssetHandler>();
            
            newCollectionContainer.myCollection = collection;
            collection.streamingAssetHandler = newCollectionContainer;
            streamingCollections.Add(collection);
        }

        //download current manifest into manifestContents variable, then read it and save it locally
        public IEnumerator DownloadCurrentFromWeb() {

            string url = PathManager.use.mediaRootURL + "/manifests/" + manifestName + ".xml";

            WWW manifestDownload = new WWW(url);

            while (manifestDownload == null) {
                yield return null;
            }

            while (!manifestDownload.isDone && manifestDownload.error == null) {
                yield return null;
            }

            if (manifestDownload.isDone && manifestDownload.error == null) {

                //good to go, let us read the data
                manifestContents = manifestDownload.text;
                ReadManifestContent();
                
                SaveManifestLocally();

                yield break;
            }
            if (manifestDownload.error != null) {
                Debug.LogError("Error downloading current data manifest file: " + manifestDownload.error);
                yield break;
            }
            Debug.LogError("This case should never happen");
            yield break;
        }

        //manifest defines all things that we can download/view
        void ReadDefaultManifest() {

            collectionLookup.Clear();

            string filePath = PathManager.use.localDataDirectory + "\\" + manifestName + ".xml";
            List<CollectionMeta> temp = new List<CollectionMeta>();

            bool fileExists = false;

            //if we couldn't find the file which was loaded in localdata at editor load or from  the web/StreamingAssets, attempt to read the Resources.xml file for offline viewing
            if (fileExists == false) {

                Debug.Log("loading resource: " + manifestName);
                TextAsset xmlAsset = Resources.Load<TextAsset>(manifestName);
                manifestContents = xmlAsset.text;
            }

            ReadManifestContent();
        }

        void ReadManifestContent() {

            collectionLookup.Clear();
            List<CollectionMeta> tempList = Utilities.Deserialize<List<CollectionMeta>>(manifestContents);
            foreach (CollectionMeta newMeta in tempList) {
                CACollection newA = new CACollection();
                newA.collectionName = newMeta.collectionName;
                newA.meta = newMeta;
                collectionLookup.Add(newMeta.collectionName, newA);
            }
        }

        public void SaveManifestLocally() {

            string filePath = PathManager.use.localDataDirectory + "\\" + manifestName + ".xml";


            using (StreamWriter newWriter =  new StreamWriter(filePath, false)) {
                try {
                    newWriter.Write(manifestContents);
                }
                catch (IOException e) {
                    LogManager.AddError("File IO Error: " +e.Message, "SaveManifestLocally/CollectionManager");
                    return;
                }
            }
            LogManager.AddLogItem("Seccessfully saved collection manifest string to file.", "SaveManifestLocally/CollectionManager");
        }

        public Dictionary<string, string> GetMissingLocalDataFiles() {
            
            Dictionary<string,string> downloadPaths= new Dictionary<string, string>();

            //check for data missing from data directory
            foreach (KeyValuePair<string, CACollection> pair in collectionLookup) {

                //set file path and make sure it exists
                string filePath = PathManager.use.localDataDirectory + "\\" + pair.Value.meta.dataFileName;

                if (!File.Exists(filePath)) {
                    Debug.Log("missing: " + filePath);

                    string webPath = PathManager.use.webDataURL + "/" + pair.Value.meta.dataFileName;

                    downloadPaths.Add(webPath,filePath);
                }
            }

            return downloadPaths;
        }

        public Dictionary<string, string> GetMissingLocalModelFiles() {
            
            Dictionary<string,string> downloadPaths= new Dictionary<string, string>();

            //check for data missing from data directory
            foreach (KeyValuePair<string, CACollection> pair in collectionLookup) {

                //set file path and make sure it exists
                foreach (CollectionLODAsset lod in pair.Value.meta.lodAssetBundles) {
                    string filePath = PathManager.use.localModelDirectory+ "\\" + lod.assetBundleFilename;

                    if (!File.Exists(filePath)) {
                        Debug.Log("missing: " + filePath);

                        string webPath = PathManager.use.webModelURL+ "/" + lod.assetBundleFilename;
                        downloadPaths.Add(webPath,filePath);
                    }
                }
            }

            return downloadPaths;
        }

        //get the current manifest name
        void InitManifestName () {
            manifestName = ProductManager.use.manifestName;
        }

        void DoneLoadingObjects () {
            if (!SessionManager.use.hasInitialSession) {
                if (ProductManager.use.product == ProductManager.Product.ObvoRa) { 
                    AllObjectsBoundingBox.use.FocusCameraOnCurrentBoundingBox();
                }
            }
        }


        bool isChecking = false;

        //we need to wait until we are sure that the last streaming operation had no updates. 
        IEnumerator CheckingForAllPreviousObjects () {
            isChecking = true;
            float currentTime = 0f;
            bool triggerAssetLoadedAgain = true;
            while (currentTime < 1f) {

                //if we find something, we'll trigger
                if (isStreaming) {
                    triggerAssetLoadedAgain = false;
                }

                currentTime += Time.deltaTime;

                yield return null;
            }

            isChecking = false;
            if (triggerAssetLoadedAgain) {
                NotificationCenter.DefaultCenter().PostNotification(this, "AssetStreamingIsComplete");
                NotificationCenter.DefaultCenter().PostNotification(this, "ResetCurrentLanguage");
            }
        }

        //checks if any streamed collections are complete.
        void Update () {

            if (streamingCollections.Count == 0 )  {
                return;
            }

            //we cannot change what we are enumerating, so we cache what we want to remove after every iteration
            List<CACollection> collectionToRemove = new List<CACollection>();
            bool shouldIncrementLoadLevel = true;
        

            //check if any collection is done, and if so, we can move it to a seperate database
            foreach (CACollection collection in streamingCollections) {
                if (collection.state == CACollection.State.ready ||collection.state == CACollection.State.failed) {
                    collectionToRemove.Add(collection);
                }
                if (collection.state == CACollection.State.streaming) {
                    if (collection.streamingAssetHandler.currentLOD <= streamLODLevel) {
                        shouldIncrementLoadLevel = false;
                    }
                }
            }

            foreach (CACollection collection in collectionToRemove) {
                streamingCollections.Remove(collection);
            }

            if (streamingCollections.Count == 0) {
                streamLODLevel = 0;
                isStreaming = false;

                NotificationCenter.DefaultCenter().PostNotification(this, "AssetStreamingIsComplete");
                NotificationCenter.DefaultCenter().PostNotification(this, "ResetCurrentLanguage");

                Invoke("DoneLoadingObjects",0.1f);
            }
          
            //check if the low lodlevel streaming is complete and setup the high lod streaming
            else {
                if (!isStreaming) {
                    isStreaming = true;
                    NotificationCenter.DefaultCenter().PostNotification(this, "AssetStreamingStarted");
                }

                //if the streaming level is complete, lets start the next streaming
                if (shouldIncrementLoadLevel) {
                    streamLODLevel += 1;
                }
            }

        }
    }
}
