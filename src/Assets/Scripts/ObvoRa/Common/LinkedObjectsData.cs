using System.Collections.Generic;

namespace PelteTo
{
	/// <summary>
	/// One group of linked scene objects, as saved in the session state (AnatomyState.linkObject).
	/// </summary>
	[System.Serializable]
	public class LinkedObjectsData
	{
		public List<string> linkedObjectIDs = new List<string>();
		
		// sessions from before object IDs hold frame numbers; AnatomyState.ConverFromFrameNumbers maps them to IDs
		public List<int> linkedObjectFrameNumber = new List<int>();
	}
}
