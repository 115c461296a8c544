/*
 * Holds process-wide settings for the operating system, the display hardware mode and the
 * interface language, and tells the rest of the program when they change. Awake detects the OS and
 * whether VR is possible. It picks the hardware mode from configuration, a stored file or
 * capability, and loads the saved language, all by writing backing fields, so nothing is saved or
 * announced at startup. Later changes go through the hardwarePlatform and language setters, which
 * save the choice, raise OnChange and notify other systems. Handlers for platform-switch and
 * authorization notifications all route through those setters.
 */
using UnityEngine;
using ObvoRa;
using PelteTo;
using FocusPanelLogic;

namespace PelteTo
{
	public class ApplicationVariables : SpawnedSingleton
	{
		/// <summary>
		/// Enum names are stored as text in PlayerPrefs under CA_Language and matched back by
		/// GetLanguage, so renaming a value makes a saved choice fall back to English.
		/// </summary>
		public enum LanguageName
		{
			English,
			Arabic,
			Chinese_Simplified,
			Chinese_Traditional,
			English_Basic,
			English_Intermediate,
			French,
			German,
			Indonesian,
			Italian,
			Japanese,
			Korean,
			Portuguese,
			Spanish,
			Turkish,
			Vietnamese,
			Russian
		}
		
		/// <summary>
		/// Names are written to PlayerPrefs and the platform file through ToString; NA is the value
		/// chosen for web players.
		/// </summary>
		public enum HardwarePlatform
		{
			Desktop,
			VR,
			zSpace,
			NA
		}

		/// <summary>
		/// GetPlatform only ever returns Web, PC, OSX, Linux or Unknown.
		/// </summary>
		public enum OSPlatform
		{
			Web,
			PC,
			OSX,
			Linux,
			Unknown,
			NA,
			iOS
		}
		
		private static ApplicationVariables _use;
		/// <summary>
		/// Static; GetPlatform sets it to false when the runtime is not recognised, and nothing in
		/// this class sets it back.
		/// </summary>
		public static bool initWasSuccessful = true;
		
		private OSPlatform _osPlatform = OSPlatform.Unknown;
		private HardwarePlatform _hardwarePlatform;
		private bool _isEditor;
		private bool _init;
		
		private LanguageName _language;
		
		/// <summary>
		/// Raised by the osPlatform, hardwarePlatform and language setters and by
		/// ResetCurrentLanguage; the values set in Awake do not raise it.
		/// </summary>
		public event System.Action OnChange;

		private bool _showSlideUrl;
		/// <summary>
		/// Lets ShowSlideUrl probe the file system once and cache the result for the life of the
		/// component.
		/// </summary>
		private bool _checkedForShowSlideUrl;
		
		public static ApplicationVariables use
		{
			get
			{
				if(!_use)
				{
					if(rootGO == null)
						return null;
					_use = rootGO.AddComponent<ApplicationVariables>() as ApplicationVariables;
				}
				return _use;
			}
		}
		
		/// <summary>
		/// True only for PC and OSX, so Linux, Web and Unknown are all treated as not local.
		/// </summary>
		public static bool isLocal
		{
			get
			{
				if(use.osPlatform == OSPlatform.PC || use.osPlatform == OSPlatform.OSX)
					return true;
				else
					return false;
			}
		}
		
		public static bool isVR
		{
			get
			{
				if(use.hardwarePlatform == HardwarePlatform.VR)
					return true;
				else
					return false;
			}
		}
		
		public static bool isZSpace
		{
			get
			{
				if(use.hardwarePlatform == HardwarePlatform.zSpace)
					return true;
				else
					return false;
			}
		}
		
		public static bool isDesktop
		{
			get
			{
				if(use.hardwarePlatform == HardwarePlatform.Desktop)
					return true;
				else
					return false;
			}
		}
		
		public OSPlatform osPlatform
		{
			get
			{
				return _osPlatform;
			}
			
			// Assigning the current value does nothing; unlike hardwarePlatform, this setter saves
			// nothing.
			set
			{
				if(value == _osPlatform)
					return;
				
				_osPlatform = value;
				if(OnChange != null)
					OnChange();
			}
		}
		
