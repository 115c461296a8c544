/*
 * Loads three boolean settings from a JSON text file in the streaming assets folder and can write
 * them back to the same file. Awake creates the defaults and builds the full path, so it has to
 * run before ReadConfig or WriteConfig. ReadConfig replaces the defaults only when the file
 * exists, and it logs the loaded values when verbose is set.
 */
using System;
using System.IO;
using UnityEngine;

public class SecurityController_Desktop_Config : MonoBehaviour
{
  
    public SecurityConfigData configData;

    /// <summary>
    /// This starts as a path relative to the streaming assets folder. Awake prefixes the folder, so
    /// afterwards it holds the full path.
    /// </summary>
    private String configPath = "/Config/DesktopSecurityConfig.txt";

    [System.Serializable]
    public class SecurityConfigData
    {
        public Boolean verbose = false;
        public Boolean rememberMe = true;
        public Boolean keepMeSignedIn = true;
    }

    void Awake()
    {
        configData = new SecurityConfigData();

        configPath = Application.streamingAssetsPath + configPath;
    }

    public void ReadConfig()
    {
        if(File.Exists(configPath) == true)
        {
            String dataString = File.ReadAllText(configPath);

            // A file that exists but holds malformed JSON makes this call throw, because
            // ReadConfig has no catch.
            configData = JsonUtility.FromJson<SecurityConfigData>(dataString);

            if(configData.verbose == true)
            {
                Debug.Log("[SecurityController_Desktop_Config] Desktop security config items");
                Debug.Log("[SecurityController_Desktop_Config] Verbose: " + configData.verbose.ToString());
                Debug.Log("[SecurityController_Desktop_Config] Remember me: " + configData.rememberMe.ToString());
                Debug.Log("[SecurityController_Desktop_Config] Keep me signed in: " + configData.keepMeSignedIn.ToString());
            }

        }
    }

    public void WriteConfig()
    {
        using (StreamWriter streamWriter = new StreamWriter(configPath))
        {
            // Passing true asks JsonUtility for indented output. The writer overwrites any earlier
            // file.
            String dataString = JsonUtility.ToJson(configData, true);
            streamWriter.Write(dataString);
        }
    }
}
