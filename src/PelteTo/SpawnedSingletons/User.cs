/*
 * Tracks who is logged in: the current user, whether they are authenticated, the session the
 * server returned, and two access flags derived from license keys. Login requests come in through
 * NotificationCenter messages or the stored remember-me entry, and every request goes through
 * AuthenticateUser2. AuthenticateUser2 attaches an API service component and handles its
 * completion callback. On success the callback hands keys to KeyModel and UserModel, converts the
 * reply into an AWSSession, initializes WebSessionDirectory, then updates state and posts
 * LoginIsSeccessful; failures post LoginFailed with a status code. The access flags are recomputed
 * on login, logout, key-list changes and the RefreshUserCheckIfCanAccess message.
 */
using UnityEngine;
using System.Collections;
using LitJson;

using VELLANEX.Security;

namespace PelteTo
{
    public class User : SpawnedSingleton
    {
        /// <summary>
        /// Backing instance for use, created on first access by Init.
        /// </summary>
        static User _use;

        public bool userIsAuthenticated ;
        public CAUser currentUser = new CAUser();

        /// <summary>
        /// Credentials from the most recent AuthenticateUser2 call, kept because the completion
        /// callback receives only the server reply. A second call made before the first reply
        /// arrives overwrites it.
        /// </summary>
        private CAUser lastUser;

        public bool rememberMe ;

        private bool _userCanAccessSessions;
        /// <summary>
        /// The setter posts UserCanAccessSessions_Update on every assignment, even when the value
        /// is unchanged, so listeners refresh whenever access is recomputed.
        /// </summary>
        public bool userCanAccessSessions
        {
            get{ return _userCanAccessSessions;}
            set{ 
                _userCanAccessSessions = value;
                NotificationCenter.DefaultCenter().PostNotification(this, "UserCanAccessSessions_Update");
            }
        }

        public AWSSession awsSession;

        private bool _userCanAccessCloudSessions;
        /// <summary>
        /// Unlike userCanAccessSessions, assigning this flag posts no notification.
        /// </summary>
        public bool userCanAccessCloudSessions
        {
            get{ return _userCanAccessCloudSessions;}
            set{ 
                _userCanAccessCloudSessions = value;
            }
        }

        public static User use
        {
            get
            {
                // Unity's implicit bool check is false for a destroyed component as well as for
                // null, so a destroyed instance is recreated here.
                if (!_use)
                    Init();

                return _use;
            }
        }

        public static void Init()
        {
            if (_use != null)
                return;
            // Attaches the singleton to rootGO; Unity then calls Start on it, which registers the
            // message observers.
            _use = rootGO.AddComponent<User>();
        }


        // Use this for initialization
        void Start()
        {
            // Each message name matches a method of the same name on this class. OnDestroy removes
            // exactly this set along with the key-list handler.
            NotificationCenter.DefaultCenter().AddObserver(this, "TryLoginUser");
            NotificationCenter.DefaultCenter().AddObserver(this, "TryAutoLoginUser");
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickLogout");
            NotificationCenter.DefaultCenter().AddObserver(this, "RefreshLogin");
            NotificationCenter.DefaultCenter().AddObserver(this, "RefreshUserCheckIfCanAccess");
            KeyModel.use.OnKeyListChange += KeysChanged;
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter().RemoveObserver(this, "TryLoginUser");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "TryAutoLoginUser");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickLogout");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "RefreshLogin");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "RefreshUserCheckIfCanAccess");
            KeyModel.use.OnKeyListChange -= KeysChanged;
        }

        /// <summary>
        /// Clears stored credentials and replaces the user and session with fresh objects. Both
        /// flags are recomputed only after awsSession is reset, so the cloud check reads the new,
        /// empty session.
        /// </summary>
        void ClickLogout()
        {
            ClearRememberMe();

            currentUser = new CAUser();

            userIsAuthenticated = false;

            awsSession = new AWSSession();

            userCanAccessSessions = CheckIfCanAccess();
            userCanAccessCloudSessions = CheckIfCanAccessCloud();
        }

