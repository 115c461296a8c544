using UnityEngine;
using PelteTo;

namespace ObvoRa
{
	//ObvoRaSimState stores the editor state and whether the big UI is used,
	//and notifies listeners when either changes.
	public class ObvoRaSimState : MonoBehaviour 
	{
		
		public event System.Action OnSimStateChange;
		
		
		private bool _isAuthoring;
		public bool isAuthoring
		{
			get
			{
				return _isAuthoring;
			}
			set
			{
				if(value != _isAuthoring)
				{
					_isAuthoring = value;
					
					StoreLocalSettings();
					
					if(OnSimStateChange != null)
					{
						OnSimStateChange();
					}
				}
			}
		}
		
		private bool _useBigUI;
		public bool useBigUI
		{
			get
			{
				return _useBigUI;
			}
			set
			{
				if(value != _useBigUI)
				{
					_useBigUI = value;
					
					StoreLocalSettings();
					
					if(OnSimStateChange != null)
					{
						OnSimStateChange();
					}
				}
			}
		}
		
		private static ObvoRaSimState _use = null;
		public static ObvoRaSimState use
		{	
			get
			{
				if(_use == null)
				{
					if(ApplicationShuttingDown == true)
					{//yikes, we must be shutting down, so just return null
						return null;
					}
					GameObject go = new GameObject("_ObvoRaSimState");
					_use = go.AddComponent<ObvoRaSimState>();
				}

				return _use;
			}
		}
		
		protected static bool ApplicationShuttingDown = false;
		
		void	Awake()
		{
			_use = this;
		}
		
		// Use this for initialization
		void Start ()
		{
			
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickLogout");
			NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
			NotificationCenter.DefaultCenter().AddObserver(this, "LocalKeysReadIn");
			NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");
		}
		
		void ClickLogout()
		{
			bool shouldResetSimState = false;
			if(ApplicationVariables.isLocal == true)
			{//for the local version, only reset when there is no valid hardware key
				if(LocalKeyController.use.HasValidHardwareKey() == false)
				{
					shouldResetSimState = true;
				}
			}
			else
			{
				shouldResetSimState = true;
			}
			
			if(shouldResetSimState == true)
			{
				use.isAuthoring = false;
			}
		}
		
		void LoginIsSeccessful()
		{
			
			bool shouldResetSimState = false;
			if(ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.Web)
			{
				shouldResetSimState = true;
			}
			else//check for a hardware key only if it is the desktop version
			{
				if(LocalKeyController.use.HasValidHardwareKey() == false)
				{
					shouldResetSimState = true;
				}
			}
			
			if(shouldResetSimState == true)
			{
				ApplyStoredSettings();
			}
		}
		
		//read the hardware key. This will happen several times when the hardware key is found or lost.
		//We only want to change the state when we have a valid hardware key to read these settings with for the user.
		void LocalKeysReadIn(Notification n)
		{
			if(LocalKeyController.use.HasValidHardwareKey() == true)
			{
				ApplyStoredSettings();
			}
		}
		
		public void ApplyStoredSettings()
		{
			//the settings are shared by all users
			int showEditorSetting = 1;
			if(PlayerPrefs.HasKey("CA_EditorMode"))
			{
				showEditorSetting = PlayerPrefs.GetInt("CA_EditorMode");	
			}
			
			int showBigTextSetting = 0;
			if(PlayerPrefs.HasKey("CA_BigUI"))
			{
				showBigTextSetting = PlayerPrefs.GetInt("CA_BigUI");	
			}
			
			if(showEditorSetting == 1)
			{
				use.isAuthoring = true;
			}
			else
			{
				use.isAuthoring = false;
			}
			
			if(showBigTextSetting == 1)
			{
				use.useBigUI = true;
			}
			else
			{
				use.useBigUI = false;
			}
		}
		
		void StoreLocalSettings()
		{
			int isAuthoringInt = 0;
			if(isAuthoring) isAuthoringInt = 1;
			PlayerPrefs.SetInt("CA_EditorMode", isAuthoringInt);
			
			isAuthoringInt = 0;
			if(useBigUI) isAuthoringInt = 1;
			PlayerPrefs.SetInt("CA_BigUI", isAuthoringInt);
			
		}
		
		public void TriggerNewSimState()
		{
			if(OnSimStateChange != null)
			{
				OnSimStateChange();
			}
		}
		
		void OnApplicationQuitNotification()
		{
			ApplicationShuttingDown = true;
		}
	}
}
