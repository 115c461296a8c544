/*
 * Keeps one row per KeyData in either the user or the hardware keychain, chosen by keyType, and
 * redraws on each OnKeyListChange. Rows are matched to data by KeyData instance. Rows whose data
 * is gone are destroyed, untouched rows are kept, and data without a row gets a new row if it
 * passes KeyModel's type filter.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class KeyView_KeyList : MonoBehaviour
    {
        public KeyView_ListItem prefab;
        public GameObject emptyListFeedback;

        public enum KeyType
        {
            user,
            hardware
        }

        public KeyType keyType;

        System.Collections.Generic.Dictionary<KeyData, KeyView_ListItem> currentViewLookup = new System.Collections.Generic.Dictionary<KeyData, KeyView_ListItem>();

        void Start()
        {
            KeyModel.use.OnKeyListChange += OnKeyListChange;

            // Called once directly so the list is filled from the model's current state rather
            // than waiting for the next change.
            OnKeyListChange();
        }

        void OnDestroy()
        {
            KeyModel.use.OnKeyListChange -= OnKeyListChange;
        }

        void OnKeyListChange()
        {
            System.Collections.Generic.List<KeyData> filterList = keyType == KeyType.hardware ? KeyModel.use.hardwareKeychain : KeyModel.use.userKeychain;

            System.Collections.Generic.List<KeyView_ListItem> itemsToRemove = new System.Collections.Generic.List<KeyView_ListItem>(currentViewLookup.Values);
            System.Collections.Generic.List<KeyData> itemsToAdd = new System.Collections.Generic.List<KeyData>();

            // For example, if rows exist for A and B and the list now holds B and C, A's row is
            // destroyed, B's is kept and C gets a new row.
            foreach (KeyData hardwareKeyData in filterList)
            {
                if (currentViewLookup.ContainsKey(hardwareKeyData))
                {
                    itemsToRemove.Remove(currentViewLookup[hardwareKeyData]);
                }
                else
                {
                    itemsToAdd.Add(hardwareKeyData);
                }
            }

            foreach (KeyView_ListItem item in itemsToRemove)
            {
                currentViewLookup.Remove(item.myData);
                Destroy(item.gameObject);
            }

            foreach (KeyData itemDataToAdd in itemsToAdd)
            {
                // Keys filtered out here are not added to the lookup, so they are checked again on
                // every later change.
                if (KeyModel.use.filterKeyID.Count > 0)
                    if (!KeyModel.use.filterKeyID.Contains(itemDataToAdd.keyTypeId))
                        continue;

                KeyView_ListItem newItem = KeyView_ListItem.Instantiate<KeyView_ListItem>(prefab);
                newItem.transform.SetParent(transform, false);
                currentViewLookup.Add(itemDataToAdd, newItem);
                newItem.Init(itemDataToAdd, keyType == KeyType.hardware ? KeyView_ListItem.Mode.hardware : KeyView_ListItem.Mode.user);
            }
            emptyListFeedback.SetActive(currentViewLookup.Count == 0 ? true : false);
        }
    }

}
