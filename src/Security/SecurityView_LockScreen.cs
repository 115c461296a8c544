/*
 * Shows and blocks input through the CanvasGroup on this object only while SecurityModel reports
 * the application locked. Start subscribes to the unlock event and then applies the current value
 * at once, so SecurityModel.use must be set before Start.
 */
using System;
using UnityEngine;

namespace VELLANEX.Security
{
    public class SecurityView_LockScreen : MonoBehaviour
    {
        CanvasGroup _myGroup;

        void Start()
        {
            _myGroup = this.GetComponent<CanvasGroup>();

            SecurityModel.use.OnApplicationIsUnlockedChange += OnApplicationIsUnlockedChange;
            // This applies the present state right away, because the event fires only on later
            // changes.
            OnApplicationIsUnlockedChange(SecurityModel.use.applicationIsUnlocked);
        }

        void OnApplicationIsUnlockedChange(Boolean applicationIsUnlocked)
        {
            // When unlocked, the group becomes invisible and stops catching clicks and focus, so
            // the UI underneath is usable.
            if(applicationIsUnlocked == true)
            {
                _myGroup.alpha = 0f;
                _myGroup.blocksRaycasts = false;
                _myGroup.interactable = false;
            }
            else
            {
                _myGroup.alpha = 1f;
                _myGroup.blocksRaycasts = true;
                _myGroup.interactable = true;
            }
        }
    }
}