        public void CheckForRememberMe()
        {
            StartCoroutine(DoCheckForRememberMe());
        }
        /// <summary>
        /// Waits one frame, then checks the stored entry. A flag of 0, a missing flag or an empty
        /// string ends with rememberMe false. A decryption exception is logged and exits without
        /// deleting keys, while a failed deserialization deletes both keys. Only a valid user sets
        /// rememberMe true and, one frame later, starts authentication.
        /// </summary>
        IEnumerator DoCheckForRememberMe()
        {
            yield return null;

            int rememberMeInt = PlayerPrefs.GetInt("RememberCAUser", 0);
            // Reset before the checks so that every early exit leaves the flag false.
            rememberMe = false;
            if (rememberMeInt == 0) yield break;

            string encryptedUser = PlayerPrefs.GetString("CAUserToRemember", string.Empty);
            if (encryptedUser == string.Empty) yield break;

            string userStr = string.Empty;
            try
            {
                userStr = CryptKeeper.DecryptString(encryptedUser, "RememberUser", "KEY_PLACEHOLDER", "IV_PLACEHOLDER16");
            }
            catch (System.Exception e)
            {
                Debug.Log("Caught an exctiption: " + e.ToString());
                yield break;
            }

            CAUser storedUser = Utilities.Deserialize<CAUser>(userStr);
            if (storedUser == null)
            {
                PlayerPrefs.DeleteKey("CAUserToRemember");
                PlayerPrefs.DeleteKey("RememberCAUser");
                rememberMe = false;
                yield break;
            }

            rememberMe = true;

            yield return null;

            AuthenticateUser2(storedUser);
        }

        /// <summary>
        /// Stores only an authenticated user: currentUser is serialized, encrypted and saved with
        /// the flag set to 1. DoCheckForRememberMe and AuthenticateUser_OnComplete both read that
        /// flag.
        /// </summary>
        public void SetRememberMe()
        {
            if (!userIsAuthenticated) return;

            string userStr = Utilities.Serialize<CAUser>(currentUser);
            string securedUserStr = CryptKeeper.EncryptString(userStr, "RememberUser", "KEY_PLACEHOLDER", "IV_PLACEHOLDER16");
                
            PlayerPrefs.SetString("CAUserToRemember", securedUserStr);
            PlayerPrefs.SetInt("RememberCAUser", 1);

            rememberMe = true;
        }

        /// <summary>
        /// Deletes both the plain CA_RememberUser/CA_RememberPass pair read by TryAutoLoginUser and
        /// the encrypted pair, so neither auto-login path finds credentials afterward.
        /// </summary>
        public void ClearRememberMe()
        {
            Debug.Log("Cleared");
            PlayerPrefs.DeleteKey("CA_RememberUser");
            PlayerPrefs.DeleteKey("CA_RememberPass");
            PlayerPrefs.DeleteKey("CAUserToRemember");
            PlayerPrefs.DeleteKey("RememberCAUser");
            rememberMe = false;
        }

        void RefreshLogin()
        {
            if (currentUser == null) return;

            // Skips re-authentication when either the email or the password is empty.
            if (currentUser.Email.Length<=0 || currentUser.Password.Length<=0) return;

            AuthenticateUser2(currentUser);
        }

        void TryLoginUser(Notification n)
        {
            // The notification data must be a CAUser; any other type makes the cast throw.
            CAUser userToTry = (CAUser)(n.data);
            AuthenticateUser2(userToTry);
        }

