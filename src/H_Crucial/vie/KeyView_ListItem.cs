/*
 * Shows one key as a row. Init stores the KeyData and mode, fills the labels once, wires the
 * buttons to the activate-seat and return-seat controllers, and subscribes to KeyModel so button
 * visibility follows later keychain changes. In hardware mode only Return can appear, and only
 * when the same ID is in the user keychain. In user mode either Return or Activate shows,
 * depending on whether the ID is in the hardware keychain.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLANEX.Security
{
    public class KeyView_ListItem : MonoBehaviour
    {

        public Text keyTypeNameLabel;
        public Text expiresLabel;
        public Text daysLeftLabel;
        public Text idLabel;
        public Button returnButton;
        public Button activateButton;

        [HideInInspector]
        public KeyData myData;

        private Mode _mode = Mode.hardware;

        public enum Mode
        {
            user,
            hardware
        }

        private void SetupUI()
        {
            keyTypeNameLabel.text = myData.keyTypeName;
            if (_mode == Mode.user)
            {
                idLabel.text = myData.uniqueId;
            }
            else
            {
                idLabel.gameObject.SetActive(false);
            }

            if (myData.hasExpirationDate)
            {
                expiresLabel.text = "Expires " + myData.expirationDateTime.ToShortDateString();
                expiresLabel.gameObject.SetActive(true);
            }
            else
            {
                expiresLabel.gameObject.SetActive(false);
            }

            if (myData.hasLimitedNumberOfDays)
            {
                // GetDaysLeft prefers the expiration date, so for a key with both flags set this
                // label shows the count derived from its expiration.
                daysLeftLabel.text = "Days left: " + myData.GetDaysLeft().ToString();
                daysLeftLabel.gameObject.SetActive(true);
            }
            else
            {
                daysLeftLabel.gameObject.SetActive(false);
            }
            
        }

        public virtual void Init(KeyData keyData, Mode mode)
        {
            myData = keyData;
            _mode = mode;
            SetupUI();
            returnButton.onClick.AddListener(ClickReturn);
            activateButton.onClick.AddListener(ClickOnActivate);
            // Labels are set only here, while buttons refresh on every keychain change. Init adds
            // listeners each time it is called.
            KeyModel.use.OnKeyListChange += UpdateButtonState;
            UpdateButtonState();
        }

        void OnDestroy()
        {
            // Without this, rows destroyed by the list view would stay subscribed to the model's
            // event.
            KeyModel.use.OnKeyListChange -= UpdateButtonState;
        }

        void UpdateButtonState()
        {
            if (_mode == Mode.hardware)
            {
                activateButton.gameObject.SetActive(false);
                if (KeyModel.use.HasUserKey(myData.uniqueId))
                {
                    returnButton.gameObject.SetActive(true);
                }
                else
                {
                    returnButton.gameObject.SetActive(false);
                }

            }
            else
            {

                
                if (KeyModel.use.HasHardwareKey(myData.uniqueId))
                {
                    returnButton.gameObject.SetActive(true);
                    activateButton.gameObject.SetActive(false);
                }
                else
                {
                    returnButton.gameObject.SetActive(false);
                    activateButton.gameObject.SetActive(true); 
                }
                
            }

            // Forces an immediate canvas layout pass so the row resizes to the buttons just shown
            // or hidden within this frame.
            Canvas.ForceUpdateCanvases();
        }
        
        void ClickOnActivate()
        {
            KeyController_ActivateSeat.use.ClickActivateSeat(myData);
        }

        void ClickReturn()
        {
            KeyController_ReturnSeat.use.ClickReturnSeat(myData);
        }

    }
}
