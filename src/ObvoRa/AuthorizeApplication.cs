/*
 * Works out which features this installation may use from the license keys held by KeyModel, and
 * tells the rest of the program when the flags are recomputed. Awake hooks UpdateFlags to
 * key-change events and to login, logout and key-list notifications, so each of these recomputes
 * every flag from scratch. The hardware keychain decides standalone, VR and zSpace access, and VR
 * or zSpace keys also grant standalone. The user keychain, checked only for an authenticated user,
 * can grant sim access by itself. Key type IDs are resolved through KeyTypeIdLookup, and which
 * types count depends on ProductManager's current product.
 */
using UnityEngine;
using System;

using VELLANEX.Security;

using PelteTo;
using FocusPanelLogic;

namespace ObvoRa
{
    public class AuthorizeApplication : MonoBehaviour
    {
        public static AuthorizeApplication use;

        /// <summary>
        /// UpdateFlags resets these flags at its start and then only raises them, so the order in
        /// which keys are visited does not matter.
        /// </summary>
        public bool isAuthorizedForStandalone;
        public bool isAuthorizedForVR;
        public bool isAuthorizedForZSpace;
        public bool isAuthorizedForZenvilin;
        public bool canAccessSim;


        /// <summary>
        /// Takes effect only when running in the editor, where it grants every flag without looking
        /// at keys.
        /// </summary>
        public bool overrideInEditor;


        void Awake()
        {
            use = this;
            // Subscribes through other singletons, so LocalKeyController.use and KeyModel.use must
            // already exist when this Awake runs.
            LocalKeyController.use.OnLocalKeyChange += UpdateFlags;
            KeyModel.use.OnKeyListChange += RefreshKeyList;
            NotificationCenter.DefaultCenter().AddObserver(this, "LoginFailed");
            NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickLogout");
            NotificationCenter.DefaultCenter().AddObserver(this, "RefreshKeyList");
        }

        void Start()
        {
            UpdateFlags();
        }

        /// <summary>
        /// Each handler ignores what triggered it and recomputes all flags.
        /// </summary>
        void LoginFailed() { UpdateFlags(); }
        void LoginIsSeccessful() { UpdateFlags(); }
        void ClickLogout() { UpdateFlags(); }
        void RefreshKeyList() { UpdateFlags(); }

        /// <summary>
        /// Adds the component to the shared spawned root object unless an instance has already
        /// registered itself.
        /// </summary>
        public static void Init()
        {
            if(use != null) return;
            use = SpawnedSingleton.rootGO.AddComponent<AuthorizeApplication>();
        }
        
        public void UpdateFlags()
        {
            Debug.Log("Updating AuthorizeApplication Flags");

            if (overrideInEditor && Application.isEditor)
            {
                this.isAuthorizedForStandalone = true;
                this.isAuthorizedForVR = true;
                this.isAuthorizedForZSpace = true;
                this.isAuthorizedForZenvilin = true;

                this.canAccessSim = true;
            }
            else
            {
                this.isAuthorizedForStandalone = false;
                this.isAuthorizedForVR = false;
                this.isAuthorizedForZSpace = false;
                this.isAuthorizedForZenvilin = false;

                this.canAccessSim = false;

                foreach(KeyData key in KeyModel.use.hardwareKeychain)
                {
                    // A key is skipped once it is a whole day past expiry. TotalDays is truncated,
                    // so 1.5 days after expiry gives 1 and the key is skipped, 0.5 days gives 0
                    // and it still counts, and a future date gives a negative value.
                    if(key.hasExpirationDate)
                    {
                        DateTime expDate = key.expirationDateTime;
                        TimeSpan dif = DateTime.Now.Subtract(expDate);
                        int daysDif = (int)dif.TotalDays;
                        if(daysDif > 0)
                        {
                            continue;
                        }
                    }
                    
                    // Time-limited keys count for 14 days from registration, using the same
                    // whole-day truncation as the expiry check.
                    if(key.hasLimitedNumberOfDays)
                    {
                        DateTime regDate = key.registerDateTime;
                        DateTime addedDate = regDate.AddDays(14);
                        TimeSpan dif = DateTime.Now.Subtract(addedDate);
                        int daysDif = (int)dif.TotalDays;
                        if(daysDif > 0)
                        {
                            continue;
                        }
                    }                

                    if(KeyModel.use != null)
                    {
                        // Any key whose type is in the filter list grants standalone, whichever
                        // product is running.
                        foreach(int testKeyID in KeyModel.use.filterKeyID)
                        {
                            if(key.keyTypeId == testKeyID)
                            {
                                isAuthorizedForStandalone = true;
                            }
                        }       
                    }
      
                    // Cell structure products use their own key types. Every other product uses
                    // the CA types, where a floating variant is accepted alongside each fixed one.
                    if(ProductManager.use.product == ProductManager.Product.CellStructure)
                    {
                        if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CSStandalone))
                        {
                            this.isAuthorizedForStandalone = true;
                        }
                        if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_CS))
                        {
                            this.isAuthorizedForVR = true;
                            this.isAuthorizedForStandalone = true;
                        }

                        if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_CS))
                        {
                            this.isAuthorizedForZSpace = true;
                            this.isAuthorizedForStandalone = true;
                        }
                    }
                    else
                    {
                        if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAStandalone)
                        || key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAStandalone_Floating))
                        {
                            this.isAuthorizedForStandalone = true;
                        }
                        if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled)
                        || key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_Floating))
                        {
                            this.isAuthorizedForVR = true;
                            this.isAuthorizedForStandalone = true;
                        }

                        if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled)
                        || key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_Floating))
                        {
                            this.isAuthorizedForZSpace = true;
                            this.isAuthorizedForStandalone = true;
                        }
                    }
                }
                
                // Sim access follows standalone access from hardware keys, but the user keys below
                // can grant it even without standalone.
                if(isAuthorizedForStandalone)
                {
                    this.canAccessSim = true;
                }
                
                // User keys need an authenticated user and go through the same expiry and 14-day
                // checks, but they affect only canAccessSim.
                if(User.use.userIsAuthenticated)
                {
                    foreach(KeyData key in KeyModel.use.userKeychain)
                    {
                        if(key.hasExpirationDate)
                        {
                            DateTime expDate = key.expirationDateTime;
                            TimeSpan dif = DateTime.Now.Subtract(expDate);
                            int daysDif = (int)dif.TotalDays;
                            if(daysDif > 0)
                            {
                                continue;
                            }   
                        }

                        if(key.hasLimitedNumberOfDays)
                        {
                            DateTime regDate = key.registerDateTime;
                            DateTime addedDate = regDate.AddDays(14);
                            TimeSpan dif = DateTime.Now.Subtract(addedDate);
                            int daysDif = (int)dif.TotalDays;
                            if(daysDif > 0)
                            {
                                continue;
                            }
                        }

                        if(ProductManager.use.product == ProductManager.Product.CellStructure)
                        {
                            if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CSUser_Expires)
                            || key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Demo_30Day))
                            {
                                this.canAccessSim = true;
                            }
                        }
                        else
                        {
                            if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAUser_Eternal)
                            || key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAUser_Expires)
                            || key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Demo_30Day))
                            {
                                this.canAccessSim = true;
                            }
                        }
                    }
                }
            }
            
            // Both notifications are posted after every update, including the editor override,
            // whether or not any flag changed.
            NotificationCenter.DefaultCenter().PostNotification(this, "AuthorizationFlagsHaveBeenUpdated");
            NotificationCenter.DefaultCenter().PostNotification(this, "RefreshUserCheckIfCanAccess");
        }
    }
}
