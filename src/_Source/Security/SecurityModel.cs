/*
 * Stores device, key and user state in local files for a desktop Unity app and runs its startup
 * check. LSDModel keeps three files: a plain device ID file, and device and user data files whose
 * JSON carries a payload encrypted with a key built from two of that file's own plain fields.
 * SecurityController_Desktop creates the model components in Awake and runs a chain of steps. It
 * reads or requests a device ID, reads the device data and refreshes each stored key through the
 * API, optionally signs in with stored credentials, and then sets
 * SecurityModel.use.securityIsReady. SecurityController_AppStartup waits for that flag and for key
 * list changes, and sets applicationIsUnlocked when any required key type is valid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;


namespace VELLANEX.Security
{
    /// <summary>
    /// SecurityController_Desktop.Awake creates one instance and sets its three folder paths. Every
    /// file method joins a folder with a fixed file name, so the paths must be set before any read
    /// or write.
    /// </summary>
    public class LSDModel : MonoBehaviour
    {
        /// <summary>
        /// Null until SecurityController_Desktop.Awake assigns the component it adds.
        /// </summary>
        public static LSDModel use;

        /// <summary>
        /// Each file stores an iteration number, and GetAuthKey uses it as the index into this
        /// array to pick the string it turns into key bytes.
        /// </summary>
        private string[] _authString = { "AUTH_KEY_PLACEHOLDER" };
        /// <summary>
        /// Both write methods stamp their files with this value, so new files always use
        /// _authString[0]. It is also passed as the last argument to SimpleDecrypt.
        /// </summary>
        private const Int32 _authIteration = 0;

        //API Call info
        public bool requireCheckinAfterXDays = true;
        public Int32 checkinRequiredAfterDays = 30;
        /// <summary>
        /// True only when the option is on and more than checkinRequiredAfterDays whole days have
        /// passed. With the default of 30, a gap of 31 days gives 31 &gt; 30, which is true, and a
        /// gap of exactly 30 days gives false. If lastCheckin was never set it holds
        /// DateTime.MinValue, so the gap is hundreds of thousands of days and this is true.
        /// </summary>
        public bool checkinRequired
        {
            get
            {
                if (requireCheckinAfterXDays == false) return false;
                return (DateTime.UtcNow - lastCheckin).Days > checkinRequiredAfterDays ? true : false;
            }
        }

        /// <summary>
        /// Only changes memory. The value reaches disk when WriteDeviceDataFile next serializes
        /// lastCheckin, which GetKeyInfo does right after calling this.
        /// </summary>
        public void SetLastCheckinToNow()
        {
            lastCheckin = DateTime.UtcNow;
        }





        //Device ID
        private string _deviceID = string.Empty;
        public string deviceID 
        {
            get { return _deviceID; }
        }

        /// <summary>
        /// ReadDeviceDataFile and WriteDeviceDataFile refuse to run while this is false, because
        /// the device ID is one of the two inputs to their encryption key.
        /// </summary>
        public bool hasDeviceID
        {
            get
            {
                return String.IsNullOrEmpty(_deviceID) ? false : true;
            }
        }

        /// <summary>
        /// A folder, not a file; pathToDeviceID appends the file name.
        /// </summary>
        public string pathToDeviceIdFile;
        private string deviceIDFilename = "deviceID.txt";
        private string pathToDeviceID
        {
            get { return Path.Combine(pathToDeviceIdFile, deviceIDFilename); }
        }

        /// <summary>
        /// Returns false when the file is missing or reading throws. An empty file still returns
        /// true with only a warning, which leaves hasDeviceID false.
        /// </summary>
        public bool ReadDeviceIDFile()
        {
            Boolean returnBool = true;

            if (File.Exists(pathToDeviceID) == false) return false;

            try
            {
                _deviceID = File.ReadAllText(pathToDeviceID);
                if (String.IsNullOrEmpty(_deviceID))
                {
                    Debug.LogWarning("[LSDModel] Device ID is empty");
                }
            }
            catch (System.Exception E)
            {
                Debug.LogWarning("[LSDModel] Failed to read Device ID: " + E.Message);
                returnBool = false;
            }

            return returnBool;
        }

        /// <summary>
        /// Memory is updated even if the write fails, so the ID serves this session but is
        /// requested again at the next launch.
        /// </summary>
        public void ApplyDeviceID(String deviceIDToApply)
        {
            _deviceID = deviceIDToApply;

            try
            {
                File.WriteAllText(pathToDeviceID, _deviceID);
            }
            catch (System.Exception E)
            {
                Debug.LogWarning("[LSDModel] Failed to write Device ID: " + E.Message);
            }
        }





        //Device Payload
        private String deviceDataFileName = "deviceLSD.json";
        public String pathToDeviceDataFiles;
        private String pathToDeviceData
        {
            get { return Path.Combine(pathToDeviceDataFiles, deviceDataFileName); }
        }

        public event Action<LSDData_Device_Secured> OnDeviceDataRead;
        private LSDData_Device_Secured _secureDeviceData;
        public LSDData_Device_Secured secureDeviceData
        {
            get { return _secureDeviceData; }
        }

        /// <summary>
        /// Stays DateTime.MinValue until ReadDeviceDataFile parses a stored value or
        /// SetLastCheckinToNow runs; checkinRequired measures from it.
        /// </summary>
        DateTime lastCheckin;

        /// <summary>
        /// Needs deviceID loaded first, through ReadDeviceIDFile or ApplyDeviceID. The outer JSON
        /// is plain, and its lastWrite and iteration choose the keys, so they must match what the
        /// writer used. Any exception from parsing, key lookup, decryption or the MAC check is
        /// caught and gives false.
        /// </summary>
        public bool ReadDeviceDataFile()
        {
            Boolean returnBool = true;

            if (File.Exists(pathToDeviceData) == false) return false;

            if (hasDeviceID == false)
            {
                Debug.LogError("[LSDModel] No device ID");
                return false;
            }

            try
            {
                String dataString = File.ReadAllText(pathToDeviceData);

                LSDData_Device rawData = JsonMapper.ToObject<LSDData_Device>(dataString);

                if(String.IsNullOrEmpty(rawData.deviceID))
                {
                    Debug.LogWarning("[LSDModel] Device ID is empty");
                    return false;
                }

                // The key uses the locally held device ID, not rawData.deviceID, so a file written
                // under another device ID yields a different key.
                Byte[] cryptKey = GetCryptKey(deviceID, rawData.lastWrite);
                Byte[] authKey = GetAuthKey(rawData.iteration);
                String secureJson = AESThenHMAC.SimpleDecrypt(rawData.payload, cryptKey, authKey, _authIteration);

                LSDData_Device_Secured secureData = JsonMapper.ToObject<LSDData_Device_Secured>(secureJson);

                // An empty deviceID in the decrypted JSON is the sign of a failed decryption here.
                if (String.IsNullOrEmpty(secureData.deviceID))
                {
                    Debug.LogWarning("[LSDModel] Decryption Failed");
                    return false;
                }

                // Binds the file to this machine: at least one MAC recorded at write time must
                // belong to a current network adapter.
                if (VerifyMacList(secureData.MACs) == false)
                {
                    Debug.LogWarning("[LSDModel] Device Data is not for this computer");
                    return false;
                }

                // The cached data is replaced only after every check passes; on any failure the
                // previous value stays.
                _secureDeviceData = secureData;

                // Reads back the string WriteDeviceDataFile produced with DateTime.ToString.
                if (String.IsNullOrEmpty(_secureDeviceData.lastCheckin) == false)
                    lastCheckin = DateTime.Parse(_secureDeviceData.lastCheckin);

            }
            catch (System.Exception E)
            {
                Debug.LogWarning("[LSDModel] Failed to read Device Data: " + E.Message);
                returnBool = false;
            }

            return returnBool;
        }

        /// <summary>
        /// Takes a snapshot of KeyModel.use.hardwareKeychain, the current MACs and lastCheckin. The
        /// outer JSON holds the device ID, lastWrite, iteration and the key unique IDs in plain
        /// text, while the full key data sits inside the encrypted payload. Write errors are logged
        /// and not returned.
        /// </summary>
        public void WriteDeviceDataFile()
        {
            if(String.IsNullOrEmpty(deviceID) == true)
            {
                Debug.LogError("[LSDModel] Device ID is empty");
                return;
            }

            LSDData_Device rawData = new LSDData_Device();

            rawData.deviceID = deviceID;
            // This string is stored in plain text and also hashed into the key, so the reader can
            // rebuild the key only from this exact text.
            rawData.lastWrite = DateTime.UtcNow.ToString();
            rawData.iteration = _authIteration;

            List<string> uniqueIdList = new List<string>();

            foreach(KeyData key in KeyModel.use.hardwareKeychain)
            {
                uniqueIdList.Add(key.uniqueId);
            }

            rawData.keys = uniqueIdList.ToArray();

            LSDData_Device_Secured secureData = new LSDData_Device_Secured();

            secureData.deviceID = rawData.deviceID;
            secureData.lastWrite = rawData.lastWrite;
            secureData.MACs = GetCurrentMacs();
            secureData.localKeys = KeyModel.use.hardwareKeychain.ToArray();
            secureData.lastCheckin = lastCheckin.ToString();

            String secureJson = JsonMapper.ToJson(secureData);
            // Same key inputs as ReadDeviceDataFile. Changing how either side builds them makes
            // existing files unreadable.
            Byte[] cryptKey = GetCryptKey(deviceID, rawData.lastWrite);
            Byte[] authKey = GetAuthKey(rawData.iteration);

            rawData.payload = AESThenHMAC.SimpleEncrypt(secureJson, cryptKey, authKey);

            String rawJson = JsonMapper.ToJson(rawData);

            try
            {
                File.WriteAllText(pathToDeviceData, rawJson);
            }
            catch (System.Exception E)
            {
                Debug.LogWarning("[LSDModel] Failed to write Device Data: " + E.Message);
            }
        }

       




        //User Payload
        private String userDataFileName = "userLSD.json";
        public String pathToUserDataFiles;
        private String pathToUserData
        {
            get { return Path.Combine(pathToUserDataFiles, userDataFileName); }
        }

        public event Action<LSDData_User_Secured> OnUserDataRead;
        private LSDData_User_Secured _secureUserData;
        public LSDData_User_Secured secureUserData
        {
            get { return _secureUserData; }
        }
        /// <summary>
        /// Set true by a successful ReadUserDataFile and false by ClearUserData.
        /// </summary>
        public bool hasSecureUserData;

        /// <summary>
        /// Clears memory and deletes the file, whereas DeleteUserDataFile only deletes the file and
        /// leaves the loaded data and this flag as they were.
        /// </summary>
        public void ClearUserData()
        {
            _secureUserData = null;
            hasSecureUserData = false;

            if (File.Exists(pathToUserData) == true)
            {
                File.Delete(pathToUserData);
            }
        }

        public void DeleteUserDataFile()
        {
            if (File.Exists(pathToUserData) == true)
            {
                File.Delete(pathToUserData);
            }
        }

        /// <summary>
        /// Same scheme as the device data, but the key comes from username and lastWrite and there
        /// is no MAC check, so the file is not tied to a machine. Fires OnUserDataRead on success.
        /// </summary>
        public bool ReadUserDataFile()
        {
            Boolean returnBool = true;

            if( File.Exists(pathToUserData) == false) return false;

            try
            {

                String dataString = File.ReadAllText(pathToUserData);

                LSDData_User rawData = JsonMapper.ToObject<LSDData_User>(dataString);

                if (String.IsNullOrEmpty(rawData.username))
                {
                    Debug.LogWarning("[LSDModel] Usernameis empty");
                    return false;
                }

                Byte[] cryptKey = GetCryptKey(rawData.username, rawData.lastWrite);
                Byte[] authKey = GetAuthKey(rawData.iteration);
                String secureJson = AESThenHMAC.SimpleDecrypt(rawData.payload, cryptKey, authKey, _authIteration);

                LSDData_User_Secured secureData = JsonMapper.ToObject<LSDData_User_Secured>(secureJson);

                if (String.IsNullOrEmpty(secureData.username))
                {
                    Debug.LogWarning("[LSDModel] Decryption Failed");
                    return false;
                }

                _secureUserData = secureData;
                hasSecureUserData = true;

                // Handlers run inside the try, so one that throws makes this method return false
                // even though the data was already stored.
                if (OnUserDataRead != null) OnUserDataRead(_secureUserData);

            }
            catch (System.Exception E)
            {
                Debug.LogWarning("[LSDModel] Failed to read User Data: " + E.Message);
                returnBool = false;
            }

            return returnBool;
        }

        /// <summary>
        /// Nothing here checks for an empty username, while ReadUserDataFile rejects files whose
        /// username is empty.
        /// </summary>
        public void WriteUserDataFile(String username, String password)
        {
            LSDData_User rawData = new LSDData_User();

            rawData.username = username;
            rawData.lastWrite = DateTime.UtcNow.ToString();
            rawData.iteration = _authIteration;

            LSDData_User_Secured secureData = new LSDData_User_Secured();

            secureData.username = username;
            secureData.password = password;

            String secureJson = JsonMapper.ToJson(secureData);
            Byte[] cryptKey = GetCryptKey(rawData.username, rawData.lastWrite);
            Byte[] authKey = GetAuthKey(rawData.iteration);

            rawData.payload = AESThenHMAC.SimpleEncrypt(secureJson, cryptKey, authKey);

            String rawJson = JsonMapper.ToJson(rawData);

            try
            {
                File.WriteAllText(pathToUserData, rawJson);
            }
            catch(System.Exception E)
            {
                Debug.LogWarning("[LSDModel] Failed to write User Data: " + E.Message);
            }
        }




        //Support
        private Byte[] GetCryptKey(String p1, String p2)
        {
            // Put two strings together using two MD5 hashes
            var p1B = ASCIIEncoding.ASCII.GetBytes(p1);
            // ASCII encoding turns each non-ASCII character into '?', so inputs that differ only
            // in such characters produce the same hash.
            var p1MD5 = ((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(p1B);

            var p2B = ASCIIEncoding.ASCII.GetBytes(p2);
            var p2MD5 = ((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(p2B);

            // Create final key that combines the two hashes
            Byte[] returnKey = new Byte[32];

            // Bytes 0–15 receive MD5(p1) and bytes 16–31 receive MD5(p2), giving a 32-byte key.
            // For example, a fixed p1 always fills the first half the same way, whatever p2 is.
            for(Int32 i = 0; i < 16; i++)
            {
                returnKey[i] = p1MD5[i];
                returnKey[i+16] = p2MD5[i];
            }

            return returnKey;
        }

        /// <summary>
        /// The iteration comes from the file. A value outside _authString's range throws
        /// IndexOutOfRangeException, which both readers catch and turn into false.
        /// </summary>
        private Byte[] GetAuthKey(Int32 iteration)
        {
            return ASCIIEncoding.ASCII.GetBytes(_authString[iteration]);
        }

        private Boolean VerifyMacList(String[] macArray)
        {
            //Make a list for easier lookup
            List<String> macListToVerify = new List<string>(macArray);
            //Get our current list of macs
            List<String> macListCurrent = new List<string>(GetCurrentMacs());

            //If there are no macs in the list, return false
            if (macListToVerify.Count == 0) return false;

            // Returns at the first stored MAC found among the current ones. For example, stored
            // [A, B] and current [B, C] gives true at B. A null array has already thrown in the
            // List constructor above.
            foreach(String mac in macListToVerify)
            {
                if(macListCurrent.Contains(mac))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// PhysicalAddress.ToString gives hex digits without separators, so a 6-byte address
        /// becomes 12 characters. Adapters with an empty address or any other length are skipped.
        /// </summary>
        private String[] GetCurrentMacs()
        {
            List<String> macs = new List<string>();
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in nics)
            {
                if (adapter.GetPhysicalAddress().ToString().Trim().Length == 12)
                {
                    macs.Add(adapter.GetPhysicalAddress().ToString());
                }
            }

            return macs.ToArray();
        }
    }




    /// <summary>
    /// Decides whether the app is unlocked once the security chain reports ready, and again on
    /// every key list change.
    /// </summary>
    public class SecurityController_AppStartup : MonoBehaviour
    {
        public Boolean skipSecurityInEditor = false;
        public List<Int32> requiredKeyTypeID = new List<int>();

        /// <summary>
        /// Waits frame by frame for KeyModel.use, which SecurityController_Desktop.Awake assigns
        /// just before SecurityModel.use. Both must exist before the code below runs.
        /// </summary>
        IEnumerator Start()
        {
            while (KeyModel.use == null)
                yield return null;

            foreach(Int32 id in requiredKeyTypeID)
            {
                KeyModel.use.filterKeyID.Add(id);
            }

            // In the editor with this flag set, the app unlocks directly and subscribes to
            // nothing, so later key changes never relock it.
            if (Application.isEditor && skipSecurityInEditor)
            {
                SecurityModel.use.applicationIsUnlocked = true;
            }
            else
            {
                // Subscribing first and then calling the handler with the current flag covers both
                // orders: security ready before this Start runs, or ready later.
                SecurityModel.use.OnSecurityIsReady += OnSecurityIsReady;
                OnSecurityIsReady(SecurityModel.use.securityIsReady);

                // From here on, every key list change recomputes the lock state, which can also
                // set it back to false.
                KeyModel.use.OnKeyListChange += OnKeyListChange;
            }

        }



        /// <summary>
        /// Unlocked when any required type has a valid hardware key. With an empty
        /// requiredKeyTypeID the result is always false.
        /// </summary>
        void OnKeyListChange()
        {
            Boolean hasValidKey = false;

            foreach(Int32 id in requiredKeyTypeID)
            {
                if(KeyModel.use.HasValidHardwareKeyType(id))
                {
                    hasValidKey = true;
                }
            }

            SecurityModel.use.applicationIsUnlocked = hasValidKey;
        }




        /// <summary>
        /// False calls do nothing, and the first true call unsubscribes, so the body runs once. If
        /// no required key is valid, the user panel opens when SecurityController_SecurityPanel.use
        /// exists; applicationIsUnlocked is left as it was.
        /// </summary>
        void OnSecurityIsReady(Boolean securityIsReady)
        {
            if(securityIsReady == true)
            {
                SecurityModel.use.OnSecurityIsReady -= OnSecurityIsReady;

                Boolean hasValidKey = false;

                foreach (Int32 id in requiredKeyTypeID)
                {
                    if (KeyModel.use.HasValidHardwareKeyType(id))
                    {
                        hasValidKey = true;
                    }
                }

                if (hasValidKey == true)
                {
                    SecurityModel.use.applicationIsUnlocked = true;
                }
                else
                {
                    if (SecurityController_SecurityPanel.use != null)
                        SecurityController_SecurityPanel.use.ShowUserPanel();
                }
                
               
            }
        }
    }



    /// <summary>
    /// Builds the model components on its own GameObject and runs the startup chain step by step,
    /// each step calling the next directly or from an API callback. A completed chain ends in
    /// Finish; a failure that shows a Try Again dialog pauses the chain until a retry succeeds.
    /// </summary>
    public class SecurityController_Desktop : MonoBehaviour
    {
        public static SecurityController_Desktop use;
        public APIModel.Service apiToUse;
        public APIView_ServiceDialog dialogPrefab;

        public Boolean verbose = false;

        public SecurityController_Desktop_Config config;
        private APIView_ServiceDialog _instantiatedDialog;

        public String productSlug = string.Empty;

        public String trialSlug = string.Empty;


        /// <summary>
        /// Order matters here: LSDModel's paths and folders must exist before HandleDeviceID reads
        /// files, and SecurityController_AppStartup waits on the KeyModel.use and SecurityModel.use
        /// assigned here.
        /// </summary>
        void Awake()
        {
            use = this;

            config = this.gameObject.AddComponent<SecurityController_Desktop_Config>();
            config.ReadConfig();

            verbose = config.configData.verbose;

            LSDModel.use = this.gameObject.AddComponent<LSDModel>();

            // User data goes in the per-user ApplicationData folder and device data in the
            // machine-wide CommonApplicationData folder, both per product. The device ID folder
            // leaves out the product name, so every product built with this code reads the same ID
            // file.
            LSDModel.use.pathToUserDataFiles = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/VELLANEX/" + Application.productName;
            LSDModel.use.pathToDeviceDataFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/VELLANEX/" + Application.productName;
            LSDModel.use.pathToDeviceIdFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/VELLANEX/Common";

            
            // If a folder cannot be created the error is logged and startup continues; the later
            // reads then find no file and return false.
            CheckForDir(LSDModel.use.pathToUserDataFiles);
            CheckForDir(LSDModel.use.pathToDeviceDataFiles);
            CheckForDir(LSDModel.use.pathToDeviceIdFile);

            if(verbose)
            {
                Debug.Log("[SecurityController_Desktop] Path to user data folder: " + LSDModel.use.pathToUserDataFiles);
                Debug.Log("[SecurityController_Desktop] Path to device data folder: " + LSDModel.use.pathToDeviceDataFiles);
                Debug.Log("[SecurityController_Desktop] Path to device ID folder: " + LSDModel.use.pathToDeviceIdFile);
            }

            UserModel.use =  gameObject.AddComponent<UserModel>();
            KeyModel.use = gameObject.AddComponent<KeyModel>();
            APIModel.use = gameObject.AddComponent<APIModel>();
            APIModel.use.service = apiToUse;

            SecurityModel.use = this.gameObject.AddComponent<SecurityModel>();



            if(Application.isEditor)
            {
                // Invoke finds the method by its name, so renaming HandleDeviceID means changing
                // this string too.
                Invoke("HandleDeviceID", 0.1f);
            }
            else
            {
                HandleDeviceID();
            }
        }




        /// <summary>
        /// A readable local ID file wins, and only a missing or unreadable one leads to an API
        /// request. An empty ID file still counts as read, so no ID is requested and
        /// ReadDeviceDataFile then fails for lack of an ID.
        /// </summary>
        void HandleDeviceID()
        {
            if (LSDModel.use.ReadDeviceIDFile() == true)
            {
                if (verbose) Debug.Log("[SecurityController_Desktop] Successfully read local device ID File");
                HandleDeviceData();
            }
            else
            {
                GetDeviceID();
            }
        }

        /// <summary>
        /// Also called by Try Again. A progress message appears only when a dialog is left over
        /// from an earlier failure.
        /// </summary>
        void GetDeviceID()
        {
            if (verbose) Debug.Log("[SecurityController_Desktop] Requesting Device ID");

            APIService_InitMachine service = this.gameObject.AddComponent<APIService_InitMachine>();
            service.OnComplete += GetDeviceID_OnComplete;
            service.Init(SystemInfo.deviceName);

            if (_instantiatedDialog != null) _instantiatedDialog.ShowProgressPanel("Initializing machine...");
        }

        /// <summary>
        /// Status 0 counts as success: the ID is saved before the device data is read. On failure a
        /// single dialog is created and reused, with Try Again wired to GetDeviceID. After success
        /// the handler is unhooked and the reference dropped, so a later failure builds a new
        /// dialog.
        /// </summary>
        void GetDeviceID_OnComplete(APIData_InitMachine response, APIService<APIData_InitMachine> sender)
        {
            if(response.Status == 0)
            {
                LSDModel.use.ApplyDeviceID(response.DeviceId);
                HandleDeviceData();

                if (_instantiatedDialog != null)
                {
                    _instantiatedDialog.ShowSuccessPanel("Success!", true);
                    _instantiatedDialog.OnButtonOneClick -= getMachineIDDialog_TryAgainClick;
                    _instantiatedDialog = null;
                }
                
                if (verbose) Debug.Log("[SecurityController_Desktop] Init machine is successful");
            }
            else
            {
                if (_instantiatedDialog == null)
                {
                    _instantiatedDialog = APIView_ServiceDialog.MakeDialog<APIView_ServiceDialog>(dialogPrefab.gameObject);
                    _instantiatedDialog.Initialize();
                    _instantiatedDialog.OnButtonOneClick += getMachineIDDialog_TryAgainClick;
                }

                _instantiatedDialog.ShowFailPanel(response.Message, "Try Again");

                if (verbose) Debug.Log("[SecurityController_Desktop] Init machine failed");
            }

            // Unity's Destroy takes effect after the current update, so removing the handler on
            // the next line still works.
            Destroy(sender);
            sender.OnComplete -= GetDeviceID_OnComplete;
        }

        void getMachineIDDialog_TryAgainClick()
        {
            GetDeviceID();
        }




        /// <summary>
        /// When device data is readable, the keys are refreshed before user data is handled;
        /// otherwise the keychain is not set from the file at all.
        /// </summary>
        void HandleDeviceData()
        {
            if (LSDModel.use.ReadDeviceDataFile() == true)
            {
                if (verbose) Debug.Log("[SecurityController_Desktop] Successfully read local device data file");
                StartCoroutine(GetKeyInfo());
            }
            else
            {
                if (verbose) Debug.Log("[SecurityController_Desktop] No local device data file");

                HandleUserData();
            }
        }

        /// <summary>
        /// Queries the keys one at a time, and each loop pass waits until the callback clears
        /// _waitingForKeyInfo. It works on a copy so that removals don't touch the array being
        /// iterated. The keychain is set from the copy even after a failure, but the check-in time
        /// is updated and the file rewritten only when no request failed.
        /// </summary>
        IEnumerator GetKeyInfo()
        {
            hardwareKeysToApply = new List<KeyData>(LSDModel.use.secureDeviceData.localKeys);

            _getGetInfoFail = false;
            _removeKey = false;

            foreach (KeyData hardwareKey in LSDModel.use.secureDeviceData.localKeys)
            {
                _waitingForKeyInfo = true;
                _currentKey = hardwareKey;
                DoKeyInfoService();

                while(_waitingForKeyInfo)
                    yield return null;

                if(_removeKey == true)
                {
                    Debug.Log("Removing key that was already returned");
                    hardwareKeysToApply.Remove(hardwareKey);
                }

                // A failure that does not yet require a check-in stops the queries, and the keys
                // not reached stay in the list as stored.
                if (_getGetInfoFail == true)
                    break;
            }

            KeyModel.use.SetHardwareKeychain(hardwareKeysToApply);

            if(_getGetInfoFail == false)
            {
                LSDModel.use.SetLastCheckinToNow();
                LSDModel.use.WriteDeviceDataFile();
            }

            HandleUserData();
        }

        /// <summary>
        /// Sends the current key's fields plus the device ID. Try Again calls it again with the
        /// same _currentKey.
        /// </summary>
        private void DoKeyInfoService()
        {
            APIService_GetKeyInfo service = this.gameObject.AddComponent<APIService_GetKeyInfo>();
            service.OnComplete += GetKeyInfo_OnComplete;
            service.Init(_currentKey.userID, _currentKey.uniqueId, _currentKey.activationDateTime, LSDModel.use.deviceID);

            if (_instantiatedDialog != null) _instantiatedDialog.ShowProgressPanel("Getting Key Info...");
        }

        /// <summary>
        /// Handles three outcomes: status 0, status 68 and any other status. Each either clears
        /// _waitingForKeyInfo so the coroutine continues, or leaves it set behind a Try Again
        /// dialog.
        /// </summary>
        private void GetKeyInfo_OnComplete(APIData_GetKeyInfo response, APIService<APIData_GetKeyInfo> sender)
        {
            if(response.Status == 0)
            {

                //The response in this service contains an indicator if the machine has been migrated to a different machine
                //If it has been migrated, we need to remove the key from the local list
                //Then we need to send a return seat request to the API
                if (response.ReclaimRequested != 0)
                {
                    hardwareKeysToApply.Remove(_currentKey);
                    
                    // The reclaim request runs on its own: the loop does not wait for it, and its
                    // result only destroys the service.
                    APIService_ReclaimSeat service = this.gameObject.AddComponent<APIService_ReclaimSeat>();
                    service.OnComplete += ReclaimSeat_OnComplete;

                    service.Init(_currentKey.userID.ToString(), _currentKey.uniqueId, _currentKey.activationDateTime, _currentKey.returnToken, LSDModel.use.deviceID);
                }
                //If not, just apply the data from this service
                else
                {
                    _currentKey.ApplyGetKeyInfoData(response);
                }
                

                if (_instantiatedDialog != null)
                {
                    _instantiatedDialog.ShowSuccessPanel("Success!", true);
                    _instantiatedDialog.OnButtonOneClick -= GetKeyInfoDialog_OnTryAgainClick;
                    _instantiatedDialog = null;
                }

                _waitingForKeyInfo = false;

            }
            else if(response.Status == 68)
            {
                // The coroutine removes the key from hardwareKeysToApply after the wait ends.
                _removeKey = true;
                _waitingForKeyInfo = false;
            }
            else
            {
                // If a check-in is not yet due, the coroutine resumes and stops querying. If one
                // is due, _waitingForKeyInfo stays true, so the coroutine blocks until a Try Again
                // reply clears it.
                _getGetInfoFail = true;

                if (LSDModel.use.checkinRequired == false)
                {
                    _waitingForKeyInfo = false;
                }
                else
                {
                    if (_instantiatedDialog == null)
                    {
                        _instantiatedDialog = APIView_ServiceDialog.MakeDialog<APIView_ServiceDialog>(dialogPrefab.gameObject);
                        _instantiatedDialog.Initialize();
                        _instantiatedDialog.OnButtonOneClick += GetKeyInfoDialog_OnTryAgainClick;
                    }
                    _instantiatedDialog.ShowFailPanel(response.Message, "Try Again");
                }

                
            }

            // Each request gets its own service component, removed here once its reply is handled.
            sender.OnComplete -= GetKeyInfo_OnComplete;
            Destroy(sender);
        }

        void GetKeyInfoDialog_OnTryAgainClick()
        {
            DoKeyInfoService();
        }



        void ReclaimSeat_OnComplete(APIData_Base response, APIService<APIData_Base> sender)
        {
            sender.OnComplete -= ReclaimSeat_OnComplete;
            Destroy(sender);
        }





        /// <summary>
        /// Only keepMeSignedIn leads to an automatic sign-in with the stored credentials. The
        /// rememberMe case and all others finish without signing in, though the stored user data
        /// stays loaded in LSDModel.
        /// </summary>
        void HandleUserData()
        {
            if (LSDModel.use.ReadUserDataFile() == true)
            {
                if (config.configData.keepMeSignedIn)
                {
                    if (verbose) Debug.Log("[LSDController] Auto login triggered for " + LSDModel.use.secureUserData.username);

                    APIService_AuthenticateUser2 service = this.gameObject.AddComponent<APIService_AuthenticateUser2>();
                    service.OnComplete += Userlogin_OnComplete;
                    service.Init(LSDModel.use.secureUserData.username, LSDModel.use.secureUserData.password, true);
                }
                else if (config.configData.rememberMe)
                {
                    Finish();
                }
                else
                {
                    Finish();
                }
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Finish runs whether or not the login succeeded. On success the keys from the response go
        /// to KeyModel before the user is set.
        /// </summary>
        void Userlogin_OnComplete(APIData_AuthenticateUser2 response, APIService<APIData_AuthenticateUser2> sender)
        {
            if (response.Status == 0)
            {
                KeyModel.use.SubmitUserKeysDataFromAPI(response.UserKeys);
                UserModel.use.SetAuthorizedUser(response, LSDModel.use.secureUserData.username, LSDModel.use.secureUserData.password);
                
                
            }

            sender.OnComplete -= Userlogin_OnComplete;
            Destroy(sender);
            Finish();
        }



        /// <summary>
        /// SecurityController_AppStartup subscribes to SecurityModel.use.OnSecurityIsReady and also
        /// reads this flag, so its unlock decision follows from this assignment.
        /// </summary>
        void Finish()
        {
            SecurityModel.use.securityIsReady = true;
            if (verbose) Debug.Log("[SecurityController_Desktop] Security is ready!");
        }

       
        /// <summary>
        /// Creates the folder, including any missing parent folders, when it does not exist.
        /// Returns false only when that throws.
        /// </summary>
        Boolean CheckForDir(String path)
        {
            Boolean returnBool = true;

            try
            {
                if (Directory.Exists(path) == false)
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch(System.Exception E)
            {
                String errorStr = "Error caught when trying get " + path + ". \n" + E;
                Debug.LogError(errorStr);
                returnBool = false;
            }

            return returnBool;
        }

        /// <summary>
        /// State shared between the GetKeyInfo coroutine and the API callbacks. Only one key query
        /// is in flight at a time, tracked by _currentKey and _waitingForKeyInfo.
        /// </summary>
        private List<KeyData> hardwareKeysToApply = new List<KeyData>();
        private Boolean _waitingForKeyInfo = false;
        private Boolean _getGetInfoFail = false;
        private Boolean _removeKey = false;
        private KeyData _currentKey;
    }
}
