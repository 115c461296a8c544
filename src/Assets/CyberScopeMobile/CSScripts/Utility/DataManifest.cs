/*
 * Holds the data manifest, a list of CSData_ManifestItem entries loaded from a saved local XML
 * file, a bundled resource or a web download coroutine. Each loader stores the XML text in
 * manifestContents and calls ReadXMLString. ReadXMLString deserialises the text, keeps only the
 * highest version of each dataName, drops a fixed set of items when the grade-appropriate setting
 * is on, and rebuilds the name-keyed dictionary. A successful download is written back to the
 * local file, so later starts can load it locally. Callers poll ManifestIsReady, WasErrorThrown
 * and GetProgress, then read entries through getters that look up the dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PelteTo;

public static class DataManifest
{

		//	internal vars
		private static string manifestFile;
		/// <summary>
		/// Raw XML text of the last manifest read; ReadXMLString parses this, so it must be set
		/// first.
		/// </summary>
		private static string manifestContents;
		private static float downloadProgress;
		private static string errorMessage;
		

		//	public vars
		public static Dictionary<string, CSData_ManifestItem > dataManifestList = new Dictionary <string, CSData_ManifestItem>();
		/// <summary>
		/// Deduplicated, filtered list in manifest order; SaveManifestLocally serialises this list,
		/// and the dictionary above is built from it, keyed by dataName.
		/// </summary>
		public static List<CSData_ManifestItem> dataManifest = new List<CSData_ManifestItem>();

		//	state vars
		private static bool manifestIsReady = false;
		/// <summary>
		/// Set true only by a failed download; the file and resource loaders reset it and report
		/// failure through their return value instead.
		/// </summary>
		private static bool errorWasThrown = false;


		//	methods

		//	try to get the manifest from a local save
		public static bool GetManifestFromLocalFile ()
		{
				errorWasThrown = false;
				string fileName = PathManager.use.localDataDirectory + "/csDataManifest.xml";
				Debug.Log ("checking file: " + fileName);
				// A missing file returns false without touching manifestIsReady, so a manifest
				// already loaded stays usable.
				if (! File.Exists (fileName)) {
						LogManager.AddWarning ("Local manifest doesn't exist", "DataManifest/GetManifestFromLocalFile");
						return false;
				}
		
				try {
						using (StreamReader sr = new StreamReader (fileName)) {
								manifestContents = sr.ReadToEnd ();
						}
				} catch (Exception e) {
						errorMessage = "Could not read local data manifest";
						manifestIsReady = false;
						LogManager.AddError ("File IO Error: " + e.Message, "DataManifest/GetManifestFromLocalFile");
						return false;
				}
								
				LogManager.AddLogItem ("Seccessfully read data manifest string from file: " + fileName, "DataManifest/GetManifestFromLocalFile");
				try {
						// Parse failures from ReadXMLString land in this catch and return false
						// with errorMessage set.
						ReadXMLString ();
				} catch (Exception e) {
						errorMessage = "Could not parse local data manifest";
						manifestIsReady = false;
						LogManager.AddError ("XML Parse Error: " + e.Message, "DataManifest/GetManifestFromLocalFile");
						return false;
				}
				return true;
		}

		//	try to get the manifest from the resources
		public static bool GetManifestFromResources ()
		{
				errorWasThrown = false;
				Debug.Log ("loading resource: csDataManifest");
				TextAsset asset = (TextAsset)Resources.Load ("csDataManifest");
				if (asset  == null) {
						LogManager.AddWarning ("Data Manifest list doesn't exist in the resources", "DataManifest/GetManifestFromResources");
						manifestIsReady = false;
						return false;
				}
				LogManager.AddLogItem ("Seccessfully read Data Manifest list string from resources.", "DataManifest/GetManifestFromResources");
				// Unlike the local file path, a parse exception here is not caught and propagates
				// to the caller.
				manifestContents = asset.text; ReadXMLString ();
				return true;
		}
		

		//	download the current list from the CDN (web)
		public static IEnumerator DownloadCurrentFromWeb ()
		{	
				errorWasThrown = false;
				// Cleared before the request so a caller polling ManifestIsReady waits for this
				// download rather than seeing an earlier load.
				manifestIsReady = false;
		
				string url = PathManager.use.mediaRootURL + "/manifests/csDataManifest.xml";
		
				WWW manifestDownload = new WWW (url);
				while (manifestDownload == null) {
						yield return null;
				}
				// Each frame the coroutine yields and records progress from 0 to 1 until the
				// request finishes or reports an error.
				while (! manifestDownload.isDone && manifestDownload.error == null) {
						downloadProgress = manifestDownload.progress;
						yield return null;
				}
				if (manifestDownload.isDone && manifestDownload.error == null) {
						manifestContents = manifestDownload.text;
						ReadXMLString ();
						// Saves the deduplicated and grade-filtered list, not the downloaded text,
						// so a later local load already lacks any removed items.
						SaveManifestLocally ();	//	saves to local file for subsequent fast loading
						manifestIsReady = true;
				} else if (manifestDownload.error != null) {
						Debug.LogError ("Error downloading current data manifest file: " + manifestDownload.error);
						errorMessage = "Error downloading data manifest: " + manifestDownload.error;
						errorWasThrown = true;
						yield break;
				} else {
						Debug.LogError ("This case should never happen");
						yield break;
				}
		}

		//	read the contents of the XML manifest into a local Dictionary for easier access;
		//	clears a pre-existing list if one exists
		private static void ReadXMLString ()
		{
				// Clearing empties the old list object before it is replaced, so any code still
				// holding that reference sees it empty.
				dataManifest.Clear ();				//	create database from xml file
		
				var ser = new XmlSerializer (typeof(List<CSData_ManifestItem>));
				TextReader txtRead = new StringReader (manifestContents);
				XmlReaderSettings readerSettings = new XmlReaderSettings ();
				// With no resolver, external entities and DTDs named in the XML are not fetched.
				readerSettings.XmlResolver = null;
				XmlReader xmlRead = XmlReader.Create (txtRead, readerSettings);
		
				// Deserialize throws on malformed XML; the local-file loader catches this, while
				// the resource loader and the download do not.
				dataManifest = (List<CSData_ManifestItem>)ser.Deserialize (xmlRead);
				txtRead.Dispose ();

				// Deduplication runs before the grade filter and the dictionary fill, so the
				// dictionary gets one item per name and MakeKeywordList runs once per kept item.
				CheckAndRemoveDuplicates ();
				CheckAndRemoveNonGradeAppropriateModels ();

				//	fill the dictionary for easier access by name
				dataManifestList.Clear ();
				foreach (CSData_ManifestItem item in dataManifest) {
						// The ContainsKey check skips any name still repeated, so Add cannot
						// throw.
						if (! dataManifestList.ContainsKey (item.dataName)) {
								dataManifestList.Add (item.dataName, item);
								item.MakeKeywordList ();
						}
				}
				LogManager.AddLogItem ("Seccessfully read data manifest from string. " + dataManifestList.Count + " data items.", "DataManifest/ReadXMLString");
				manifestIsReady = true;
		}

		/// <summary>
		/// Keeps the highest major.minor version of each dataName. Tracing A 1.0, A 2.0, A 1.5: A
		/// 1.0 is added; A 2.0 beats it, so A 1.0 is removed and A 2.0 added; A 1.5 loses to A 2.0
		/// and is skipped. With equal versions the earlier item stays.
		/// </summary>
		private static void CheckAndRemoveDuplicates ()
		{
				//	check for duplicates
				//	only keep the highest version of each data name
				List<CSData_ManifestItem> newList = new List<CSData_ManifestItem> ();
				bool itemFound;
				foreach (CSData_ManifestItem item in dataManifest) {
						itemFound = false;
						foreach (CSData_ManifestItem item_new in newList) {
								if (item.dataName == item_new.dataName) {
										Debug.Log (item.dataName);
										if (item.majorVersion > item_new.majorVersion) {
												// The break is needed because removing from newList
												// while enumerating it would make the inner loop
												// throw on its next step.
												newList.Remove (item_new);
												break;
										} else if (item.majorVersion == item_new.majorVersion && item.minorVersion > item_new.minorVersion) {
												newList.Remove (item_new);
												break;
										} else {
												itemFound = true;
										}
								}
						}
						if (! itemFound) {
								newList.Add (item);
						}
				}
				dataManifest.Clear ();
				foreach (CSData_ManifestItem item in newList) {
						dataManifest.Add (item);
				}
		}

		/// <summary>
		/// Gathers the items first and removes them afterwards, since removing from dataManifest
		/// inside its own foreach would throw.
		/// </summary>
		private static void CheckAndRemoveNonPublicModels ()
		{
				List<CSData_ManifestItem> removeList = new List<CSData_ManifestItem> ();
				foreach (CSData_ManifestItem item in dataManifest) {
						if (! item.isPublic) {
								removeList.Add (item);
						}
				}
				foreach (CSData_ManifestItem item in removeList) {
						dataManifest.Remove (item);
				}
		}

		private static void CheckAndRemoveNonGradeAppropriateModels ()
		{							
				// When the config flag is off, every item is kept.
				if (! AdditionalPlayerConfig.use.currentConfig.GradeAppropriate) {
						return;		//	exit here we don't need to do anything
				}
				List<string> itemsToRemove = new List<string> ();
				itemsToRemove.Add ("female_reproductive");
				itemsToRemove.Add ("male_reproductive");
				itemsToRemove.Add ("ovarian_cycle");
				itemsToRemove.Add ("human_uterus");
				itemsToRemove.Add ("female_pelvis");
				itemsToRemove.Add ("chlamydia_trachomatis");
				itemsToRemove.Add ("herpes");
				itemsToRemove.Add ("HIV");
				itemsToRemove.Add ("human_sperm");
				itemsToRemove.Add ("neisseria_gonorrhoeae");
				
				List<CSData_ManifestItem> removeList = new List<CSData_ManifestItem> ();
				foreach (CSData_ManifestItem item in dataManifest) {
						// Matching is on exact, case-sensitive dataName against the ten names
						// above; removed items never reach the dictionary, so GetItem returns null
						// for them.
						if (itemsToRemove.Contains (item.dataName)) {
								removeList.Add (item);
						}
				}
				foreach (CSData_ManifestItem item in removeList) {
						dataManifest.Remove (item);
				}
		}

		//	write the in-memory copy out to a local file
		public static void SaveManifestLocally ()
		{
				errorWasThrown = false;
				// Overwrites the file that GetManifestFromLocalFile reads; serialiser and file
				// errors are not caught here.
				string fileName = PathManager.use.localDataDirectory + "/csDataManifest.xml";

				var ser = new XmlSerializer (typeof(List<CSData_ManifestItem>));
				TextWriter txtWrite = new StreamWriter (fileName);
				ser.Serialize (txtWrite, dataManifest);
				txtWrite.Dispose ();
				LogManager.AddLogItem ("Seccessfully saved data manifest string to file.", "DataManifest/SaveManifestLocally");
		}
					

		//	return the list of data names dictionary keys
		public static string[] GetDataList ()
		{
				// Keys come back in the dictionary's enumeration order, which is not guaranteed to
				// match the manifest list.
				string[] dataList = new string[dataManifestList.Count];
				dataManifestList.Keys.CopyTo (dataList, 0);
				return dataList;
		}

		//	get the general item information
		public static string GetTitle (string dataName)
		{
				CSData_ManifestItem result = null;
				// An unknown name gives an empty string rather than null, as in the getters below;
				// GetItem returns null instead.
				if (dataManifestList.TryGetValue (dataName, out result)) {
						return result.title;
				}
				return string.Empty;
		}

		public static string GetDisc (string dataName)
		{
				CSData_ManifestItem result = null;
				if (dataManifestList.TryGetValue (dataName, out result)) {
						return result.disc;
				}
				return string.Empty;
		}

		public static string GetFilename (string dataName)
		{
				CSData_ManifestItem result = null;
				if (dataManifestList.TryGetValue (dataName, out result)) {
						return result.filename;
				}
				return string.Empty;
		}

		public static string GetCatagory (string dataName)
		{
				CSData_ManifestItem result = null;
				if (dataManifestList.TryGetValue (dataName, out result)) {
						return result.catagory;
				}
				return string.Empty;
		}

		public static string GetModelName (string dataName)
		{
				CSData_ManifestItem result = null;
				if (dataManifestList.TryGetValue (dataName, out result)) {
						return result.modelName;
				}
				return string.Empty;
		}

		//	is our internal manifest ready?
		public static bool ManifestIsReady ()
		{
				return manifestIsReady;
		}

		public static bool WasErrorThrown ()
		{
				return errorWasThrown;
		}

		public static string GetErrorMessage ()
		{
				return errorMessage;
		}

		//	current download progress
		public static float GetProgress ()
		{
				return downloadProgress;
		}

		public static CSData_ManifestItem GetItem (string dataName)
		{
				CSData_ManifestItem result = null;
				if (dataManifestList.TryGetValue (dataName, out result)) {
						return result;
				}
				return null;
		}

		//	editing functions
		public static void SetMajorVersionNumber (CSData_ManifestItem item, int setVersion)
		{
				// Only a strictly higher major version is accepted; the minor resets to 0 and the
				// filename is rebuilt, so item "cell" set to 3 gets filename "cell.3.0". The
				// dataName key in the dictionary is unchanged.
				if (item.majorVersion >= setVersion) {
						UnityEngine.Debug.Log ("Cannot set major version number that is less than or equal to the current version number");
						return;
				}
				item.majorVersion = setVersion;
				item.minorVersion = 0;
				item.filename = item.dataName + "." + item.majorVersion.ToString () + "." + item.minorVersion.ToString ();
		}

		public static CSData_ManifestItem AddNewManifestItem (string itemName, int majorVersion)
		{
				CSData_ManifestItem newItem = new CSData_ManifestItem ();
				newItem.dataName = itemName;
				newItem.majorVersion = majorVersion;
				newItem.minorVersion = 0;
				// Filename follows the dataName.major.minor pattern, e.g. "heart" with 2 gives
				// "heart.2.0".
				newItem.filename = newItem.dataName + "." + newItem.majorVersion.ToString () + "." + newItem.minorVersion.ToString ();
		
				newItem.dataName = itemName;
				newItem.modelName = itemName;
				newItem.title = string.Empty;
				newItem.disc = string.Empty;
				newItem.catagory = string.Empty;

				// Dictionary Add throws on an existing name before the list is touched, so a
				// duplicate leaves both collections unchanged.
				dataManifestList.Add (itemName, newItem);
				dataManifest.Add (newItem);
				return newItem;
		}
}
