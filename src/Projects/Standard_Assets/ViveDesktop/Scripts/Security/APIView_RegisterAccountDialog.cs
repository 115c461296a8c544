/*
 * Registration dialog: email and password must be filled to enable submit, while first name, last
 * name and phone are optional; submit packs all five into a SubmittedData value, and a separate
 * success button raises OnSuccessClick.
 */
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

namespace VELLANEX.Security
{
    public class APIView_RegisterAccountDialog : APIView_ServiceDialog
    {
        //----------------------------------------------
        //Fields
        public InputField emailInput;

        public InputField passwordInput;

        public InputField firstNameInput;

        public InputField lastNameInput;

        public InputField phoneInput;

        public MaterialButton formSubmitBtn;

        public Button formCancelButton;

        public Button onSuccessButton;

        //----------------------------------------------
        //Events
        public event System.Action OnFormCancel;
        public event System.Action<SubmittedData> OnFormSubmit;
        public event System.Action OnSuccessClick;

        //----------------------------------------------
        //Event Methods

        public override void InitializeUI()
        {
            // Runs before the listeners are added so the submit button starts in the right state
            // for whatever the fields already hold.
            ValidateForm();

            formSubmitBtn.buttonObject.onClick.AddListener(ClickFormSubmit);
            formCancelButton.onClick.AddListener(ClickFormCancel);
            onSuccessButton.onClick.AddListener(ClickSuccessButton);

            base.InitializeUI();
        }

        public void ValidateForm()
        {
            bool shouldEnable = true;
            
            // Only these two fields gate the button, and a value of only spaces passes this check
            // even though ClickFormSubmit later trims it to empty.
            if (string.IsNullOrEmpty(emailInput.text))
            { shouldEnable = false; }

            if (string.IsNullOrEmpty(passwordInput.text))
            { shouldEnable = false; }

            //Set the state of the button
            formSubmitBtn.interactable = shouldEnable;
        }

        private void ClickSuccessButton()
        {
            if (OnSuccessClick != null)
            {
                OnSuccessClick();
            }
        }

        private void ClickFormCancel()
        {
            if (OnFormCancel != null)
            {
                OnFormCancel();
            }
        }

        private void ClickFormSubmit()
        {
            // Email and password are trimmed before sending, e.g. " user " becomes "user"; the
            // name and phone fields are passed unchanged.
            SubmittedData data = new SubmittedData();
            data.email = emailInput.text.Trim();
            data.password = passwordInput.text.Trim();
            data.firstName = firstNameInput.text;
            data.lastName = lastNameInput.text;
            data.phone = phoneInput.text;
            
            if (OnFormSubmit != null)
            {
                OnFormSubmit(data);
            }
        }
        
        /// <summary>
        /// A struct, so each OnFormSubmit handler receives its own copy of the five strings.
        /// </summary>
        public struct SubmittedData
        {
            public string email;
            public string password;
            public string firstName;
            public string lastName;
            public string phone;
        }
    }
}
