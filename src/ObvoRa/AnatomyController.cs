/*
 * Chooses which table-of-contents and anatomy scenes to load for the running platform, and on web
 * builds reads the page URL's query parameters to fetch and open a session named there.
 * SceneManager is filled in by InitScenes from the platform reported by ApplicationVariables and
 * from VR capability. UrlArgsManager asks the page for its URL info and receives the query string
 * in SetRequestParameters. It then downloads the session text and applies it through
 * SessionManager only after the "SplashControllerDone" notification. LoadCommonControllers_CA
 * extends the shared startup so that the authorization component is also created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using PelteTo;
using TOC;
using RegionsManager;

using System.Xml.Serialization;

namespace ObvoRa
{
    public class LoadCommonControllers_CA : LoadCommonControllers
    {
        /// <summary>
        /// Runs the shared startup first, then makes sure an AuthorizeApplication component exists
        /// before CollectionManager's singleton is read.
        /// </summary>
        public override void Start()
        {
            base.Start();
            AuthorizeApplication.Init();
            CollectionManager CAModelController = CollectionManager.use;
        }

    }

    public class SceneManager: MonoBehaviour
    {
        /// <summary>
        /// Scene names set on the component; InitScenes copies one TOC name and one anatomy name
        /// from these into tocToUse and caSceneToUse.
        /// </summary>
        public string tocDesktop;
        public string tocDesktop_VR;
        public string tocWeb;

        public string caDesktop;
        public string caZSpace;
        public string caVR;
        public string caWeb;

        public static SceneManager use = null;

        public string tocToUse { get; set; }
        public string caSceneToUse { get; set; }

        /// <summary>
        /// Static, so it is shared by all instances; only InitScenes sets it, after which Awake on
        /// any newly created SceneManager leaves use pointing at the earlier one.
        /// </summary>
        private static bool init = false;

        public bool webTOCIsReady { get; set; }

        void Awake()
        {
            if(init)
            {
                return;
            }
            use = this;
        }

        /// <summary>
        /// Only Web, OSX and PC are handled; on any other platform both chosen scene names keep
        /// whatever they held before. The result is always true.
        /// </summary>
        public bool InitScenes()
        {
            if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
            {
                tocToUse = tocWeb;
                caSceneToUse = caWeb;
            }
            else if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.OSX)
            {
                tocToUse = tocDesktop;
                caSceneToUse = caDesktop;
            }
            else if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.PC)
            {

                if(VRController.canDoVR)
                {
                    tocToUse = tocDesktop_VR;
                }
                else
                {
                    tocToUse = tocDesktop;
                }

                // With VR available, the anatomy scene saved under "CA_LastCAScene" is reused only
                // if it equals one of the three PC scene names. Any other saved value, or no saved
                // value (the default is caDesktop), gives the desktop scene.
                if(VRController.canDoVR)
                {
                    string possibleSceneToUse = PlayerPrefs.GetString("CA_LastCAScene", caDesktop);
                    if(possibleSceneToUse == caDesktop || possibleSceneToUse == caZSpace || possibleSceneToUse == caVR)
                    {
                        caSceneToUse = possibleSceneToUse;
                    }
                    else
                    {
                        caSceneToUse = caDesktop;
                    }
                }
                else
                {
                    caSceneToUse = caDesktop;
                }
            }

            Debug.Log("TOC scene: " + tocToUse);
            Debug.Log("CA scene:  " + caSceneToUse);
            
            init = true;
            return true;
        }

    }

    public class UrlArgsManager : MonoBehaviour
    {
        private Dictionary<string, string> urlParameters = new Dictionary<string, string>();

        private string testArgs = ("?session=https://sessions.example/public/root/armbone3.casession");
        private string publicSessionToOpen = string.Empty;
        private string publicSessionText = string.Empty;

        public bool useTestUrlArgs;

        private bool downloadComplete;


        void Start()
        {
            if(ApplicationVariables.use.osPlatform != ApplicationVariables.OSPlatform.Web)
            {
                Destroy(this);
            }
            // Observing this notification means the downloaded session is applied only once the
            // splash is done, even if the download finished earlier.
            NotificationCenter.DefaultCenter().AddObserver(this, "SplashControllerDone");
            CheckUrlForArgs();
        }

        void CheckUrlForArgs()
        {
            if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
            {
                    // Asks the hosting web page to run its GetURLInfo function; the page's reply
                    // arrives through SetRequestParameters.
                    Application.ExternalCall ("GetURLInfo");
            }
        }
        
        void ProcessUrlArgs()
        {
            foreach(KeyValuePair<string, string> pair in urlParameters)
            {
                if(pair.Key == "session")
                {
                    publicSessionToOpen = pair.Value;
                    Debug.Log("Found public session in url: " + publicSessionToOpen);

                    CommandLineArgsManager.loadingSessionAtStartup = true;
                    // Startup loading is flagged at once, but the download starts a second later;
                    // OpenPublicSessionAtStart does nothing if the value was empty.
                    Invoke("OpenPublicSessionAtStart", 1.0f);
                }
                
            }
        }


        void OpenPublicSessionAtStart()
        {
            if(publicSessionToOpen == string.Empty) { return; }

            StartCoroutine( DownloadPublicSession() );
        }

        IEnumerator DownloadPublicSession()
        {
            Debug.Log("Downloading public session from url");
            WWW sessionDownload = new WWW( publicSessionToOpen );

            // Polls once per frame until the request finishes or reports an error.
            while(!sessionDownload.isDone && (sessionDownload.error == null))
            {
                yield return null;
            }

            Debug.Log("Done downloading public session");

            if(sessionDownload.error != null)
            {
                Debug.LogWarning("Error downloading public session from starting URL: " + sessionDownload.error);
                yield break;
            }

            publicSessionText = sessionDownload.text;
            // Set only after a successful download; this is the flag
            // WaitForDownload_ThenLoadSession waits on.
            downloadComplete = true;
        }

        IEnumerator WaitForDownload_ThenLoadSession()
        {

            if(publicSessionToOpen == string.Empty) { yield break; }

            // Checks once per frame, so loading happens on the first frame after the download
            // completes.
            while(!downloadComplete) { yield return null; }

            LoadPublicSession();
        }

        void LoadPublicSession()
        {
            if (string.IsNullOrEmpty(publicSessionText))
            {
                Debug.LogWarning("UrlArgsManager open session at start: file is empty");
                return;
            }

            Debug.Log("loading");
            // The downloaded file wraps the session in its Content field, and only that string is
            // applied. lastPath is set empty because there is no local file behind this session.
            CASession casession = new CASession();
            casession = CASession.DeserializeStringToCASession(publicSessionText);
            string sessionString = casession.Content;

            AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
            SessionManager.use.ApplySessionString(sessionString, true, false, string.Empty);
            SessionManager.use.sessionCanBeSaved = true;
            SessionManager.use.sessionCanBeSavedAs = true;
            SessionManager.use.lastPath = string.Empty;
        }

        void SplashControllerDone()
        {
            StartCoroutine(WaitForDownload_ThenLoadSession());
        }

        /// <summary>
        /// Splits on '?' and '&amp;', dropping empty pieces, then splits each piece on '='. For
        /// example, "?session=a%20b&amp;debug" gives session → "a b" and debug → "", and for
        /// "k=v=w" only "v" is kept. A key repeated in the string, or already stored by an earlier
        /// call, makes Dictionary.Add throw, and ProcessUrlArgs is then not reached.
        /// </summary>
        public void SetRequestParameters(string parametersString)
        {
            char[] splitter = {'?', '&', };
            
            String[] parameters = parametersString.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);
            
            char[] keySplitter = {'='};


            foreach(string parameter in parameters)
            {
                string[] keyAndValue = parameter.Split(keySplitter, System.StringSplitOptions.None);
                if(keyAndValue.Length >= 2)
                {
                    urlParameters.Add(WWW.UnEscapeURL(keyAndValue[0]), WWW.UnEscapeURL(keyAndValue[1]));
                }
                else if(keyAndValue.Length == 1)
                {
                    urlParameters.Add(WWW.UnEscapeURL(keyAndValue[0]), string.Empty);
                }

                
            }
                        
            ProcessUrlArgs();
        }
    }


    
}
