using UnityEngine;
using System.Collections.Generic;
using PelteTo;

namespace ObvoRa{
	/// <summary>
	/// Reads CAData XML from resources folder and generates lookups on object frame number. Exposes lookup via GetData.
	/// </summary>
	public class CADataManager : MonoBehaviour {
		/// <summary>
		/// The Singleton instance of the CADataManager.
		/// </summary>
        public static CADataManager use;
		private Dictionary<int,CAData> frameCADataLookup = new Dictionary<int, CAData>();

        /// <summary>
        /// The Awake function.  Initializes the singleton instance and reads the CAData from the XML.
        /// </summary>
        void Awake () {
            use = this;
            var xmlAsset = Resources.Load("allCAData") as TextAsset;
            var allData = Utilities.Deserialize<List<CAData>>(xmlAsset.text);

            frameCADataLookup.Clear ();
			foreach (CAData theData in allData) {
                if (frameCADataLookup.ContainsKey(theData.frameNumber) == true){
                    Debug.Log(theData.frameNumber);//duplicate frame number in data
                }else{
    				frameCADataLookup.Add (theData.frameNumber, theData);
                }
			}
        }
        /// <summary>
        /// Provides lookup and out on CAData for a given frame id.  Wraps TryGetValue on underlying dictionary.
        /// </summary>
        /// <param name="frame">Frame id.</param>
        /// <param name="data">out Data.</param>
		public bool GetData (int frame, out CAData data){
			return frameCADataLookup.TryGetValue (frame, out data);
		}
	}
}
