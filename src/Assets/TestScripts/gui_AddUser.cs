/*
 * Draws an immediate-mode panel at the right edge of the screen with a toggle that shows or hides
 * a new-user form, and hiding the form clears every field. Submit is enabled only after the login
 * has been checked and reported available. A check subscribes handlers to UserStructureDB's static
 * events and asks the cached component to check the login. Each handler records the outcome,
 * unsubscribes and ends the checking state. Editing the login resets that outcome, and Submit
 * passes the fields to a wwwAddNewUser on the same GameObject.
 */
using UnityEngine;

public class gui_AddUser : MonoBehaviour
{
    private bool showForm = false;
    private bool isChecking = false;
    private bool isAvailable = false;
    private bool hasChecked = false;
    private string login = string.Empty;
    private string firstName = string.Empty;
    private string lastName = string.Empty;
    private string password = string.Empty;
    private string email = string.Empty;
    private UserStructureDB userStructureDB;

    void Awake()
    {
        // Cached once; SubmitUser instead looks up wwwAddNewUser on every press.
        userStructureDB = GetComponent<UserStructureDB>();
    }

    void ClearForm()
    {
        login = string.Empty;
        firstName = string.Empty;
        lastName = string.Empty;
        password = string.Empty;
        email = string.Empty;
        hasChecked = false;
        isAvailable = false;
        isChecking = false;
        // Unsubscribing means a reply arriving after the form is closed cannot change the cleared
        // state.
        DetachCheckAvailEvents();
    }

    bool VerifyForm()
    {
        // Both flags are needed: isAvailable is only true after a completed check. Email is the
        // one field that may stay empty.
        if (isAvailable == false) return false;
        if (hasChecked == false) return false;
        if (string.IsNullOrEmpty(login)) return false;
        if (string.IsNullOrEmpty(firstName)) return false;
        if (string.IsNullOrEmpty(lastName)) return false;
        if (string.IsNullOrEmpty(password)) return false;

        return true;
    }

    void OnLoginAvailable()
    {
        isAvailable = true;
        hasChecked = true;
        DetachCheckAvailEvents();
        isChecking = false;
    }

    void OnLoginUnavailable()
    {
        isAvailable = false;
        hasChecked = true;
        DetachCheckAvailEvents();
        isChecking = false;
    }

    /// <summary>
    /// The error is only logged; isAvailable and hasChecked keep their values, so the Check
    /// Availability button is shown again for a retry.
    /// </summary>
    void OnCheckLoginError(string error)
    {
        Debug.Log(error);
        DetachCheckAvailEvents();
        isChecking = false;
    }

    void SubmitUser()
    {
        wwwAddNewUser addNewUser = GetComponent<wwwAddNewUser>();
        addNewUser.SubmitNewUser(login, firstName, lastName, password, email);
    }

    void CheckAvailability()
    {
        // Handlers are attached before the request so that a reply raised inside the call itself
        // still reaches them.
        AttachCheckAvailEvent();
        isChecking = true;
        userStructureDB.CheckIfLoginIsAvailable(login);
    }

    void AttachCheckAvailEvent()
    {
        // These events are static, so the subscription is to the UserStructureDB type rather than
        // to the cached instance.
        UserStructureDB.CheckLoginAvailabilityError += OnCheckLoginError;
        UserStructureDB.LoginIsAvailable += OnLoginAvailable;
        UserStructureDB.LoginNotAvailable += OnLoginUnavailable;
    }

    void DetachCheckAvailEvents()
    {
        // Removing a handler that is not subscribed has no effect, so this is called freely from
        // every reset path.
        UserStructureDB.CheckLoginAvailabilityError -= OnCheckLoginError;
        UserStructureDB.LoginIsAvailable -= OnLoginAvailable;
        UserStructureDB.LoginNotAvailable -= OnLoginUnavailable;
    }

    void OnGUI()
    {
        // A 200-pixel-wide column anchored to the right edge, spanning the full screen height.
        GUILayout.BeginArea(new Rect(Screen.width - 200, 0, 200, Screen.height));
        // A Toggle drawn in the Button style works as an on/off button. Its result differs from
        // showForm only on the frame it is clicked.
        bool bPressed = GUILayout.Toggle(showForm, "Add User", "Button");
        if (bPressed != showForm)
        {
            showForm = bPressed;

            if (showForm == false)
            {
                ClearForm();
            }
        }

        if (showForm)
        {
            GUILayout.Label("User ID");
            string newLogin = GUILayout.TextField(login);
            // A changed login invalidates any earlier result and drops the handlers of a pending
            // check, so a late reply for the old login is ignored.
            if (newLogin != login)
            {
                login = newLogin;
                isAvailable = false;
                hasChecked = false;
                isChecking = false;
                DetachCheckAvailEvents();
            }


            // Precedence: an available result wins, then a running check. Otherwise the button is
            // shown, with the "not available" label only after a completed check.
            if (isAvailable == true)
            {
                GUILayout.Label("User ID is available");
            }
            else if (isChecking == true)
            {
                GUILayout.Label("Checking availability...");
            }
            else
            {
                if (hasChecked == true)
                {
                    GUILayout.Label("User ID is not available");
                }

                if (GUILayout.Button("Check Availability"))
                {
                    CheckAvailability();
                }
            }

            GUILayout.Label("First Name");
            firstName = GUILayout.TextField(firstName);

            GUILayout.Label("Last Name");
            lastName = GUILayout.TextField(lastName);


            GUILayout.Label("Password");
            password = GUILayout.TextField(password);

            GUILayout.Label("Email (Optional)");
            email = GUILayout.TextField(email);

            // Greys out the Submit button until VerifyForm passes.
            GUI.enabled = VerifyForm();

            if (GUILayout.Button("Submit"))
            {
                SubmitUser();
            }
        }

        // Pushes the controls to the top of the area.
        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }
}
