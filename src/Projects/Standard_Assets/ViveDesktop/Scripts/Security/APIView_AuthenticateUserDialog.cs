/*
 * Login dialog that collects email, password and a remember-me choice, enables submit only when
 * both text fields are non-empty, and passes the result on through OnFormSubmit or OnFormCancel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLANEX.Security
{
    public class APIView_AuthenticateUserDialog : APIView_ServiceDialog
    {
        private MaterialUI.MaterialButton _submitMaterialButton;

        public InputField emailInput;

        public InputField passwordInput;

        public Toggle rememberMe;

        public Button formCancelButton;

        public Button formSubmitButton;

        public event System.Action OnFormCancel;

        public event System.Action<string, string, bool> OnFormSubmit;

        public override void InitializeUI()
        {
            // The submit button may carry a MaterialButton; when it does,
            // SetSubmitInteractiveState switches that component instead of the plain Button.
            _submitMaterialButton = formSubmitButton.gameObject.GetComponent<MaterialUI.MaterialButton>();
            formCancelButton.onClick.AddListener(ClickFormCancel);
            formSubmitButton.onClick.AddListener(ClickFormSubmit);
            // Starts disabled because the fields have not been checked yet; ValidateForm enables
            // it later.
            SetSubmitInteractiveState(false);
            base.InitializeUI();
        }

        public void ValidateForm()
        {
            bool shouldEnable = true;
            // No trimming here, so a field holding only spaces counts as filled.
            if (string.IsNullOrEmpty(emailInput.text))
            { shouldEnable = false; }
            if (string.IsNullOrEmpty(passwordInput.text))
            { shouldEnable = false; }

            SetSubmitInteractiveState(shouldEnable);
        }

        public void SetSubmitInteractiveState(bool state)
        {
            if (_submitMaterialButton != null)
            {
                _submitMaterialButton.interactable = state;
            }
            else
            {
                formSubmitButton.interactable = state;
            }
        }

        private void ClickFormCancel()
        {
            if (OnFormCancel != null) { OnFormCancel(); }
        }

        private void ClickFormSubmit()
        {
            // Passes the raw field texts and the toggle state in this order: email, password,
            // remember-me.
            if (OnFormSubmit != null) { OnFormSubmit(emailInput.text, passwordInput.text, rememberMe.isOn); }
        }
    }
}