		public HardwarePlatform hardwarePlatform
		{
			get
			{
				return _hardwarePlatform;
			}
			// Same-value assignments return early, so the steps below run only on a real change.
			set
			{
				if(_hardwarePlatform == value)
					return;
				
				_hardwarePlatform = value;
				PlayerPrefs.SetString("CA_HardwarePlatform",value.ToString());
				if(OnChange != null)
					OnChange();
				
				//As it stands now the simstate gets updated before the executable has a chance to know what platform mode its in
				//I need to re-trigger the sim state menu so that the new platform mode can update it accordingly.
				if(ObvoRaSimState.use != null)
				{
					ObvoRaSimState.use.TriggerNewSimState();
				}
				
				if(FocusMenuManager.use != null)
				{
					FocusMenuManager.use.BroadcastChange();
				}
				// File write errors are logged and swallowed, so the in-memory value, the
				// PlayerPrefs entry and the notifications above still stand.
				try
				{
					Utilities.SerializeToFile<string>(value.ToString(), hardwarePlatformFile);
				}
				catch(System.IO.IOException e)
				{
					Debug.LogWarning("Caught IO exception when trying to write CA_HardwarePlatform.txt: "+e.Message);
				}
				catch(System.Exception e)
				{
					Debug.LogWarning("Caught exception when trying to write CA_HardwarePlatform.txt: "+e.Message);
				}
			}
		}
		
		public bool isEditor
		{
			get{return _isEditor;}
		}
		
		//the stored platform choice: C:\ProgramData on Windows; on Linux the user's config folder, where PathManager keeps common data
		string hardwarePlatformFile
		{
			// Only Linux is special-cased; every other OS value, including OSX and Unknown, gets
			// the fixed path.
			get
			{
				if(_osPlatform == OSPlatform.Linux)
					return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/QuareRa/CA_HardwarePlatform.txt";
				return "C:\\ProgramData\\QuareRa\\CA_HardwarePlatform.txt";
			}
		}
		
		void Awake()
		{
			// Setting _use here makes use return this instance instead of adding another
			// component.
			_use = this;
			NotificationCenter.DefaultCenter().AddObserver(this, "AuthorizationFlagsHaveBeenUpdated");
			NotificationCenter.DefaultCenter().AddObserver(this, "SetPlatformToZSpace");
			NotificationCenter.DefaultCenter().AddObserver(this, "SetPlatformToVR");
			NotificationCenter.DefaultCenter().AddObserver(this, "SetPlatformToDesktop");

			
			// Respond to language changes outside of Options Panel (free trial completion)
			NotificationCenter.DefaultCenter().AddObserver(this, "ResetCurrentLanguage");
			
			// Must run before GetHardwarePlatform, which reads VRController.canDoVR.
			CheckForCanDoVR();
			
			// Set before GetHardwarePlatform because hardwarePlatformFile picks its path from
			// _osPlatform.
			_osPlatform = GetPlatform();
			if(_osPlatform == OSPlatform.Unknown)
				Debug.LogError("Platform is undefined");
			
			Debug.Log("Platform is "+_osPlatform);
			Debug.Log("Can Do VR is "+VRController.canDoVR);
			
			_isEditor = Application.isEditor;
			// Writes the field, not the property, so startup neither rewrites the stored file nor
			// raises OnChange.
			_hardwarePlatform = GetHardwarePlatform();
			
			_language = GetLanguage ();
			
			Debug.Log("Local Platform is "+_hardwarePlatform);
			
			_init = true;
		}
		
		void SetPlatformToZSpace()
		{
			hardwarePlatform = HardwarePlatform.zSpace;
		}

		void SetPlatformToVR()
		{
			hardwarePlatform = HardwarePlatform.VR;
		}

		void SetPlatformToDesktop()
		{
			hardwarePlatform = HardwarePlatform.Desktop;
		}

		OSPlatform GetPlatform()
		{
			// Checks run in order and the first match wins; for example, an Android player reaches
			// the end, returns Unknown and clears initWasSuccessful.
			bool isWebPlayer = Application.isWebPlayer;
			
			if(isWebPlayer)
				return OSPlatform.Web;
			
			if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
				return OSPlatform.PC;
			
			if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
				return OSPlatform.OSX;
			
			if(Application.platform == RuntimePlatform.LinuxPlayer)
				return OSPlatform.Linux;
			
			initWasSuccessful = false;
			return OSPlatform.Unknown;
		}
		
