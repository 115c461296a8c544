/*
 * Holds the current model in static state and turns a model name into a loaded asset bundle in two
 * coroutine steps, which callers poll through bundleIsReady and errorThrown.
 * LoadLocalAssetBundleBytes fills assetBundleBytes from resources, the local model directory or
 * the web, and keeps a downloaded copy locally. MakeBytesIntoAssetBundle decrypts those bytes,
 * loads them as a bundle and publishes currentBundle, so it must run after the byte load has
 * succeeded. The caller fills modelRoot and children after instantiating the bundle, and
 * CalculateModelSize reads children to set modelBounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using PelteTo;

public class CSModelManager {

	//PUBLIC
	public static GameObject modelRoot;

	/// <summary>
	/// Maps each registered part's unique name to its object; CalculateModelSize reads the Renderer
	/// of each value.
	/// </summary>
	public static Dictionary<string,GameObject> children = new Dictionary<string,GameObject>();

	public static AssetBundle currentBundle;
	public static bool errorThrown=false;
	public static string errorMessage;
	public static bool bundleIsReady=false;

	public static float progress;
	
	/// <summary>
	/// Filled by LoadLocalAssetBundleBytes and consumed by MakeBytesIntoAssetBundle.
	/// </summary>
	public static byte[] assetBundleBytes;
	public static byte[] decryptedData;

	public static Bounds modelBounds;

	public static IEnumerator LoadLocalAssetBundleBytes(string modelName)
	{
		// Reset before the first yield, so a caller polling right after StartCoroutine never sees
		// a previous run's result.
		bundleIsReady = false;
		errorThrown = false;
		assetBundleBytes = null;
		
		string filename = ModelManifest.GetFilename(modelName);
		LogManager.AddLogItem("Getting bytes from " + filename,"CSModelManager/LoadLocalAssetBundleBytes");
		// An empty filename from the manifest is how an unknown model name shows up.
		if(filename==string.Empty)
		{
			Debug.Log("Could not get filename from model manifest");
			errorMessage = "Could not get filename";
			LogManager.AddError("Could not get filename from model manifest for " + modelName, "CSModelManager/LoadLocalAssetBundleBytes");
			errorThrown = true;
			yield break;			
		}
		string filenameNoExtension = filename;
		filename = filename + ".csModel";
		
		string localFilePath = PathManager.use.localModelDirectory + "/" + filename;
		LogManager.AddLogItem("MODEL: Loading bytes from " + localFilePath,"CSModelManager/LoadLocalAssetBundleBytes");
		
		
		// Sources are tried in this order: Resources/csModels by bare name, then the local file
		// with ".csModel", then the web URL with that same file name.
		TextAsset modelText = (TextAsset)Resources.Load("csModels/"+filenameNoExtension);
		if(modelText==null)
		{
			LogManager.AddWarning(filenameNoExtension + " doesn't exist in the csModels resources","CSModelManager/LoadLocalAssetBundleBytes");
		}
		if(modelText!=null)
		{
			try
			{
				assetBundleBytes = modelText.bytes;
				LogManager.AddLogItem("Model file loaded from resources: " + filenameNoExtension,"CSModelManager/LoadLocalAssetBundleBytes");
			}
			catch(IOException e)
			{
				errorThrown = true;
				errorMessage = "Error caught while loading file " + filename + "\n";
				errorMessage += e.Message;
				Debug.Log("IO Error Exception caught");
				LogManager.AddError(errorMessage,"LoadContents/LoadModel");
				yield break;			
			}		
			
		}	
		else	if(File.Exists(localFilePath))
		{
			
			try
			{
				using(FileStream fs = new FileStream(localFilePath, FileMode.Open, FileAccess.Read))
				{
					BinaryReader br = new BinaryReader(fs);
					long numBytes = fs.Length;
					// Reads the whole file in one call; the length is cast to int, so the file has
					// to fit in a single array.
					assetBundleBytes = br.ReadBytes((int)numBytes);
					br.Close();
					fs.Dispose();
				}
			}
			catch(IOException e)
			{
				errorThrown = true;
				errorMessage = "Error caught while loading file " + filename + "\n";
				errorMessage += e.Message;
				Debug.Log("IO Error Exception caught");
				LogManager.AddError(errorMessage,"LoadContents/LoadModel");
				yield break;			
			}
		}
		else
		{
			LogManager.AddWarning("File is not local. Trying to download","CSModelManager/GetLocalBundlel");
			string url = PathManager.use.webModelURL + "/" + filename;
			
			LogManager.AddLogItem("Downloading bytes from " + url,"CSModelManager/LoadLocalAssetBundleBytes");
			
			WWW www = new WWW(url);
			
			// Download progress is copied into progress each frame.
			while(!www.isDone)
			{
				progress = www.progress;
				yield return null;
			}
			
			// A non-null error ends the coroutine with bundleIsReady still false.
			if(www.error!=null)
			{
				errorThrown = true;
				errorMessage = "Error caught while downloading " + filename + "\n";
				errorMessage += www.error;
				Debug.Log("WWW error");
				LogManager.AddError(errorMessage,"CSModelManager/GetLocalBundle");
				yield break;
			}
			
			assetBundleBytes = www.bytes;
			
			// Writes the download to the local path so that a later load finds the file there. A
			// write failure only logs a warning, and the load still succeeds.
			try
			{
				using (FileStream stream = new FileStream(localFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
				{
					stream.Write(assetBundleBytes, 0, assetBundleBytes.Length);
				}
			}
			catch
			{
				LogManager.AddWarning("Could not write asset bundle locally","CSModelManager/GetLocalBundle");
			}
		}
		// Reached only when bytes came from one of the three sources.
		bundleIsReady = true;
	}

	public static IEnumerator MakeBytesIntoAssetBundle(string modelName)
	{
		bundleIsReady = false;
		errorThrown = false;
		
		// Needs the previous step's bytes; null or empty input fails at once, before any
		// decryption.
		if((assetBundleBytes==null)||(assetBundleBytes.Length==0))
		{
			Debug.Log("Asset bundle byte array is empty or null");
			errorMessage = "There is a problem with the asset bundle byte array";
			LogManager.AddError(errorMessage,"CSModelManager/MakeBytesIntoAssetBundle");
			errorThrown = true;
			yield break;
		} 
				
		
		string modelPass = "MODEL_PASSWORD_PLACEHOLDER";
		decryptedData = CryptKeeper.DecryptBytes(assetBundleBytes, modelPass, ModelManifest.GetFilename(modelName)+".csModel", "MODEL_IV_PLACEHOLDER");
		
		// The decrypted bytes are kept in decryptedData and loaded asynchronously, with progress
		// updated each frame.
		AssetBundleCreateRequest bundle = AssetBundle.LoadFromMemoryAsync(decryptedData);
		while(!bundle.isDone)
		{
			progress = bundle.progress;
			yield return null;
		}
		
		// A null bundle means the decrypted bytes did not form a loadable asset bundle.
		if(bundle.assetBundle==null)
		{
			errorMessage = "Could not create asset bundle for " + modelName;
			LogManager.AddError(errorMessage,"CSModelManager/MakeBytesIntoAssetBundle");
			errorThrown = true;
			yield break;
		}
		
		// Waits for the GameObject asset named like the model to finish loading before the bundle
		// is published.
		AssetBundleRequest request = bundle.assetBundle.LoadAssetAsync(modelName, typeof(GameObject));
		
		while(!request.isDone)
		{
			progress = request.progress;
			yield return null;
		}
		
		yield return null;
		// Published only after the asset load completes, immediately before bundleIsReady is set.
		currentBundle = bundle.assetBundle;
		
		bundleIsReady = true;
	}

	public static void CalculateModelSize()
	{
		// Starts from the first child's bounds so min and max don't begin at the origin, then
		// widens each axis. For example, children spanning x 0..2 and x -1..1 give x -1..2.
		bool firstOne = true;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach(GameObject child in children.Values)
		{
			// Every child needs a Renderer, or reading its bounds throws.
			Renderer childRenderer = child.GetComponent<Renderer>();

			if(firstOne)
			{
				min = childRenderer.bounds.min;
				max = childRenderer.bounds.max;

				firstOne = false;
			}
			else
			{
				for(int i = 0; i < 3; i++)
				{
					if(childRenderer.bounds.min[i]<min[i])
					{
						min[i] = childRenderer.bounds.min[i];
					}
					if(childRenderer.bounds.max[i]>max[i])
					{
						max[i] = childRenderer.bounds.max[i];
					}
				}

			}
		}

		// With no children, min and max stay zero and the result is an empty box at the origin.
		modelBounds = new Bounds(Vector3.zero,Vector3.zero);
		modelBounds.min = min;
		modelBounds.max = max;
	}
	
}
