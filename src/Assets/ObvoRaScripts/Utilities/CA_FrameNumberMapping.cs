using UnityEngine;
using System.Collections.Generic;
using PelteTo;

namespace ObvoRa{
	/// <summary>
	/// Provides mapping between PelteTo object ID and old Core frame number.
	/// </summary>
	public class CA_FrameNumberMapping : MonoBehaviour {
		private static CA_FrameNumberMapping _use;
        /// <summary>
        /// Instance of the singleton
        /// </summary>
        /// <value>The use.</value>
		public static CA_FrameNumberMapping use{
			get{ 
				if (_use == null) {
                    var root = GameObject.FindGameObjectWithTag("AnatomyRoot");
                    if (root == null){
                        root = new GameObject("_AnatomyRoot");
                        root.tag = "AnatomyRoot";
                    }
                    _use = root.AddComponent<CA_FrameNumberMapping>();
				}
				return _use;
			}
		}
        private Dictionary<int,string> frameNumberLookup = new Dictionary<int, string>{};

        /// <summary>
        /// Gets the object (scene object) ID that is mapped from a frame number.
        /// </summary>
        /// <returns>The object identifier.</returns>
        /// <param name="frame">Frame number.</param>
        public string GetID (int frame)
        {
			string id = string.Empty;
            frameNumberLookup.TryGetValue (frame, out id);
			return id ?? string.Empty;
        }
        /// <summary>
        /// Gets the mapped object IDs from list of frame numbers.
        /// </summary>
        /// <returns>The object IDs.</returns>
        /// <param name="frames">Frames.</param>
        public List<string> GetIDs (List<int> frames)
        {
            List<string> ids = new List<string>();
            foreach(int frame in frames)
            {
                string id = string.Empty;
                if (frameNumberLookup.TryGetValue (frame, out id)) {
					ids.Add (id);
				}
            }
            return ids;
        }
        /// <summary>
        /// Awake reads in the underlying mapping resource (frameObjectIDLookup) and converts it to a lookup.
        /// </summary>
        void Awake (){
            var xmlAsset = Resources.Load("frameObjectIDLookup") as TextAsset;
            var allMapping = Utilities.Deserialize<List<FrameNumberLookup>>(xmlAsset.text);
            foreach (FrameNumberLookup map in allMapping)
            {
                frameNumberLookup.Add(map.frameNumber, map.objectID);
            }
        }
        public class FrameNumberLookup{
            public int frameNumber = -1;
            public string objectID = string.Empty;
        }
	}
}
