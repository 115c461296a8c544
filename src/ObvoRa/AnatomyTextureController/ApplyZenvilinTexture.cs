using UnityEngine;
using System.Collections.Generic;
using PelteTo;

namespace ObvoRa
{
	public class ApplyZenvilinTexture : MonoBehaviour {
		
		public bool isZenvilin;
		
		List<ZenvilinLookupData> zenvilinLookupData = new List<ZenvilinLookupData>();
		Dictionary<string, ZenvilinLookupData> nldLookup = new Dictionary<string, ZenvilinLookupData>();
		
		//This Class servers as a database record to cache downloaded textures.
		public class SteamInTextures
		{
			public string texName = string.Empty;
			public Texture2D nettetTexture = new Texture2D(4,4);
			public State state = State.init;
			public ZenvilinLookupData myData;
			public LogItem myLogItem;
			public WWW myWWW;
			
			public enum State
			{
				init,
				downloading,
				complete,
				failed
			}
		}
		
		List<SteamInTextures> textureQueue = new List<SteamInTextures>();
		Dictionary<string,SteamInTextures> streamDict = new Dictionary<string, SteamInTextures>();
		List<string> noZenvilinData = new List<string>();
		
		private static ApplyZenvilinTexture _use = null;
		public static ApplyZenvilinTexture use
		{
			get
			{
				if(_use == null)
				{
					GameObject go = new GameObject("_ZenvilinTextures");
					_use = go.AddComponent<ApplyZenvilinTexture>();
				}
				return _use;
				
			}
			
		}
		
		//this is a method all classes should call when they need a zenvilin texture replacement
		public void RegisterTextureName(string textureName)
		{
			if(noZenvilinData.Contains(textureName))
			{
				return;
			}
			
			//only do anything if this file hasn't been called for yet
			SteamInTextures sit = null;
			if(!streamDict.TryGetValue(textureName, out sit))
			{
				sit = new SteamInTextures();
				
				//if a textureName isn't in the database, we have no
				//replacement, so do nothing.
				ZenvilinLookupData nld = null;
				if(!nldLookup.TryGetValue(textureName+".png", out nld))
				{
					noZenvilinData.Add(textureName);
					return;
				}
				
				sit.myData = nld;
				sit.texName = textureName;
				sit.state = SteamInTextures.State.init;
				
				streamDict.Add(textureName, sit);
				textureQueue.Add(sit);
			}
			else//it is already in progress, so see if there is anything to do.
			{
				if(sit.state == SteamInTextures.State.complete)
				{
					NotificationCenter.DefaultCenter().PostNotification(this, "OnZenvilinTextureLoaded",sit);
				}
			}
		}
		
		void Awake()
		{
			TextAsset textAsset = (TextAsset)Resources.Load("zenvilinTextureLookup");
			zenvilinLookupData = Utilities.Deserialize<List<ZenvilinLookupData>>(textAsset.text);
			
			foreach(ZenvilinLookupData nld in zenvilinLookupData)
			{
				nldLookup.Add(nld.textureName, nld);
			}
			
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(textureQueue.Count == 0)
				return;
			
			List<SteamInTextures> doneTextures = new List<SteamInTextures>();
			List<SteamInTextures> failedTextures = new List<SteamInTextures>();
				
			//go through the list and determe their state
			foreach(SteamInTextures sit in textureQueue)
			{
				switch(sit.state)
				{
				case(SteamInTextures.State.init):
					//Need to start the stream
					InitializeStream(sit);
					break;
					
				case(SteamInTextures.State.downloading):
					//check on the progress of the download
					CheckOnDownload(sit);
					break;
					
				case(SteamInTextures.State.complete):
					if(!doneTextures.Contains(sit))
					{
						doneTextures.Add(sit);
					}
					break;
					
				case(SteamInTextures.State.failed):
					if(!failedTextures.Contains(sit))
					{
						failedTextures.Add(sit);
					}
					break;
				}
			}
			
			//go though the ready to go array of textures and update their references.
			foreach(SteamInTextures sit in doneTextures)
			{
				textureQueue.Remove(sit);
				NotificationCenter.DefaultCenter().PostNotification(this, "OnZenvilinTextureLoaded",sit);
			}
			
			foreach(SteamInTextures sit in failedTextures)
			{
				textureQueue.Remove(sit);
			}
		}
		
		void InitializeStream(SteamInTextures sit)
		{
			string urlPath = PathManager.use.mediaRootURL+"/Zenvilin/"+sit.myData.localPath+"/"+sit.myData.zenvilinTextureName;
	 		
			
			sit.myWWW = new WWW(urlPath);
			sit.state = SteamInTextures.State.downloading;
			string logStr = string.Format("Zenvilin texture {0} requested", sit.myWWW.url);
			sit.myLogItem = Log.use.LogEvent(logStr , "StreamZenvilin", LogType.Log);
		}
		
		void CheckOnDownload(SteamInTextures sit)
		{
			if(sit.myWWW.isDone)
			{
				//show the log message that now the error is there
				if(!string.IsNullOrEmpty(sit.myWWW.error))
				{
					sit.myLogItem.feedback = sit.myWWW.url+" WWW fail: "+sit.myWWW.error;
					sit.myLogItem.logType = LogType.Warning;
					sit.state = SteamInTextures.State.failed;
				}
				else
				{
					if(sit.myData.localPath == "Normal")
					{//need to do some conversion on this texture
						
						Texture2D tempTexture = sit.myWWW.texture as Texture2D;
						Texture2D adjustedNormals = new Texture2D(tempTexture.width, tempTexture.height, TextureFormat.ARGB32, false);
						
						Color c = new Color();
						
						for(int x = 0; x < tempTexture.width; x++)
						{
							for(int y = 0; y < tempTexture.height; y++)
							{
								c.r = tempTexture.GetPixel(x, y).g;
								c.g = c.r;
								c.b = c.r;
								c.a = tempTexture.GetPixel(x, y).r;
								adjustedNormals.SetPixel(x,y,c);
							}
						}
						
						adjustedNormals.Apply();
						sit.nettetTexture = adjustedNormals;
					}
					else
					{
						sit.myWWW.LoadImageIntoTexture(sit.nettetTexture);
					}
					sit.myLogItem.feedback = sit.myWWW.url+" completed!";
					sit.state = SteamInTextures.State.complete;
				}
			}
			else
			{
				//show the log message that shows its progress
				sit.myLogItem.feedback = sit.myWWW.url+" is downloading: "+sit.myWWW.progress;
			}
		}

	}
}
