/*
 * Builds the user, shared and per-product folder paths and the web and service URLs the program
 * uses, from a PathData XML resource and the operating system's special folders. On Awake it loads
 * PathData by the file name ProductManager.use supplies, chooses paths by the OS platform in
 * ApplicationVariables, creates each folder if it is missing, and clears the static
 * initWasSuccessful flag on any failure. Its Start coroutine then downloads the home links JSON,
 * keeping an encrypted copy in the device folder or reading that copy if the download fails, and
 * overwrites the link fields in pathData. Callers reach the one instance through use or Init,
 * which attach the component to rootGO.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

namespace PelteTo
{
  public class PathManager : SpawnedSingleton
  {

    #region Singleton
    /// <summary>
    /// The single instance; use and Init both add it to rootGO when it is unset.
    /// </summary>
    private static PathManager _use;
    /// <summary>
    /// Starts true and the shown code only ever sets it false, so one failed step marks the whole
    /// setup as failed.
    /// </summary>
    public static bool initWasSuccessful = true;

    public static PathManager use
    {
      get
      {
        // Unity's bool conversion treats a destroyed component as missing, so in that case a new
        // component is added.
        if (!_use)
        {
          // Without rootGO there is nowhere to attach the component, so callers of use must handle
          // null.
          if (rootGO == null)
          {
            return null;
          }
          _use = rootGO.AddComponent<PathManager>();
        }
        return _use;
      }
    }

    public static bool isAvailable
    {
      get
      {
        // Unlike use, this only reports whether the instance exists and never creates it.
        if (_use == null)
        {
          return false;
        }
        else
        {
          return true;
        }
      }
    }

    public static void Init()
    {
      if (_use != null)
      {
        return;
      }
      // Unlike use, there is no rootGO null check here.
      _use = rootGO.AddComponent<PathManager>();
    }
    #endregion

    #region root paths
	/// <summary>
	/// Per-product folder: machine-wide on OSX and PC, the same as the user folder on Linux.
	/// </summary>
	public string deviceApplicaitonData;
	/// <summary>
	/// Base for localModelDirectory and localDataDirectory. The PathData folder names are appended
	/// with no separator, so they must begin with one.
	/// </summary>
	public string commonApplicationData;
    #endregion
        
    #region Public Variables

    public string userDocuments
    {
      get;
      set;
    }

	public string userApplicationData
	{
		get;
		set;
	}

    public string mediaRootURL
    {
      get
      {
        // Every URL getter reads pathData, so before Start's download finishes they return the XML
        // values, or empty strings if the resource failed to load.
        return pathData.mediaRootURL_web;
      }
    }
    
    public string localModelDirectory
    {
      get
      {
        return commonApplicationData + pathData.localModelFolder;
      }
    }
    
    public string localDataDirectory
    {
      get
      {
        return commonApplicationData + pathData.localDataFolder;
      }
    }
    
    public string webModelURL
    {
      get
      {
        return pathData.mediaRootURL_web + pathData.webModelFolder;
      }
    }
    
    public string webDataURL
    {
      get
      {
        return pathData.mediaRootURL_web + pathData.webDataFolder;
      }
    }
    
    public string awsServiceURL
    {
      get
      {
        // The release status picks the service URL; any other status gives an empty string.
        switch (Version.use.version.releaseStatus)
        {
          case Version.ReleaseStatus.Alpha:
            return pathData.awsServiceURL_alpha;
          case Version.ReleaseStatus.Beta:
            return pathData.awsServiceURL_beta;
          case Version.ReleaseStatus.Release:
            return pathData.awsServiceURL_release;
          default:
            return string.Empty;
        }
      }
    }

    public string facebookURL
    {
      get
      {
        return pathData.facebookURL;
      }
    }

    public string feedbackURL
    {
      get
      {
        return pathData.feedbackURL;
      }
    }

    public string supportURL
    {
      get
      {
        return pathData.supportURL;
      }
    }

    public string userGuideURL
    {
      get
      {
        // Only Release reads userGuideURL, so the user guide link from the download appears only
        // in Release; the other statuses get the beta link.
        if (Version.use.version.releaseStatus == Version.ReleaseStatus.Release)
        {
          return pathData.userGuideURL;
        }
        else
        {
          return pathData.userGuideURL_Beta;
        }
      }
    }

	public string newsURL {
	    get
	    {
		    // Only Alpha gets the alpha news link. The download never changes either news field.
		    if (Version.use.version.releaseStatus == Version.ReleaseStatus.Alpha)
		    {
		      return pathData.newsURL_Alpha;
		    }
		    else
		    {
		      return pathData.newsURL;
		    }
	    }
	}

    #endregion
    
    #region Private datafile objects
    /// <summary>
    /// This default instance stays in place if the resource is missing, so the getters then return
    /// empty strings.
    /// </summary>
    private PathData pathData = new PathData();
    #endregion

    #region Unity Functions

    private void Awake()
    {
      // Reads ProductManager.use, so ProductManager's Awake must already have run when this
      // component is added.
      string pathFile_str = ProductManager.use.pathDataFileName;
      TextAsset ta = (TextAsset)Resources.Load(pathFile_str);
      // A missing resource clears the flag, but setup continues with the empty PathData so the
      // folders are still built.
      if (ta == null)
      {
        Debug.LogError(pathFile_str + ".xml found in the Resources");
        initWasSuccessful = false;
      }
      else
      {
        pathData = Utilities.Deserialize<PathData>(ta.text);
      }
		if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.OSX)
	    {
			string rawDocumentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			// Personal is either the Documents folder or the home folder. Example:
			// "/Users/name/Documents" gives "/Users/name/Library/Application
			// Support/<vendor>/<product>". Otherwise Personal is taken as home, and both paths are
			// appended to it.
			if (rawDocumentsPath.EndsWith("/Documents"))
			{//worked in 10.9
				userDocuments = rawDocumentsPath;
				userApplicationData = rawDocumentsPath.Replace("/Documents", "/Library/Application Support/VELLANEX/" + Application.productName);
			}
			else
			{//10.10 gives very different document path
				userApplicationData = rawDocumentsPath + "/Library/Application Support/VELLANEX/" + Application.productName;
				userDocuments = rawDocumentsPath + "/Documents";
			}


		    if (!CheckForDir(userApplicationData))
		    {
		      Debug.LogError("User Application Data Path failed");
		      initWasSuccessful = false;
		    }
			// A fixed machine-wide path; if it cannot be created, CheckForDir logs the error and
			// returns false.
			commonApplicationData = "/Library/Application Support/VELLANEX/Common"; // no Environment.SpecialFolder for common AppData in OSX, but in linux there is...
			if (!CheckForDir(commonApplicationData))
			{
			  Debug.LogError("Common Application Data Path failed");
			  initWasSuccessful = false;
			}

			deviceApplicaitonData =  "/Library/Application Support/VELLANEX/" + Application.productName; // no Environment.SpecialFolder for common AppData in OSX so hardcoded
			if (!CheckForDir(deviceApplicaitonData))
			{
				Debug.LogError("Device Application Data Path failed");
				initWasSuccessful = false;
			}


		    // These checks must come after commonApplicationData is set, because both getters
		    // build on it.
		    if (!CheckForDir(localModelDirectory))
		    {
		      Debug.LogError("Local Model Path failed");
		      initWasSuccessful = false;
		    }

		    if (!CheckForDir(localDataDirectory))
		    {
		      Debug.LogError("Local Data Path failed");
		      initWasSuccessful = false;
		    }
		} else if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Linux)
	    {
			userDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			userApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			userApplicationData = userApplicationData + "/VELLANEX/" + Application.productName;
			
			
		    if (!CheckForDir(userApplicationData))
		    {
		      Debug.LogError("User Application Data Path failed");
		      initWasSuccessful = false;
		    }
			
			// Linux keeps the common and device folders in the same place as the user folder.
			commonApplicationData = userApplicationData;
			if (!CheckForDir(commonApplicationData))
			{
			  Debug.LogError("Common Application Data Path failed");
			  initWasSuccessful = false;
			}

			deviceApplicaitonData = userApplicationData;
			if (!CheckForDir(deviceApplicaitonData))
			{
			  Debug.LogError("Device Application Data Path failed");
			  initWasSuccessful = false;
			}
						
			// Backslashes in the PathData folder names are turned into forward slashes before the
			// model and data folders are built.
			pathData.localDataFolder = pathData.localDataFolder.Replace ("\\", "/");
			pathData.localModelFolder = pathData.localModelFolder.Replace ("\\", "/");
		    if (!CheckForDir(localModelDirectory))
		    {
		      Debug.LogError("Local Model Path failed");
		      initWasSuccessful = false;
		    }

		    if (!CheckForDir(localDataDirectory))
		    {
		      Debug.LogError("Local Data Path failed");
		      initWasSuccessful = false;
		    }
	    }
	    else if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.PC)
	    {
			userDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			userApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			// Windows paths use backslashes, e.g. "<AppData>\<vendor>\<product>".
			userApplicationData = userApplicationData + "\\VELLANEX\\" + Application.productName;
			
			
		    if (!CheckForDir(userApplicationData))
		    {
		      Debug.LogError("User Application Data Path failed");
		      initWasSuccessful = false;
		    }
			
			// Common data is shared under "Common" in the machine-wide special folder, while
			// device data below gets its own product folder there.
			commonApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
			commonApplicationData = commonApplicationData +"\\VELLANEX\\Common";
			if (!CheckForDir(commonApplicationData))
			{
			  Debug.LogError("Common Application Data Path failed");
			  initWasSuccessful = false;
			}

			deviceApplicaitonData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
			deviceApplicaitonData = deviceApplicaitonData + "\\VELLANEX\\" + Application.productName;
			if (!CheckForDir(deviceApplicaitonData))
			{
			  Debug.LogError("Device Application Data Path failed");
			  initWasSuccessful = false;
			}
			
		    if (!CheckForDir(localModelDirectory))
		    {
		      Debug.LogError("Local Model Path failed");
		      initWasSuccessful = false;
		    }

		    if (!CheckForDir(localDataDirectory))
		    {
		      Debug.LogError("Local Data Path failed");
		      initWasSuccessful = false;
		    }
	    }
	    else if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
	    {
		    // Web creates no folders and sets only the two user fields; the device and common
		    // paths stay unset.
		    userApplicationData = "NA";
		    userDocuments = "NA";
	    }
	    else
	    {
		    // An unknown platform sets no paths at all and marks setup failed.
		    Debug.LogError("Application Platform was not recogonized");
		    initWasSuccessful = false;
	    }

      // Runs on every branch, including failed ones, so the log shows whatever paths were set.
      PostPathsToLog();
    }

    private IEnumerator Start()
    {
      string homeLinkText = string.Empty;
      // The cache file sits in the device folder that Awake created.
      string homeLinksLocalPath = deviceApplicaitonData + "/home_links.txt";

      Debug.Log("PathDataurl: " + pathData.homeLinksUrl);

      WWW www = new WWW(pathData.homeLinksUrl);
      // wait until www has finished its thing
      while (!www.isDone) {
        yield return null;
      }

      // A failed download falls back to the cached copy. If there is no cached copy, the text
      // stays empty and pathData keeps its XML links.
      if (www.error != null)
      {
        Debug.LogError("Error while trying to download home_links: " + www.error);

        if (File.Exists(homeLinksLocalPath))
        {
          Debug.Log("Reading home_links from local file: " + homeLinksLocalPath);
          string encryptedHomeLinks = File.ReadAllText(homeLinksLocalPath);
          // Decrypts with the same arguments the success branch uses for encryption.
          homeLinkText = CryptKeeper.DecryptString(encryptedHomeLinks, "HomeLinks", "HOME_LINKS_PASSWORD_PLACEHOLDER", "HOME_LINKS_SALT_PLACEHOLDER");
        }
      }
      else // www returned without error, we should use this text
      {
        // A successful download overwrites the cache with an encrypted copy, so the fallback
        // always holds the last good download.
        homeLinkText = www.text;

        // write the text out to our local storage
        using (StreamWriter writer = new StreamWriter(homeLinksLocalPath))
        {
          string encryptedHomeLinks = CryptKeeper.EncryptString(homeLinkText, "HomeLinks", "HOME_LINKS_PASSWORD_PLACEHOLDER", "HOME_LINKS_SALT_PLACEHOLDER");
          writer.Write(encryptedHomeLinks);
        }
      }

      // Only non-blank text is parsed. JsonUtility maps JSON keys to field names, so the keys must
      // match HomeLinksData exactly.
      if (homeLinkText.Trim().Length > 0)
      {
        HomeLinksData hld = JsonUtility.FromJson<HomeLinksData>(homeLinkText);
        Debug.Log("Successfully read home link data: " + homeLinkText);
        // Only these four links are replaced; the news links and the beta user guide keep their
        // XML values.
        pathData.facebookURL = hld.facebookUrl;
        pathData.feedbackURL = hld.feedbackUrl;
        pathData.supportURL = hld.supportUrl;
        pathData.userGuideURL = hld.userGuideurl;
      }
    }
    #endregion
    #region PrivateFunctions

	/// <summary>
	/// Returns true if the directory already exists or was just created (with any missing parent
	/// folders); any exception is logged and gives false.
	/// </summary>
	private bool CheckForDir(string path)
	{
		bool success = true;
	    try
	    {
	      if (!Directory.Exists(path))
	      {
	        Directory.CreateDirectory(path);
	      }
	    }
	    catch (Exception e)
	    {
	      string str = "Error caught when trying get " + path + ". \n" + e;
	      Debug.LogError(str);
	      success = false;
	    }
		return success;
	}

	/// <summary>
	/// awsServiceURL reads Version.use, so Version must be available by the end of Awake.
	/// </summary>
	private void PostPathsToLog()
    {
      Debug.Log("User document path: " + userDocuments);
      Debug.Log("User Application data path: " + userApplicationData);
      Debug.Log("Device Application data path: " + deviceApplicaitonData);
      Debug.Log("Common Application data path: " + commonApplicationData);
      
      Debug.Log("Media URL: " + pathData.mediaRootURL_web);
      Debug.Log("CA Service URL: " + awsServiceURL);
    }    
    #endregion
  }

  /// <summary>
  /// Filled from the XML resource named by ProductManager. Every field starts as an empty string,
  /// which the getters return until a value is loaded.
  /// </summary>
  [Serializable]
  public class PathData
  {
    public string mediaRootURL_web = string.Empty;
    public string localModelFolder = string.Empty;
    public string localDataFolder = string.Empty;
    public string webModelFolder = string.Empty;
    public string webDataFolder = string.Empty;

    public string awsServiceURL_alpha = string.Empty;
    public string awsServiceURL_beta = string.Empty;
    public string awsServiceURL_release = string.Empty;

    // links
    public string facebookURL = string.Empty;
    public string feedbackURL = string.Empty;
    public string supportURL = string.Empty;
    public string userGuideURL = string.Empty;
	public string userGuideURL_Beta = string.Empty;
	public string newsURL = string.Empty;
	public string newsURL_Alpha = string.Empty;
    public string homeLinksUrl = string.Empty;
  }

  /// <summary>
  /// Field names are the JSON keys, case included, so the user guide key is "userGuideurl" with a
  /// lowercase u.
  /// </summary>
  [Serializable]
  public class HomeLinksData
  {
    public string facebookUrl = string.Empty;
    public string feedbackUrl = string.Empty;
    public string supportUrl = string.Empty;
    public string userGuideurl = string.Empty;
  }

}
