/*
 * Loads a collection's object data file through a per-frame state machine driven by Update. Init
 * picks a readable local copy or starts a web request. Downloading polls that request. Reading
 * deserializes the XML into the collection's name-to-data lookup. The collection comes from a
 * StreamAssetHandler on the same object, and downloaded text is cached to the local data directory
 * when running locally. Nothing advances in done or failed, so other code can poll state and
 * feedback.
 */
using UnityEngine;
using System.IO;

using static PelteTo.CollectionManager; 
using PelteTo; 


/// <summary>
/// Stream data handler.
/// Reads the collection data file locally, or downloads it from the web data URL. 
/// INIT -> DOWNLOADING -> READING -> DONE
/// </summary>

public class StreamDataHandler : MonoBehaviour
{
   #region VARIABLES
   
   // ENUMS
   //////////////////////////////////////////////////////////////////////
   public enum State
   {
      init, 
      downloading, 
      reading, 
      done, 
      /// <summary>
      /// Terminal like done; set when the StreamAssetHandler is missing or the web request reports
      /// an error.
      /// </summary>
      failed
   }

   private CACollection myCollection;
   private WWW myWWW;

   public State state = State.init;
   public string feedback;
   /// <summary>
   /// Holds the raw XML from init or download until reading.
   /// </summary>
   private string dataString = string.Empty;
   #endregion ////
   

   #region STATES
   /////////////////////////////////////////////////////
   private void State_Init()
   {
      StreamAssetHandler saHandler = GetComponent<StreamAssetHandler>();
      if (saHandler == null)
      {
         Debug.LogError ("Could not get StreamAssetHandler");
         state = State.failed;
         return; 
      }

      myCollection = saHandler.myCollection;
      string dataFileToUse = myCollection.meta.dataFileName;

      // FOR CELESTIAL - THE CA DATA FILENAME!!!
      if (ProductManager.use.product == ProductManager.Product.Celestial)
         dataFileToUse = myCollection.meta.GetCADataFilename(); 

      string filenameNoExtension = System.IO.Path.GetFileNameWithoutExtension(dataFileToUse);

      // Prefer the Data File that exists locally (already downloaded), in case the URL isn't active. 

      bool _useLocalData = false;
      if (ApplicationVariables.isLocal)
      {
         // The path is joined with a backslash.
         string localDataFilePath = PathManager.use.localDataDirectory + "\\" + dataFileToUse;

         if (File.Exists(localDataFilePath) == true)
         {	
            // A read error is only logged. _useLocalData stays false, so the code falls back to
            // downloading.
            try
            {
               using (TextReader tr = new StreamReader(localDataFilePath))
               {
                  dataString = tr.ReadToEnd();
                  _useLocalData = true;
                  Debug.Log ("Data file is local: " + localDataFilePath);
               }
            }
            catch (IOException e)
            {
               Debug.Log("Read Data File exception caught! " + e.ToString());
            }
         }
      }

      if ( _useLocalData == true)
      {
         state = State.reading;
      }
      else
      {
         string dataURL = PathManager.use.webDataURL + "/" + dataFileToUse;
         // The request starts here, and State_Download polls it on later frames.
         myWWW = new WWW(dataURL);
         state = State.downloading;
      }
   }
   

   /////////////////////////////////////////////////////
   void State_Download()
   {
      // The error is checked before isDone, so a finished request that carries an error fails
      // instead of being read.
      if (!string.IsNullOrEmpty(myWWW.error))
      {
         feedback = string.Format("WWW Error for Asset {0}: {1}", myWWW.url, myWWW.error);
         Debug.LogError (myWWW.url + " failed to stream");
         state = State.failed;
      }
      else if (myWWW.isDone)
      {
         //XML
         dataString = myWWW.text;

         if (ApplicationVariables.isLocal)
         {
            // Uses the same filename choice as State_Init, so a later local run can read this
            // cached copy.
            string filePath = PathManager.use.localDataDirectory  + "\\" + myCollection.meta.dataFileName;

            if (ProductManager.use.product == ProductManager.Product.Celestial)
               filePath = PathManager.use.localDataDirectory  + "\\" + myCollection.meta.GetCADataFilename();

            // Write failures are swallowed by the empty catch, and the state still moves to
            // reading.
            try
            {
               using (StreamWriter outFile = new StreamWriter(filePath))
               {
                  outFile.Write(myWWW.text);
               }
            }
            catch
            {
               // WEBPLAYER
            }
         }

         state = State.reading;
      }
      else
      {
         // Reports the request's progress alongside its URL.
         feedback = string.Format("Downloading {0}: {1}", myWWW.url, myWWW.progress);
      }
   }   
   
   
   //////////////////////////////////////////////////////////
   private void State_Reading()
   {
      // Renames CSData elements to CAData, so files using either spelling deserialize as CAData
      // entries.
      dataString = dataString.Replace("<CSData>","<CAData>");
      dataString = dataString.Replace("</CSData>", "</CAData>");


      CollectionDataFile cfile = Utilities.Deserialize<CollectionDataFile>(dataString);
      foreach (CAData data in cfile.objectData)
      {
         // For a repeated goName the first entry is kept; later duplicates are skipped rather than
         // making Add throw.
         if ( myCollection.goDataLookup.ContainsKey(data.goName) == false)
            myCollection.goDataLookup.Add(data.goName, data);
      }

      state = State.done;
   }
   #endregion /////////////////////////////
   

   #region UnityMethods
   ///////////////////////////////////////////////////////////////////////////////////////
   void Update () 
   {
      // Runs at most one state step per frame, and done and failed run none.
      if (state == State.init)
      {
         State_Init();
      }      
      else if (state == State.downloading)
      {
         State_Download();
      }      
      else if (state == State.reading)
      {
         State_Reading();
      }
   }
   #endregion
}