        void TryAutoLoginUser(Notification n)
        {
            // Authenticates only when both the email key and the password key exist; an email
            // alone does nothing.
            if (PlayerPrefs.HasKey("CA_RememberUser"))
            {
                CAUser newUser = new CAUser();

                newUser.Email = PlayerPrefs.GetString("CA_RememberUser");

                if (PlayerPrefs.HasKey("CA_RememberPass"))
                {
                    newUser.Password = PlayerPrefs.GetString("CA_RememberPass");
                    Debug.Log("TryAutoLoginUser: remember user and password found, starting authenticate");
                    AuthenticateUser2(newUser);
                }
            }
        }


        /// <summary>
        /// Alternative login path: starts the Post coroutine, then polls once per frame until
        /// PostComplete and exits with LoginFailed -1 if an error is flagged first. Status 0 with a
        /// successful WebSessionDirectory init updates state. A nonzero status is sent as the
        /// LoginFailed payload, and a null response sends -1.
        /// </summary>
        IEnumerator Authenticate(CAUser userToTry)
        {
            string username = userToTry.Email;
            string password = userToTry.Password;

            DrariVo.AuthenticateUser auth = new DrariVo.AuthenticateUser(username, password);
            StartCoroutine(auth.Post());

            yield return null;

            while (!auth.PostComplete)
            {
                if (auth.ErrorWasThrown)
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "LoginFailed", -1);
                    Debug.LogWarning("LoginFailed: " + auth.ErrorMessage);
                    yield break;
                }

