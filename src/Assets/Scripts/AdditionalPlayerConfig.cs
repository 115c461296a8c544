/*
 * Reads three player options from a JSON file in the streaming assets folder during Awake and
 * keeps the result in currentConfig. The static use field points to the last instance that ran
 * Awake.
 */
using UnityEngine;
using System.IO;
using ObvoRa;
using PelteTo;
using System;
using System.Security;

public class AdditionalPlayerConfig : MonoBehaviour {
	public static AdditionalPlayerConfig use;
	
	public PlayerConfigData currentConfig;
	
	private string playerConfigPath = "PlayerConfig.txt";
	
	/// Sets up private variables
	void Awake()
	{
		use = this;

			// Replaces the bare file name with a full path, so Read and Write both work against
			// the streaming assets location.
			playerConfigPath = Application.streamingAssetsPath + "/PlayerConfig.txt";
		    Read();
	}
	
	void Write()
	{

		using (StreamWriter stream = new StreamWriter (playerConfigPath))
		{
			PlayerConfigData playerConfigData = new PlayerConfigData();
			string json = JsonUtility.ToJson(playerConfigData, true);
			stream.Write(json);
		}
	}
	
	void Read()
	{
		// A missing file is skipped without an error, and currentConfig keeps its inspector value.
		// JsonUtility.FromJson leaves any field that is absent from the JSON at false.
		if(File.Exists(playerConfigPath)){
			string dataAsJson = File.ReadAllText(playerConfigPath);
			currentConfig = JsonUtility.FromJson<PlayerConfigData>(dataAsJson);

			Debug.Log("Additional player config items");
			Debug.Log("Grade Appropriate: " + currentConfig.GradeAppropriate.ToString());
			Debug.Log("Disable Updates: " + currentConfig.DisableUpdates.ToString());
			Debug.Log("zSpace Default: " + currentConfig.zSpaceDefault.ToString());
		}
	}
	
	[System.Serializable]
	public class PlayerConfigData
	{
		public bool GradeAppropriate;
		public bool DisableUpdates;
		public bool zSpaceDefault;
	}
}