		HardwarePlatform GetHardwarePlatform()
		{
			// Priority is web, then the zSpaceDefault config, then the stored file, then VR
			// capability, then Desktop. When zSpaceDefault is set, the stored file is ignored, and
			// zSpace needs both canDoVR and zSpace authorization. Startup reads only the file, not
			// the PlayerPrefs entry.
			HardwarePlatform theHardwarePlatform = HardwarePlatform.Desktop;
			if(Application.isWebPlayer)
			{
				theHardwarePlatform = HardwarePlatform.NA;
			}
			else if(AdditionalPlayerConfig.use.currentConfig.zSpaceDefault)
			{
				if(VRController.canDoVR && AuthorizeApplication.use != null && AuthorizeApplication.use.isAuthorizedForZSpace)
				{
					theHardwarePlatform = HardwarePlatform.zSpace;
				}
				else
				{
					theHardwarePlatform = HardwarePlatform.Desktop;
				}
			}
			else if(System.IO.File.Exists(hardwarePlatformFile))
			{
				string fileHardwarePlatform = Utilities.DeserializeFromFile<string>(hardwarePlatformFile);
				// Only the exact names VR and zSpace are honoured; any other content, such as
				// Desktop or NA, yields Desktop.
				if(fileHardwarePlatform == HardwarePlatform.VR.ToString())
				{
					theHardwarePlatform = HardwarePlatform.VR;
				}
				else if(fileHardwarePlatform == HardwarePlatform.zSpace.ToString())
				{
					theHardwarePlatform = HardwarePlatform.zSpace;
				}
				else
				{
					theHardwarePlatform = HardwarePlatform.Desktop;
				}
			}
			else if(VRController.canDoVR)
			{
				theHardwarePlatform = HardwarePlatform.VR;
			}
			else
			{
				theHardwarePlatform = HardwarePlatform.Desktop;
			}
			
			return theHardwarePlatform;
		}
		
		//We can swap between Desktop and VR
		//We need to know if at the start up of the application that we cannot do OpenGL extensions
		void CheckForCanDoVR()
		{
			// Only ever sets canDoVR to true, and only on Windows when the graphics device string
			// contains OpenGL; for example, a Direct3D device leaves it as it was.
			string deviceID = SystemInfo.graphicsDeviceVersion;
			Debug.Log("Graphics Device: "+deviceID);
			if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
			{
				if(deviceID.Contains("OpenGL"))
				{
					VRController.canDoVR = true;
				}
			}
		}
		
		void AuthorizationFlagsHaveBeenUpdated(Notification n)
		{
			// The first matching branch wins, and each assignment goes through the setter, so a
			// switch is saved and announced. Example: with zSpaceDefault on and zSpace authorized,
			// mode VR moves to zSpace; with zSpaceDefault off and VR not authorized, mode VR falls
			// back to Desktop.
			if(AdditionalPlayerConfig.use.currentConfig.zSpaceDefault
			   && AuthorizeApplication.use.isAuthorizedForZSpace
			   && hardwarePlatform != HardwarePlatform.zSpace)
			{
				hardwarePlatform = HardwarePlatform.zSpace;
			}
			else if(!AuthorizeApplication.use.isAuthorizedForVR && hardwarePlatform == HardwarePlatform.VR)
			{
				hardwarePlatform = HardwarePlatform.Desktop;
			}
			else if(!AuthorizeApplication.use.isAuthorizedForZSpace && hardwarePlatform == HardwarePlatform.zSpace)
			{
				hardwarePlatform = HardwarePlatform.Desktop;
			}
		}

		// Supports changes in language outside the Options panel (free trial completion)
		public void ResetCurrentLanguage(Notification n)
		{
			// Switching to English first means the second call changes CurrentLanguage whenever
			// the stored language is not English.
			SetLanguage(LanguageName.English);
			SetLanguage(_language);

			// This assigns _language to itself, so the setter returns at once; the lines below do
			// the saving and announcing instead.
			language = _language;
			PlayerPrefs.SetString("CA_Language",_language.ToString());
			if(OnChange != null)
				OnChange();

			NotificationCenter.DefaultCenter().PostNotification(this, "NewLanguageSelected");
		}
		
		public LanguageName language
		{
			get
			{
				return _language;
			}
			
			set
			{
				// On a real change, SetLanguage runs before the field is stored, and the save,
				// OnChange and NewLanguageSelected follow.
				if(_language == value)
					return;
				
				SetLanguage(value);
				_language = value;
				PlayerPrefs.SetString("CA_Language",value.ToString());
				if(OnChange != null)
					OnChange();
				
				NotificationCenter.DefaultCenter().PostNotification(this,"NewLanguageSelected");
			}
		}
		
