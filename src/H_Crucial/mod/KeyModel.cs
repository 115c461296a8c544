/*
 * Keeps the in-memory user and hardware keychains plus a key-type filter. Every method that
 * changes either list raises OnKeyListChange afterwards, so views can redraw. Lookups match keys
 * by uniqueId with surrounding whitespace trimmed on both sides, and return the first match.
 * HasValidHardwareKeyType combines a type match with KeyData.GetDaysLeft to tell whether any
 * usable hardware key of that type exists.
 */
using UnityEngine;
using System;

namespace VELLANEX.Security
{
    public class KeyModel : MonoBehaviour
    {
        public static KeyModel use;

        public event Action OnKeyListChange;

        public System.Collections.Generic.List<KeyData> userKeychain = new System.Collections.Generic.List<KeyData>();
        public System.Collections.Generic.List<KeyData> hardwareKeychain = new System.Collections.Generic.List<KeyData>();
        /// <summary>
        /// Key type IDs that KeyView_KeyList uses to limit which new rows it creates; an empty list
        /// lets every type through.
        /// </summary>
        public System.Collections.Generic.List<int> filterKeyID = new System.Collections.Generic.List<int>();

        public void SetUserKeychain(System.Collections.Generic.List<KeyData> userKeychainToSet)
        {
            // The caller's list object itself becomes the keychain, so changes the caller makes to
            // it later show up here without an event.
            userKeychain = userKeychainToSet;

            if (OnKeyListChange != null)
            {
                OnKeyListChange();
            }
        }

        public void AddHardwareKey(KeyData newHardwareKey)
        {
            hardwareKeychain.Add(newHardwareKey);
            if (OnKeyListChange != null)
            {
                OnKeyListChange();
            }
        }

        public void RemoveHardwareKey(KeyData keyToRemove)
        {
            // List.Remove uses default equality, and KeyData does not override it, so only the
            // same instance is removed. An equal-looking copy leaves the list unchanged, though
            // the event still fires.
            hardwareKeychain.Remove(keyToRemove);
            if (OnKeyListChange != null)
            {
                OnKeyListChange();
            }
        }

        public void SetHardwareKeychain(System.Collections.Generic.List<KeyData> harwareKeychainToSet)
        {
            hardwareKeychain = harwareKeychainToSet;
            if (OnKeyListChange != null)
            {
                OnKeyListChange();
            }
        }

        public void SubmitUserKeysDataFromAPI(APIData_Key[] userKeys)
        {
            // Unlike SetUserKeychain, this empties and refills the existing list object, building
            // new KeyData instances from the API records.
            userKeychain.Clear();

            foreach (APIData_Key key in userKeys)
            {
                userKeychain.Add(new KeyData(key));
            }

            if (OnKeyListChange != null)
            {
                OnKeyListChange();
            }
        }

        public void ClearUserKeys()
        {
            userKeychain.Clear();
            if (OnKeyListChange != null)
            {
                OnKeyListChange();
            }
        }

        public bool HasUserKey(string keyID)
        {
            foreach (KeyData key in userKeychain)
            {
                // The comparison trims both sides but is case-sensitive, so ' AB1 ' matches 'AB1'
                // and 'ab1' does not. A null keyID throws on Trim.
                if (key.uniqueId.Trim() == keyID.Trim())
                {
                    return true;
                }
            }

            return false;
        }

        public KeyData GetUserKey(string keyID)
        {
            foreach (KeyData key in userKeychain)
            {
                if (key.uniqueId.Trim() == keyID.Trim())
                {
                    return key;
                }
            }

            return null;
        }

        public KeyData GetHardwareKey(string keyID)
        {
            foreach (KeyData key in hardwareKeychain)
            {
                if (key.uniqueId.Trim() == keyID.Trim())
                {
                    return key;
                }
            }

            return null;
        }

        public bool HasHardwareKey(string keyID)
        {
            foreach (KeyData key in hardwareKeychain)
            {
                if (key.uniqueId.Trim() == keyID.Trim())
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasValidHardwareKeyType(int keyTypeId)
        {
            foreach (KeyData key in hardwareKeychain)
            {
                if (key.keyTypeId == keyTypeId && KeyIsValid(key))
                {
                    return true;
                }
            }

            return false;
        }

        private bool KeyIsValid(KeyData keyData)
        {
            int daysLeft = keyData.GetDaysLeft();
            // Zero days left counts as invalid, and that includes keys with neither an expiration
            // date nor a day limit.
            if (daysLeft <= 0)
            {
                return false;
            }
            return true;
        }
    }

}
