/*
 * Holds the loaded object data in static state and fills it by XML-deserializing a CSData document
 * from a resources text asset, a file path or a download. Each loader clears currentData and then
 * replaces it with the deserialized object. The two synchronous loaders report success through
 * their return values. The web coroutine reports through dataIsReady, errorThrown, errorMessage
 * and progress, which callers poll. SaveData writes currentData back out as XML.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using PelteTo;

//used to parse and hold data about GameObjects that the program might need to work with
public class CSDataManager  {

	public delegate void CSDataManagerEvent(string message);
	public static event CSDataManagerEvent cameraInitialized;

	public static float progress = 0.0f;
	
	public static bool errorThrown=false;
	public static string errorMessage;
	
	public static bool dataIsReady=false;

	public static CSData currentData = new CSData();

	public static string currentDataName;

/*	
	*
	* Helper functions
	* 
	*/
#region Load

	public static bool LoadDataFromResources(string dataFileName)
	{
		Debug.Log("in CSDataManager");
		// Looks under Resources/csData by the name without extension. A missing asset returns
		// false before anything is cleared, so currentData is left untouched.
		TextAsset theText = (TextAsset)Resources.Load("csData/" + dataFileName);
		if(theText == null)
		{
			LogManager.AddWarning(dataFileName + " doesn't exist in the csData resources","CSDataManager/LoadDataFromResources");
			return false;
		}		
		
		// Cleared before parsing, so a parse failure leaves the data empty instead of holding the
		// previous load.
		currentData.ClearData();

		XmlSerializer deserializer = new XmlSerializer(typeof(CSData));
		try
		{
			using(Stream stream = PelteTo.Utilities.GenerateStreamFromString(theText.text))
			{
				currentData = (CSData)deserializer.Deserialize(stream);
				stream.Dispose();
			}
		}
		catch(Exception e)
		{
			LogManager.AddError("Exception caught! " + e.ToString(),"CSDataManager/LoadDataFromResources");
			return false;
		}

		LogManager.AddLogItem("Data file successfully read from resources: " + dataFileName,"CSDataManager/LoadDataFromResources");

		return true;
	}
	
	public static bool LoadDataFromFile(string pathToData)
	{
		// As with resources, a failed read leaves currentData cleared and returns false; the
		// exception only goes to the console.
		currentData.ClearData();
		XmlSerializer deserializer = new XmlSerializer(typeof(CSData));
		try
		{
			using(TextReader textReader = new StreamReader(pathToData))
			{	
				currentData = (CSData)deserializer.Deserialize(textReader);
			}
		}
		catch(Exception e)
		{
			Debug.Log("Exception caught! " + e.ToString());
			return false;
		}
		LogManager.AddLogItem("DATA: Loaded from: " + pathToData,"CSDataManager/LoadDataFromFile");
		return true;
	}
	
	public static IEnumerator LoadDataFromWeb(string urlToData)
	{
		// Status fields are reset first so that a caller polling them sees only this download's
		// outcome.
		errorThrown = false;
		progress = 0;
		dataIsReady = false;

		//Have to wait for the data download to finish
		CSDownloadItem dli = DownloadManager.AddToQueue(urlToData,"Data",true);
		LogManager.AddLogItem("Reading Data from " + urlToData,"CSDataManager.LoadDataFromWeb");

		// Progress mirrors the queued download item each frame until it finishes.
		while(!dli.isFinished)
		{
			progress = dli.progress;
			yield return null;
		}
		// A non-empty error string ends the coroutine with errorThrown set and currentData
		// unchanged.
		if(!string.IsNullOrEmpty(dli.errorString))
		{
			Debug.Log("WWW error! " + dli.errorString);
			
			errorThrown = true;
			errorMessage = "Download error: " + dli.errorString;
			LogManager.AddError(errorMessage,"CSDataManager.LoadDataFromWeb");
			yield break;
		}

		currentData.ClearData();

		XmlSerializer deserializer = new XmlSerializer(typeof(CSData));
		XmlReaderSettings settings = new XmlReaderSettings();
		// DTDs are ignored and no resolver is set, so the downloaded text cannot pull in external
		// entities or documents.
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.XmlResolver = null;
		
		try
		{
			using(TextReader textReader = new StringReader(dli.wwwText))
			{
				using(XmlReader xmlReader = XmlReader.Create(textReader, settings))
				{
					currentData = (CSData)deserializer.Deserialize(xmlReader);
				}
			}
		}
		catch(Exception e)
		{
			// A parse failure sets errorThrown and leaves dataIsReady false, with currentData
			// already cleared.
			Debug.Log("Exception caught! " + e.ToString());
			errorThrown = true;
			errorMessage = "Error while downloading data file " + e.ToString();
			yield break;
		}
		dataIsReady = true;
	}
	
#endregion

#region Modify

	/// <summary>
	/// Overwrites the file at the path with currentData. Only IOException is caught and turned into
	/// false; other exceptions reach the caller.
	/// </summary>
	public static bool SaveData(string pathToData, bool removeItemsWithoutGameObject)
	{
		List<CSObjectInfo> transitional = new List<CSObjectInfo>();
		XmlSerializer serializer = new XmlSerializer(typeof(CSData));
		try
		{
			using(TextWriter textWriter = new StreamWriter(pathToData))
			{	
				serializer.Serialize(textWriter, currentData);
			}	
		}
		catch(IOException e)
		{
			Debug.Log("Exception caught! " + e.ToString());
			return false;
		}
		return true;
	}

#endregion

#region Helpers

	//Number of unique Game Objects in the model (should the model be loaded)
	public static int GetObjectCount()
	{
		return currentData.csObjects.Count;
	}

	public static void ClearData()
	{
		currentData.ClearData();		
	}

#endregion
}