		LanguageName GetLanguage()
		{
			LanguageName languageToReturn = LanguageName.English;
			// The stored text is compared with each enum name in turn; a missing key or unmatched
			// text, such as a renamed value, gives English.
			if(PlayerPrefs.HasKey("CA_Language"))
			{
				string storedLanguageName = PlayerPrefs.GetString("CA_Language");
				if(storedLanguageName == LanguageName.English.ToString())
					return LanguageName.English;
				if(storedLanguageName == LanguageName.Arabic.ToString())
					return LanguageName.Arabic;
				if(storedLanguageName == LanguageName.Chinese_Simplified.ToString())
					return LanguageName.Chinese_Simplified;
				if(storedLanguageName == LanguageName.Chinese_Traditional.ToString())
					return LanguageName.Chinese_Traditional;
				if(storedLanguageName == LanguageName.English_Basic.ToString())
					return LanguageName.English_Basic;
				if(storedLanguageName == LanguageName.English_Intermediate.ToString())
					return LanguageName.English_Intermediate;
				if(storedLanguageName == LanguageName.French.ToString())
					return LanguageName.French;
				if(storedLanguageName == LanguageName.German.ToString())
					return LanguageName.German;
				if(storedLanguageName == LanguageName.Indonesian.ToString())
					return LanguageName.Indonesian;
				if(storedLanguageName == LanguageName.Italian.ToString())
					return LanguageName.Italian;
				if(storedLanguageName == LanguageName.Japanese.ToString())
					return LanguageName.Japanese;
				if(storedLanguageName == LanguageName.Korean.ToString())
					return LanguageName.Korean;
				if(storedLanguageName == LanguageName.Portuguese.ToString())
					return LanguageName.Portuguese;
				if(storedLanguageName == LanguageName.Spanish.ToString())
					return LanguageName.Spanish;
				if(storedLanguageName == LanguageName.Turkish.ToString())
					return LanguageName.Turkish;
				if(storedLanguageName == LanguageName.Vietnamese.ToString())
					return LanguageName.Vietnamese;
				if(storedLanguageName == LanguageName.Russian.ToString())
					return LanguageName.Russian;
			}
			return LanguageName.English;
		}
		
		void SetLanguage(LanguageName languageToSet)
		{
			// Maps each enum value to a language name string that is passed as-is to
			// LocalizationManager.CurrentLanguage.
			if(languageToSet == LanguageName.English)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "English (United States)";
			}
			else if(languageToSet == LanguageName.Arabic)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Arabic (Arabic)";
			}
			else if(languageToSet == LanguageName.Chinese_Simplified)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Chinese (Simplified)";
			}
			else if(languageToSet == LanguageName.Chinese_Traditional)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Chinese (Traditional)";
			}
			else if(languageToSet == LanguageName.English_Basic)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "English (Basic) [en-BZ]";
			}
			else if(languageToSet == LanguageName.English_Intermediate)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "English (Intermediate) [en-IE]";
			}
			else if(languageToSet == LanguageName.French)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "French (France)";
			}
			else if(languageToSet == LanguageName.German)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "German (Germany)";
			}
			else if(languageToSet == LanguageName.Indonesian)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Indonesian";
			}
			else if(languageToSet == LanguageName.Italian)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Italian (Italy)";
			}
			else if(languageToSet == LanguageName.Japanese)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Japanese";
			}
			else if(languageToSet == LanguageName.Korean)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Korean";
			}
			else if(languageToSet == LanguageName.Portuguese)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
			}
			else if(languageToSet == LanguageName.Spanish)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Spanish (Mexico)";
			}
			else if(languageToSet == LanguageName.Turkish)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Turkish";
			}
			else if(languageToSet == LanguageName.Vietnamese)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Vietnamese";
			}
			else if(languageToSet == LanguageName.Russian)
			{
				I2.Loc.LocalizationManager.CurrentLanguage = "Russian";
			}
			else
			{
				// Reached only for a value outside the listed names, such as an integer cast to
				// LanguageName.
				Debug.LogWarning("SetLanguage for language name is not currently supported: "+languageToSet);
			}
		}
		
		//ShowSlideUrl
		public bool ShowSlideUrl
		{
			get
			{
				// The flag file under streamingAssets is probed on the first read only; adding or
				// removing it later has no effect on this component.
				if(!_checkedForShowSlideUrl)
				{
					string showSlideUrlFlagLocation = Application.streamingAssetsPath + "/SlideURL_on";
					if(System.IO.File.Exists(showSlideUrlFlagLocation))
					{
						_showSlideUrl = true;
					}
					_checkedForShowSlideUrl = true;
				}
				
				return _showSlideUrl;
			}
		}
	}
}
