/*
 * Finds a session file named on the command line and can relaunch the desktop build with zSpace
 * stereo arguments. It opens that session once the splash screen finishes and the user has a valid
 * license. Start reads the arguments at once and observes "SplashControllerDone", whose first
 * handling starts the open. The static loadingSessionAtStartup flag is raised whenever a startup
 * session is expected, here or by UrlArgsManager. Opening waits up to five seconds for license
 * access, applies the file through SessionManager, and puts the editor into viewer mode.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using System.Diagnostics;

using PelteTo;
using FocusPanelLogic;

namespace ObvoRa
{
    public class CommandLineArgsManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so the startup open runs at most once per run, even if the notification arrives
        /// again or the component is recreated.
        /// </summary>
        private static bool attemptedToReadArgs = false;
        private string sessionToOpen = string.Empty;
        /// <summary>
        /// Used only in the editor, where a non-empty value replaces any command-line session.
        /// </summary>
        public string editorTestSession = @"C:\Users\Public\Documents\animal_(human)_cell_structures.csSession";
        public static bool loadingSessionAtStartup = false;

        void Start()
        {
            if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
            {
                Destroy(this);
            }
            NotificationCenter.DefaultCenter().AddObserver(this, "SplashControllerDone");
            GetCommandLineArgs();
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter().RemoveObserver(this, "SplashControllerDone");
        }

        /// <summary>
        /// The flag is set even when the open fails, so no later notification retries it.
        /// </summary>
        void SplashControllerDone(Notification n)
        {
            if(!attemptedToReadArgs)
                OpenFileAtStart();
            attemptedToReadArgs = true;
        }

        void GetCommandLineArgs()
        {
            string[] args = System.Environment.GetCommandLineArgs ();
            UnityEngine.Debug.Log("Number of Args: " + args.Length);
            
            sessionToOpen = string.Empty;
            bool forceZSpaceInAppStart = false;
            
            for (int i = 0; i < args.Length; i++) {
                UnityEngine.Debug.Log("arg["+i+"]: " + args[i]);
                // The relaunch below passes these same arguments, so the relaunched process sees
                // them and does not restart again.
                if(args[i].Contains("always-windowed") || args[i].Contains("popupwindow"))
                {
                    forceZSpaceInAppStart = true;
                }
                if(PelteTo.ProductManager.use.product != ProductManager.Product.CellStructure)
                {
                    // Requiring ten characters keeps the Substring calls in range for the
                    // ten-character extension. Outside cell structure the path must end in ".cas"
                    // in any letter case, as in "C:\x\y.cas"; for cell structure it must end in
                    // ".cssession". When several arguments match, the last one wins.
                    if(args[i].ToString().Length >= 10)
                    {
                        if(args[i].ToLower().Substring(args[i].ToString().Length - 4, 4) == ".cas")
                        {
                            this.sessionToOpen = args[i];
                        }
                    }
                }
                else
                {
                    if(args[i].ToString().Length >= 10)
                    {
                        if(args[i].ToLower().Substring(args[i].ToString().Length - 10, 10) == ".cssession")
                        {
                            this.sessionToOpen = args[i];
                        }
                    }
                }
            }

            if (!UnityEngine.Application.isEditor)
            {
                // Outside the editor, a config that defaults to zSpace triggers a relaunch unless
                // this process was started with always-windowed or popupwindow.
                if(AdditionalPlayerConfig.use.currentConfig.zSpaceDefault && !forceZSpaceInAppStart)
                {
                    RestartWithZSpaceShortcut();
                }

                if(sessionToOpen.Length > 0)
                {
                    loadingSessionAtStartup = true;
                }
            }
            else
            {
                if(editorTestSession.Length > 0)
                {
                    sessionToOpen = editorTestSession;
                    loadingSessionAtStartup = true;
                }
            }
        }

        void RestartWithZSpaceShortcut()
        {
         
            StartCoroutine(DoRestartWithZSpaceShortcut());   
        
        }


        /// <summary>
        /// Waits frame by frame for zSpace authorization and gives up once more than five seconds
        /// of frame time have passed.
        /// </summary>
        IEnumerator DoRestartWithZSpaceShortcut()
        {
            UnityEngine.Debug.Log("Waiting for zSpace authorization before opening restarting with zSpace shortcut.");
            float waitTime = 0.0f;
            while(!AuthorizeApplication.use.isAuthorizedForZSpace)
            {
                yield return null;
                waitTime += Time.deltaTime;
                if(waitTime > 5.0f)
                {
                    UnityEngine.Debug.Log("zSpace authorization not found after 5 seconds; aborting restart process.");
                    yield break;
                }
            }
            UnityEngine.Debug.Log("zSpace authorization found.");

            // The executable path is derived from the data folder: a data path ending in
            // "App_Data" gives the name "App", and with the folder that contains it, the path to
            // "App.exe".
            string appFolderPath = UnityEngine.Application.dataPath;
            UnityEngine.Debug.Log("%%%- app folder path: " + appFolderPath);
            System.IO.DirectoryInfo di = new DirectoryInfo(appFolderPath);
            string appFolderName = di.Name;
            UnityEngine.Debug.Log("%%%- app folder name: " + appFolderName);
            string appName = appFolderName.Replace("_Data", string.Empty);
            UnityEngine.Debug.Log("%%%- appName: " + appName);
            string appPath = System.IO.Path.GetDirectoryName(appFolderPath);
            UnityEngine.Debug.Log("%%%- appPath: " + appPath);

            string fullAppPathExe = appPath + System.IO.Path.DirectorySeparatorChar + appName + ".exe";
            UnityEngine.Debug.Log("%%%- fullAppPathExe: " + fullAppPathExe);

            if (File.Exists(fullAppPathExe)) 
            {
                UnityEngine.Debug.Log("%%%- it exists");

                string zSpaceArgs = " -force-opengl -enable-stereoscopic3d -always-windowed -popupwindow";

                try
                { 
                    Process quareRa = new Process();
                    quareRa.StartInfo.WorkingDirectory = appPath;
                    quareRa.StartInfo.FileName = fullAppPathExe;

                    if(sessionToOpen.Trim().Length > 0)
                    {
                        // The session path is quoted so that spaces in it stay part of one
                        // argument.
                        quareRa.StartInfo.Arguments =  zSpaceArgs + " " + ("\"" + sessionToOpen + "\"");
                    }
                    else
                    {
                        quareRa.StartInfo.Arguments =  zSpaceArgs;
                    }
           
                   
                    // The current instance quits only if the new process was started; otherwise it
                    // keeps running.
                    bool didStart = quareRa.Start();
                    if(didStart)
                    {
                        Application.Quit();
                    }
                }
                catch(Exception ex)
                {
                    UnityEngine.Debug.LogWarning("Wasn't able to restart applicaiton with zSpace arguments: " + ex );
                }
           }
           else
           {
                UnityEngine.Debug.Log("%%%- doesn't exist" );
           }
        }

        void OpenFileAtStart()
        {

            StartCoroutine(DoOpenFileAtStart());
        }

        IEnumerator DoOpenFileAtStart()
        {

            // Nothing is opened without a path, and a missing file is logged as an error.
            if(sessionToOpen != string.Empty)
            {
                if(!File.Exists(sessionToOpen))
                {
                    UnityEngine.Debug.LogError("File doesn't exist: " + sessionToOpen);
                    yield break;
                }
            }
            else
            {
                yield break;
            }

            // Waits one frame before checking license access.
            yield return null;

            // The panel is shown before the wait below, so it is visible while access is being
            // polled.
            if(User.use.userCanAccessSessions == false)
            {
                // show the login panel if the user can't get authenticated
                if(FocusMenuManager.use != null)
                {
                    FocusMenuManager.use.ShowFocusPanel();
                }
            }

            UnityEngine.Debug.Log("Waiting for valid license before opening startup session.");
            float waitTime = 0.0f;
            // Uses the same five-second limit as the zSpace wait; if access never comes, the
            // session is not opened and nothing more is shown.
            while(User.use.userCanAccessSessions == false)
            {
                yield return null;
                waitTime += Time.deltaTime;
                if(waitTime > 5.0f)
                {
                    UnityEngine.Debug.Log("Valid license not found after 5 seconds; aborting startup session.");
                    yield break;
                }
            }
            UnityEngine.Debug.Log("Valid license found.");


            string sessionString = File.ReadAllText(sessionToOpen);

            // An empty file is treated as invalid and leads back to the focus panel.
            if (string.IsNullOrEmpty(sessionString))
            {
                UnityEngine.Debug.LogWarning("CommandLineArgsManager open session at start: file is empty");

                // just to be safe, always show FocusMenu when an invalid session is loaded
                if(FocusMenuManager.use != null)
                {
                    FocusMenuManager.use.ShowFocusPanel();
                }

                yield break;
            }

            AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
            // Unlike the URL path, the file path is passed along and kept as lastPath and
            // currentFileName, and the view ends in viewer mode.
            SessionManager.use.ApplySessionString(sessionString, true, false, sessionToOpen);
            SessionManager.use.sessionCanBeSaved = true;
            SessionManager.use.sessionCanBeSavedAs = true;
            SessionManager.use.lastPath = sessionToOpen;
            SessionManager.use.currentFileName = Path.GetFileName(sessionToOpen);
            ViewerEditorController.use.mode = ViewerEditorController.Mode.Viewer;
        }
    }
}
