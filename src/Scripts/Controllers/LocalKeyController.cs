/*
 * Keeps the list of license keys stored on this machine in step with key notifications. At Start
 * the controller builds a fresh license tagged with the current MAC list. It then subscribes to
 * three notifications and imports any legacy encrypted key file into that license. Adding keys,
 * removing keys or syncing with session keys after login edits myLicense.localKeys.keys, raises
 * OnLocalKeyChange and posts RefreshKeyList, which is how saving is requested; the controller
 * itself only reads files. LocalKeys is the legacy shape read during that import, and LocalKeys_v2
 * is the shape the license holds now.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System;
using VELLANEX.Security;

namespace PelteTo
{
	// this is the old way and is used for conversion
	// now that there cannot be a none mac addr on the system, the idea of multiple macs in the keys is obsolete
	[Serializable]
	public class LocalKeys
	{
		/// <summary>
		/// Legacy import accepts a file only when this equals SystemInfo.deviceUniqueIdentifier of
		/// the running machine.
		/// </summary>
		public string systemID = string.Empty;
		
		/// <summary>
		/// Excluded from XML so the date travels as text through lastDateString; ToString and
		/// DateTime.Parse both use the current culture's format.
		/// </summary>
		[XmlIgnore]
		public DateTime lastDate = new DateTime();
		public List<CAUserKey> keys = new List<CAUserKey>();
		
		public string lastDateString
		{
			get
			{
				return lastDate.ToString();
			}
			set
			{
				lastDate = DateTime.Parse(value);
			}
		}
	}
	
	// the mac addr count has been updated to accommodate the non-zero mac address requirement
	// we do not keep mac addr count since it cannot be zero any more. if there is no mac addr we do not load the local keys
	[Serializable]
	public class LocalKeys_v2
	{
		/// <summary>
		/// Filled from LocalLicense.GetCurrentMacs when a license is created or legacy keys are
		/// imported.
		/// </summary>
		public List<string> systemMacs = new List<string>();
		
		[XmlIgnore]
		public DateTime lastDate = new DateTime();
		
		public List<CAUserKey> keys = new List<CAUserKey>();
		
		public string lastDateString
		{
			get
			{
				return lastDate.ToString();
			}
			set
			{
				lastDate = DateTime.Parse(value);
			}
		}
	}

	/// <summary>
	/// Lives as a component on rootGO; use adds one there on first access and returns null while
	/// rootGO is missing.
	/// </summary>
	public class LocalKeyController : SpawnedSingleton 
	{
		private static LocalKeyController _use;
		
		/// <summary>
		/// Null until Start runs, so members that read it without checks, such as
		/// GetCAUserKeyFromUniqueID, need Start to have run first.
		/// </summary>
		public LocalLicense myLicense;
		
		public LocalKeys_v2 myLocalKeys
		{
			get
			{ 
				return myLicense.localKeys;
			}
		}
		
		public static LocalKeyController use
		{
			get
			{
				if(!_use)
				{
					if(rootGO == null)
						return null;
					
					_use = rootGO.AddComponent<LocalKeyController>();
				}
				return _use;
			}
		}
		
		/// <summary>
		/// Raised with no arguments after any handler changes the local key list; subscribers read
		/// myLocalKeys for the new state.
		/// </summary>
		public event Action OnLocalKeyChange;
		
		void Start()
		{
			// The license must exist before the conversion below, which appends legacy keys into
			// myLicense.localKeys.keys.
			myLicense = InitLocalLicense();
			// Each observed name is spelled the same as the handler method below, including
			// LoginIsSeccessful.
			NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
			NotificationCenter.DefaultCenter().AddObserver(this, "AddLocalKey");
			NotificationCenter.DefaultCenter().AddObserver(this, "RemoveLocalKey");
			CheckForOldStoredKeysAndConvert();
		}
		
		void OnDestroy()
		{
			NotificationCenter.DefaultCenter().RemoveObserver(this, "LoginIsSeccessful");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "AddLocalKey");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "RemoveLocalKey");
		}
		
		void LoginIsSeccessful()
		{
			// Only PC and OSX keep local keys, so other platforms skip the merge.
			if(!ApplicationVariables.isLocal)
				return;
			
			if(myLicense == null || myLicense.localKeys == null || myLicense.localKeys.keys == null)
			{
				return;
			}
			
			// Matches are gathered first and applied after the loops, because changing a List
			// during a foreach over it throws InvalidOperationException.
			bool foundKey = false;
			List<CAUserKey> itemsToFind = new List<CAUserKey>();
			List<CAUserKey> itemsToAdd = new List<CAUserKey>();
			foreach(CAUserKey caUserKey in myLicense.localKeys.keys)
			{
				foreach(CAUserKey caUserKeyAWS in User.use.awsSession.UserKeys)
				{
					// found the local key in the aws keys, replace it there
					if(caUserKeyAWS.UniqueId == caUserKey.UniqueId)
					{
						// Example: a local key and a key in User.use.awsSession.UserKeys both with
						// UniqueId 7; the local entry is removed and the session's copy is
						// appended at the end of the list.
						itemsToFind.Add(caUserKey);
						itemsToAdd.Add(caUserKeyAWS);
						
						foundKey = true;
					}
				}
			}
			
			// With no UniqueId in common, nothing is written and no event is raised.
			if(foundKey)
			{
				foreach(CAUserKey item in itemsToFind)
				{
					myLicense.localKeys.keys.Remove(item);
				}
				
				foreach(CAUserKey item in itemsToAdd)
				{
					myLicense.localKeys.keys.Add(item);
				}
				Debug.Log("Writing new authorization - LoginIsSeccessful");
				WriteAuthorization();

				if(OnLocalKeyChange != null)
					OnLocalKeyChange();
			}
		}
		
		void AddLocalKey(Notification n) // starting to write local license
		{
			// The notification data must be a CAUserKey; any other type makes this cast throw
			// InvalidCastException.
			CAUserKey caUserKey = (CAUserKey) n.data;
			CAUserKey caUserKeyMatch = GetCAUserKeyFromUniqueID (caUserKey.UniqueId);
			// Keys are identified by UniqueId alone, so a second key with the same id is rejected
			// even if its other fields differ.
			if(caUserKeyMatch != null) //check for duplicates
			{
				Debug.LogWarning ("Attempting to add a key that already exists in the LocalKeyController");
				return;
			}
			
			myLicense.localKeys.keys.Add(caUserKey);
			if(OnLocalKeyChange != null)
				OnLocalKeyChange();
			Debug.Log("Writing new authorization - AddLocalKey");
			WriteAuthorization();
		}
		
		void RemoveLocalKey(Notification n)
		{
			CAUserKey caUserKey = (CAUserKey) n.data;
			// If no key matches, the list is left alone and nothing is raised or posted.
			foreach(CAUserKey localKey in myLicense.localKeys.keys)
			{
				if(localKey.UniqueId == caUserKey.UniqueId)
				{
					// Returning right after Remove keeps the foreach from advancing over the
					// changed list; only the first key with a matching UniqueId is removed.
					myLicense.localKeys.keys.Remove(localKey);
					if(OnLocalKeyChange != null)
						OnLocalKeyChange();
					Debug.Log("Writing new authorization - RemoveLocalKey");
					WriteAuthorization();
					return;
				}
			}
		}
		
		/// <summary>
		/// The base version only logs; it is virtual so a subclass can replace it.
		/// </summary>
		public virtual void UpdateFlags()
		{
			Debug.Log("Update Flags in the parent class");
		}
		
		/// <summary>
		/// Saving is left to whoever observes RefreshKeyList; this method only posts that
		/// notification.
		/// </summary>
		protected void WriteAuthorization()
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "RefreshKeyList");
		}
		
		// this will look for the legacy key files in the two old locations. It will not log an error since we want to track legacy activity
		public void CheckForOldStoredKeysAndConvert()
		{
			if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Unknown || ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
				return;
			
			// CALocalKeys.lic is tried first and CSLocalKeys.lic only if it is missing; when both
			// exist, only the first is read.
			string path = PathManager.use.deviceApplicaitonData + "/CALocalKeys.lic";
			
			Debug.Log ("Attempting to read old license file: " + path);
			
			// look for older formatted keys
			if(!File.Exists(path))
			{	
				Debug.Log ("Old license file not found. Trying one more time.");
				
				path = PathManager.use.deviceApplicaitonData + "/CSLocalKeys.lic";
				
				Debug.Log ("Attempting to read old license file: " + path);
				
				if(!File.Exists(path))
				{	
					Debug.Log ("Old license file not found at all.");
					return;
				}
			}
			
			string data;
			// Only the first line of the file is read, so the whole encrypted payload is expected
			// on that line.
			using(StreamReader reader = new StreamReader(path))
			{
				data = reader.ReadLine();
			}
			
			//Will Decrypt differently based upon operating system
			string deviceID = SystemInfo.deviceUniqueIdentifier;

			Debug.Log ("System ID: " + deviceID);

			string decryptedData = string.Empty;
			try
			{
				// The device identifier is passed into decryption; any exception thrown here ends
				// the import with only a warning.
				decryptedData = CryptKeeper.DecryptString(data,"LocalKeys",deviceID,"LEGACY_CRYPT_KEY_PLACEHOLDER");
			}
			catch(Exception e)
			{
				Debug.LogWarning("Caught exception while decrypting local keys. Would be deleting stored keys: "+e.Message);
				return;
			}

			LocalKeys localKeys = Utilities.Deserialize<LocalKeys>(decryptedData);
			
			if(localKeys == null)
			{
				Debug.LogWarning("Failed to deserailize local keys. Would be deleting stored keys.");
				return;
			}
			
			// A second check after decryption: the stored systemID must equal this device's id
			// exactly.
			if(localKeys.systemID != deviceID)
			{
				Debug.LogWarning("Machine ID is incorrect. Ignoring stored keys");
				return;
			}
			
			Debug.Log ("Successfully read old license file");
			Debug.Log ("Converting to new license file and writing file");

			// Legacy keys are appended to any keys already in the license; the MAC list is then
			// refreshed and the usual change signals go out.
			foreach(CAUserKey item in localKeys.keys)
			{
				this.myLicense.localKeys.keys.Add(item);
			}
			
			this.myLicense.localKeys.systemMacs = this.myLicense.GetCurrentMacs();
			WriteAuthorization();

			if(OnLocalKeyChange != null)
				OnLocalKeyChange();

			// LocalKeysReadIn is posted only after a successful import, and only after
			// RefreshKeyList and OnLocalKeyChange.
			NotificationCenter.DefaultCenter().PostNotification(this, "LocalKeysReadIn");
		}
		
		public bool IsUsingKey(string keyID)
		{
			// Returns false without throwing if Start has not yet built the license or the list is
			// empty.
			if(this.myLicense == null || this.myLicense.localKeys == null || this.myLicense.localKeys.keys == null || this.myLicense.localKeys.keys.Count == 0)
				return false;
			
			foreach(CAUserKey key in this.myLicense.localKeys.keys)
			{
				if(key.UniqueId == keyID)
					return true;
			}
			return false;
		}
		
		LocalLicense InitLocalLicense()
		{
			// Web and Unknown get a bare license with no date or MAC list set.
			LocalLicense newLocalLicense = new LocalLicense();
			// Makes the calls for web and unknown platforms safe
			if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Unknown || ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web) 
			{
				return newLocalLicense;
			}
			
			// Relies on the LocalLicense constructor supplying a non-null localKeys.
			newLocalLicense.localKeys.lastDate = DateTime.Now; 
			newLocalLicense.localKeys.systemMacs = newLocalLicense.GetCurrentMacs();
			return newLocalLicense;
		}
		
		public bool HasValidHardwareKey()
		{
			// Checks the shared hardware keychain, not the local key list: any key whose type id
			// is in filterKeyID and whose GetDaysLeft is not 0 qualifies.
			foreach (KeyData key in KeyModel.use.hardwareKeychain)
			{
				if(KeyModel.use.filterKeyID.Contains(key.keyTypeId) 
				    && key.GetDaysLeft() != 0) // make sure key is valid
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Linear search by UniqueId that returns the first match or null; unlike IsUsingKey, it
		/// assumes myLicense and its key list exist.
		/// </summary>
		public CAUserKey GetCAUserKeyFromUniqueID(string uniqueID)
		{
			foreach(CAUserKey key in this.myLicense.localKeys.keys)
			{
				if(key.UniqueId == uniqueID)
					return key;
			}
			return null;
		}
	}
}
