/*
 * Holds two shared flags, security readiness and application unlock, each with a change event. The
 * setters store the value and raise their event only when the value actually differs. Setting true
 * twice therefore notifies listeners once, and setting false first does nothing because false is
 * the default.
 */
using System;
using UnityEngine;

namespace VELLANEX.Security
{
    public class SecurityModel : MonoBehaviour
    {
        public static SecurityModel use;

        private Boolean _securityIsReady;
        public Boolean securityIsReady
        {
            get { return _securityIsReady; }
            set
            {
                if(value != _securityIsReady)
                {
                    _securityIsReady = value;
                    if (OnSecurityIsReady != null) OnSecurityIsReady(_securityIsReady);
                }
            }
        }
        public event Action<Boolean> OnSecurityIsReady;

        private Boolean _applicationIsUnlocked;
        public Boolean applicationIsUnlocked
        {
            get { return _applicationIsUnlocked; }
            set
            {
                if( value != _applicationIsUnlocked )
                {
                    _applicationIsUnlocked = value;
                    if (OnApplicationIsUnlockedChange != null) OnApplicationIsUnlockedChange(_applicationIsUnlocked);
                }
            }
        }
        public event Action<Boolean> OnApplicationIsUnlockedChange;
    }
}