                yield return null;
            }

            AWSSession resp = auth.GetResponse();
            if (resp != null && resp.Status == 0)
            {
                if (WebSessionDirectory.Instance.Initialize(resp))
                {
                    currentUser = userToTry;
                    userIsAuthenticated = true;
                    awsSession = resp;
                    userCanAccessSessions = CheckIfCanAccess();
                    userCanAccessCloudSessions = CheckIfCanAccessCloud();
                    NotificationCenter.DefaultCenter().PostNotification(this, "LoginIsSeccessful");
                    Debug.Log("Logged in as " + currentUser.Email);
                }
                else
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "LoginFailed", -1);
                    Debug.LogWarning("Login succeeded, but initialize failed.");
                }
            }
            else
            {
                if (resp != null)
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "LoginFailed", resp.Status);
                    Debug.LogWarning("LoginFailed: " + auth.ErrorMessage);
                }
                else
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "LoginFailed", -1);
                    Debug.LogWarning("LoginFailed: Unexpected error parsing response");
                }
            }
        }


        void AuthenticateUser2(CAUser userToTry)
        {
            lastUser = userToTry;
            // Each call adds a new service component to this GameObject;
            // AuthenticateUser_OnComplete later unsubscribes and destroys it.
            APIService_AuthenticateUser2 s = this.gameObject.AddComponent<APIService_AuthenticateUser2>();
            s.OnComplete += AuthenticateUser_OnComplete;
            s.Init(userToTry.Email, userToTry.Password, true);
        }

        void AuthenticateUser_OnComplete(APIData_AuthenticateUser2 response, APIService<APIData_AuthenticateUser2> sender)
        {
            if (response.Status == 0)
            {
                // Keys and the authorized user are submitted before WebSessionDirectory is
                // initialized, so they are set even if initialization then fails.
                KeyModel.use.SubmitUserKeysDataFromAPI(response.UserKeys);
                UserModel.use.SetAuthorizedUser(response, lastUser.Email, lastUser.Password);

                // Round-trips the reply through JSON: Unity's JsonUtility writes it out and
                // LitJson reads it back as an AWSSession, carrying over fields with matching
                // names. This must happen before CheckIfCanAccessCloud, which reads
                // awsSession.UserKeys.
                awsSession = JsonMapper.ToObject<AWSSession>(JsonUtility.ToJson(response));

                if (WebSessionDirectory.Instance.Initialize(awsSession))
                {
                    currentUser = lastUser;
                    userIsAuthenticated = true;
                    userCanAccessSessions = CheckIfCanAccess();
                    userCanAccessCloudSessions = CheckIfCanAccessCloud();
                    NotificationCenter.DefaultCenter().PostNotification(this, "LoginIsSeccessful");
                    Debug.Log("Logged in as " + currentUser.Email);

                    // Credentials are persisted again only when the remember flag was already 1
                    // before this login.
                    if (PlayerPrefs.GetInt("RememberCAUser", 0) == 1)
                    {
                        LSDModel.use.WriteUserDataFile(lastUser.Email, lastUser.Password);
                        SetRememberMe();
                    }
                }
                else
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "LoginFailed", -1);
                    Debug.LogWarning("Login succeeded, but initialize failed.");
                }
            }
            else
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "LoginFailed", response.Status);
                Debug.LogWarning("LoginFailed: " + response.Message);
            }
            // Runs in every branch, so each service component lives only until its reply arrives.
            sender.OnComplete -= AuthenticateUser_OnComplete;
            Destroy(sender);
        }

        void KeysChanged()
        {
            RefreshUserCheckIfCanAccess();
        }

        void RefreshUserCheckIfCanAccess()
        {
            userCanAccessSessions = CheckIfCanAccess();
            userCanAccessCloudSessions = CheckIfCanAccessCloud();
        }


        /// <summary>
        /// Always false on OSX. Otherwise returns true at the first hardware key whose type is in
        /// filterKeyID and whose GetDaysLeft is any nonzero value, negative ones included. An empty
        /// keychain yields false.
        /// </summary>
        bool CheckIfCanAccess()
        {
            if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.OSX)
            {
                Debug.Log("CheckIfCanAccess: false");
                return false;
            }
            foreach (VELLANEX.Security.KeyData thisKeyData in VELLANEX.Security.KeyModel.use.hardwareKeychain)
            {
                if (VELLANEX.Security.KeyModel.use.filterKeyID.Contains(thisKeyData.keyTypeId))
                {
                    if (thisKeyData.GetDaysLeft() != 0)
                    {
                        return true;
                    }
                }
            }

            Debug.Log("CheckIfCanAccess: false");
            return false;
        }

        /// <summary>
        /// A null session or a null key list yields false. Otherwise this returns true at the first
        /// key that passes IsUserKey and whose DaysLeft is nonzero.
        /// </summary>
        bool CheckIfCanAccessCloud()
        {
            if (awsSession != null && awsSession.UserKeys != null)
            {
                foreach (CAUserKey thisKeyData in awsSession.UserKeys)
                {
                    if (IsUserKey(thisKeyData))
                    {
                        if (thisKeyData.DaysLeft() != 0)
                        {
                            Debug.Log("CheckIfCanAccessCloud: true" );
                            return true;
                        }
                    }
                }
            }
            Debug.Log("CheckIfCanAccessCloud: false");
            return false;
        }


        public bool IsUserKey(CAUserKey caKey)
        {
            // Maps the numeric KeyTypeId to a KeyTypeName and tests membership in ProductManager's
            // userKeyIDs.
            KeyTypeIdLookup.KeyTypeName keyTypeName = KeyTypeIdLookup.use.GetKeytypeName(caKey.KeyTypeId);
            return ProductManager.use.userKeyIDs.Contains(keyTypeName);
        }

        public bool IsHardwareKey(CAUserKey caKey)
        {
            KeyTypeIdLookup.KeyTypeName keyTypeName = KeyTypeIdLookup.use.GetKeytypeName(caKey.KeyTypeId);
            // A key counts as hardware when its name appears in any of standaloneKeyIDs, vrKeyIDs
            // or zSpaceKeyIDs.
            if(ProductManager.use.standaloneKeyIDs.Contains(keyTypeName)) return true;
            else if(ProductManager.use.vrKeyIDs.Contains(keyTypeName)) return true;
            else if(ProductManager.use.zSpaceKeyIDs.Contains(keyTypeName)) return true;
            return false;
        }


    }
}
