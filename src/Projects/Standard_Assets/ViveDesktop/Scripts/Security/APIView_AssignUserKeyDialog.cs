/*
 * Dialog for entering a user key: submit stays disabled until ValidateForm finds non-blank text,
 * and the Submit and Cancel clicks are passed to listeners through OnFormSubmit and OnFormCancel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLANEX.Security
{
    public class APIView_AssignUserKeyDialog : APIView_ServiceDialog
    {
        //----------------------------------------------
        //Fields

        public InputField keyInput;

        public MaterialUI.MaterialButton formSubmitBtn;
        public Button formCancelButton;

        //----------------------------------------------
        //Events
        public event System.Action OnFormCancel;

        public event System.Action<string> OnFormSubmit;

        //----------------------------------------------
        //Event Methods

        public override void InitializeUI()
        {
            // Disabled first, then set again by the ValidateForm call at the end, once
            // base.InitializeUI has wired the shared buttons and panels.
            formSubmitBtn.interactable = false;
            formSubmitBtn.buttonObject.onClick.AddListener(ClickFormSubmit);
            formCancelButton.onClick.AddListener(ClickFormCancel);
            base.InitializeUI();
            ValidateForm();
        }

        public void ValidateForm()
        {
            bool shouldEnable = true;

            // Writes the trimmed text back into the field, so "  ABC " becomes "ABC" and a
            // spaces-only entry becomes empty and disables submit.
            keyInput.text = keyInput.text.Trim();
            if (string.IsNullOrEmpty(keyInput.text))
            { shouldEnable = false; }

            //Set the state of the button
            formSubmitBtn.interactable = shouldEnable;
        }

        private void ClickFormCancel()
        {
            if (OnFormCancel != null) { OnFormCancel(); }
        }

        private void ClickFormSubmit()
        {
            // Sends the current field text, which is trimmed only if ValidateForm has run since
            // the last edit.
            if (OnFormSubmit != null) { OnFormSubmit(keyInput.text); }
        }
    }
}
