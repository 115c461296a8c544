/*
 * Holds the model manifest, a dictionary of CSModel_ManifestItem entries keyed by modelName,
 * loaded from a saved local XML file, a bundled resource or a web download coroutine. Each loader
 * sets manifestContents and calls ReadXMLString, which walks every csModel element by hand and
 * rebuilds the dictionary. SaveManifestLocally writes the raw XML text back to disk.
 * GetMissingLocalModelFiles compares the manifest filenames with the model files present in the
 * local model directory. Callers check ManifestIsReady, then read versions and filenames through
 * the getters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PelteTo;

public static class ModelManifest
{
		//	internal vars
		private static float downloadProgress;
		private static string errorMessage;
	
		//	public vars
		public static Dictionary<string, CSModel_ManifestItem > modelManifestList = new Dictionary <string, CSModel_ManifestItem> ();
	
		//	state vars
		private static bool manifestIsReady = false;
		/// <summary>
		/// Raw XML text from the last load; SaveManifestLocally writes exactly this string, so the
		/// saved file matches the source unchanged.
		/// </summary>
		private static string manifestContents = string.Empty;
		/// <summary>
		/// Set true by local read or save failures; only GetManifestFromResources and
		/// SaveManifestLocally reset it.
		/// </summary>
		private static bool errorWasThrown = false;

		//	methods
	
		//	try to get the manifest from a local save
		public static bool GetManifestFromLocalFile ()
		{
				string fileName = PathManager.use.localModelDirectory + "/csModelManifest.xml";
				if (! File.Exists (fileName)) {
						LogManager.AddWarning ("Local manifest doesn't exist", "ModelManifest/GetManifestFromLocalFile");
						return false;
				}
		
				try {
						using (StreamReader sr = new StreamReader (fileName)) {
								manifestContents = sr.ReadToEnd ();
						}
				} catch (Exception e) {
						errorWasThrown = true;
						errorMessage = "Could not read local model manifest";
						manifestIsReady = false;
						LogManager.AddError ("File IO Error: " + e.Message, "GetManifestFromLocalFile/ModelManifest");
						return false;
				}
								
				LogManager.AddLogItem ("Seccessfully read model manifest string from file.", "GetManifestFromLocalFile/ModelManifest");
				try {
						ReadXMLString ();
				} catch (Exception e) {
						// A parse failure sets errorMessage but leaves errorWasThrown as it was;
						// the false return is the signal.
						errorMessage = "Could not parse local model manifest";
						manifestIsReady = false;
						LogManager.AddError ("XML Parse Error: " + e.Message, "GetManifestFromLocalFile/ModelManifest");
						return false;
				}
				return true;
		}

		//	try to get the manifest from a local resource in bundle
		public static bool GetManifestFromResources ()
		{
				errorWasThrown = false;
				Debug.Log ("loading resource: csModelManifest");
				TextAsset asset = (TextAsset)Resources.Load ("csModelManifest");
				if (asset  == null) {
						LogManager.AddWarning ("Model Manifest list doesn't exist in the resources", "ModelManifest/GetManifestFromResources");
						manifestIsReady = false;
						return false;
				}
				LogManager.AddLogItem ("Seccessfully read Model Manifest list string from resources.", "ModelManifest/GetManifestFromResources");
				manifestContents = asset.text; ReadXMLString ();
				return true;
		}
	
		//	download the current list from the CDN (web)
		public static IEnumerator DownloadCurrentFromWeb ()
		{	
		
				string url = PathManager.use.mediaRootURL + "/manifests/csModelManifest.xml";
		
				WWW manifestDownload = new WWW (url);
				while (manifestDownload == null) {
						yield return null;
				}
				while (! manifestDownload.isDone && manifestDownload.error == null) {
						yield return null;
				}
				// On success the parsed dictionary replaces the old one and the text is saved
				// locally; on error only a log entry is written, and the ready flag keeps its
				// earlier value.
				if (manifestDownload.isDone && manifestDownload.error == null) {
						manifestContents = manifestDownload.text;
						ReadXMLString ();
						SaveManifestLocally ();
				} else if (manifestDownload.error != null) {
						Debug.LogError ("Error downloading current model manifest file: " + manifestDownload.error);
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
				//	create in-memory stream from the manifest contents	
				byte[] byteArray = System.Text.Encoding.UTF8.GetBytes (manifestContents);
				MemoryStream manifestStream = new MemoryStream (byteArray);
				manifestStream.Flush ();
				manifestStream.Position = 0;

				//	load stream into xml document
				XmlDocument xmlDoc = new XmlDocument ();
				// With no resolver, external entities and DTDs in the XML are not fetched.
				xmlDoc.XmlResolver = null;
				xmlDoc.Load (manifestStream);

				modelManifestList.Clear ();							//	create database from xml stream
				XmlNodeList nodes = xmlDoc.GetElementsByTagName ("csModel");
				foreach (XmlNode node in nodes) {
						CSModel_ManifestItem newManifestItem = new CSModel_ManifestItem ();
						// A csModel element without a modelName attribute makes the attribute
						// lookup null and throws, which the local-file loader reports as a parse
						// error.
						newManifestItem.modelName = node.Attributes ["modelName"].Value;
						foreach (XmlNode childNode in node.ChildNodes) {
								if (childNode.Name == "majorVersion") {
										// TryParse sets the field to 0 when the text is not a
										// number, so a malformed version reads as 0.
										int.TryParse (childNode.InnerText, out newManifestItem.majorVersion);
								} else if (childNode.Name == "minorVersion") {
										int.TryParse (childNode.InnerText, out newManifestItem.minorVersion);
								} else if (childNode.Name == "filename") {
										newManifestItem.filename = childNode.InnerText;
								}
						}
						// Unlike the data manifest, duplicates are not compared by version: the
						// first element with a name wins, and later ones are only logged.
						if (modelManifestList.ContainsKey (newManifestItem.modelName)) {
								UnityEngine.Debug.Log ("Duplicate model name found: " + newManifestItem.modelName);
						} else {
								modelManifestList.Add (newManifestItem.modelName, newManifestItem);
						}
				}		
				LogManager.AddLogItem ("Seccessfully read model manifest from string. " + modelManifestList.Count.ToString () + " model items.", "ReadXMLString/ModelManifest");
				manifestIsReady = true;
		}

		//	write the in-memory copy out to a local file
		public static void SaveManifestLocally ()
		{
				errorWasThrown = false;
				string fileName = PathManager.use.localModelDirectory + "/csModelManifest.xml";
				// Opens with append false, so the file is replaced. Only the write is guarded; the
				// return inside using still closes the writer but skips the success log.
				using (StreamWriter sw = new StreamWriter (fileName, false)) {
						try {
								sw.Write (manifestContents);
						} catch (IOException e) {
								errorWasThrown = true;
								errorMessage = "Could not write local model manifest";
								manifestIsReady = false;
								LogManager.AddError ("File IO Error: " + e.Message, "SaveManifestLocally/ModelManifest");
								return;	
						}
				}
				LogManager.AddLogItem ("Seccessfully saved model manifest string to file.", "SaveManifestLocally/ModelManifest");		
		}

		//check to see which models in the manifest don't exist locally
		public static Dictionary<CSModel_ManifestItem,string> GetMissingLocalModelFiles ()
		{
				Dictionary<CSModel_ManifestItem,string> returnValues = new Dictionary <CSModel_ManifestItem, string> ();
				foreach (KeyValuePair<string,CSModel_ManifestItem> item in modelManifestList) {
						// The expected path is the model directory, the manifest filename and the
						// .csModel extension, e.g. filename heart.2.0 checks
						// .../heart.2.0.csModel; each missing item maps to that full path.
						string filePath = PathManager.use.localModelDirectory + "/" + item.Value.filename + ".csModel";
						if (! File.Exists (filePath)) {
								UnityEngine.Debug.Log ("missing: " + filePath);
								returnValues.Add (item.Value, filePath);
						} else {
								UnityEngine.Debug.Log ("found: " + filePath);
						}
				}
				return returnValues;
		}

		//	return the list of model names dictionary keys
		public static string[] GetModelList ()
		{
				string[] modelList = new string[modelManifestList.Count];
				modelManifestList.Keys.CopyTo (modelList, 0);
				return modelList;
		}
				
		public static string GetFilename (string modelName)
		{
				CSModel_ManifestItem result;
				if (modelManifestList.TryGetValue (modelName, out result)) {
						return result.filename;
				} else {
						UnityEngine.Debug.LogError ("Model name not present in model manifest: " + modelName);
						return string.Empty;
				}
		}

		//	is our internal manifest ready?
		public static bool ManifestIsReady ()
		{
				return manifestIsReady;
		}

		//	get a model's major version
		public static int GetModelMajorVersion (string modelName)
		{
				CSModel_ManifestItem result;
				if (modelManifestList.TryGetValue (modelName, out result)) {
						return result.majorVersion;
				}
				// -1 marks an unknown name, since a parsed or defaulted version can be 0.
				return -1;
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
}
