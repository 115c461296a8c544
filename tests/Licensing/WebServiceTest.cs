// The base of the licensing and account tests: the web-service stand-in runs from the start, with its data in the test's
// data folder (SceneTest.Web).
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// Base for the licensing tests. It starts the web service when a host is set, registers accounts
/// over HTTP and signs in through either login UI. It builds the uGUI security panel from scene
/// commands and makes expired keys dated relative to today, so they stay expired whatever day the
/// tests run.
/// </summary>
public abstract class WebServiceTest : SceneTest
{
    /// <summary>
    /// These paths contain spaces, so commands that use them wrap them in quotes. The Security
    /// paths below do not, and are used unquoted.
    /// </summary>
    protected const string LoginPanel = "UI Root/FocusMenu/LoginPanel(Clone)";
    protected const string UserPanel = "UI Root/FocusMenu/UserPanel(Clone)";
    protected const string Dialog = "DialogManager/ServiceDialog(Clone)";

    protected WebServiceTest()
    {
        // Web() is called only when host is non-null, before any test body runs.
        if (host != null) Web();
    }

    /// <summary>An account made at the stand-in, as the register forms make it.</summary>
    protected void RegisterAccount(string email, string password)
    {
        // Posts a multipart form with action, Email and Password fields. Blocking on .Result makes
        // sure the account exists before the test goes on.
        using (var client = new HttpClient())
        using (var form = new MultipartFormDataContent())
        {
            form.Add(new StringContent("RegisterAccount"), "action");
            form.Add(new StringContent(email), "Email");
            form.Add(new StringContent(password), "Password");
            string reply = client.PostAsync(webAddress + "/accounts.service-host.example/services/service.php", form).Result.Content.ReadAsStringAsync().Result;
            // Any reply not starting with {"Status":0 throws with the reply text, so a failed
            // registration stops the test at setup.
            if (!reply.StartsWith("{\"Status\":0")) throw new InvalidOperationException(reply);
        }
    }

    /// <summary>Types into the sign-in page and presses Submit.</summary>
    protected void SignIn(string email, string password, bool rememberMe = false)
    {
        // Sets the values on the UIInput components of the other login panel; only the panel path
        // is quoted.
        Run("set \"" + LoginPanel + "/Email\" UIInput.value " + email,
            "set \"" + LoginPanel + "/Password\" UIInput.value " + password);
        if (rememberMe) Run("send \"" + LoginPanel + "/RememberMe\" OnClick");
        // Submits, then runs "wait 2" so the sign-in reply can arrive before assertions.
        Run("send \"" + LoginPanel + "/Submit\" OnClick", "wait 2");
    }

    /// <summary>Registers an account, starts the Player and signs in with it.</summary>
    protected void StartSignedIn(string email = "ann@school.example", string password = "secret123")
    {
        // Registers before Started() so the account exists by the time SignIn submits.
        RegisterAccount(email, password);
        Started();
        SignIn(email, password);
    }

    protected const string Security = "Security/Panel";

    /// <summary>
    /// Creates the object at the path and adds one component to it.
    /// </summary>
    void Field(string path, string component)
    {
        Run("new " + path, "add " + path + " " + component);
    }

    /// <summary>
    /// Adds both Button and MaterialButton; the views below reference the MaterialButton, as in
    /// "submitButton=...:MaterialButton".
    /// </summary>
    void Button(string path)
    {
        Run("new " + path, "add " + path + " Button", "add " + path + " MaterialButton");
    }

    /// <summary>
    /// Each "name=value" member becomes "set path component.name #value". For example,
    /// "formPanel=Security/Panel/Login/Form" becomes "set Security/Panel/Login
    /// SecurityView_UserPanel_Login.formPanel #Security/Panel/Login/Form". Each member needs
    /// exactly one '=', and a ":Type" suffix picks a component.
    /// </summary>
    void Sets(string path, string component, params string[] members)
    {
        foreach (string m in members) Run("set " + path + " " + component + "." + m.Split('=')[0] + " #" + m.Split('=')[1]);
    }

    /// <summary>The uGUI security panel of the Vive desktop scenes (sign in, register, the signed-in user and their
    /// key), hidden until the start-up or a caller shows it, as SecurityController_SecurityPanel does.</summary>
    protected void BuildSecurityPanel()
    {
        // Builds the login, register and user subpanels in order. Each child object is made before
        // the view whose fields point at it, then the parent view is added, and the controller
        // comes last.
        string l = Security + "/Login", r = Security + "/Register", u = Security + "/User";
        Field(l + "/Form/Email", "InputField");
        Field(l + "/Form/Password", "InputField");
        Field(l + "/Form/RememberMe", "Toggle");
        // RememberMe carries a MaterialCheckbox on top of its Toggle.
        Run("add " + l + "/Form/RememberMe MaterialCheckbox");
        Button(l + "/Form/Submit");
        Button(l + "/Form/Cancel");
        Run("new " + l + "/Process");
        Field(l + "/Fail/Text", "Text");
        Run("add " + l + " SecurityView_UserPanel_Login");
        Sets(l, "SecurityView_UserPanel_Login", "formPanel=" + l + "/Form", "processPanel=" + l + "/Process", "failPanel=" + l + "/Fail",
            "emailInput=" + l + "/Form/Email:InputField", "passwordInput=" + l + "/Form/Password:InputField",
            "rememberMe=" + l + "/Form/RememberMe:Toggle", "failText=" + l + "/Fail/Text:Text",
            "submitButton=" + l + "/Form/Submit:MaterialButton", "cancelButton=" + l + "/Form/Cancel:MaterialButton");
        foreach (string f in new[] { "Email", "Password", "FirstName", "LastName", "Phone" }) Field(r + "/Form/" + f, "InputField");
        Button(r + "/Form/Submit");
        Button(r + "/Form/Cancel");
        Run("new " + r + "/Process");
        Field(r + "/Success/Text", "Text");
        Field(r + "/Fail/Text", "Text");
        Run("add " + r + " SecurityView_UserPanel_Register");
        Sets(r, "SecurityView_UserPanel_Register", "formPanel=" + r + "/Form", "processPanel=" + r + "/Process", "successPanel=" + r + "/Success",
            "failPanel=" + r + "/Fail", "emailInput=" + r + "/Form/Email:InputField", "passwordInput=" + r + "/Form/Password:InputField",
            "firstNameInput=" + r + "/Form/FirstName:InputField", "lastNameInput=" + r + "/Form/LastName:InputField",
            "phoneNumberInput=" + r + "/Form/Phone:InputField", "successText=" + r + "/Success/Text:Text", "failText=" + r + "/Fail/Text:Text",
            "submitButton=" + r + "/Form/Submit:MaterialButton", "cancelButton=" + r + "/Form/Cancel:MaterialButton");
        Field(u + "/Email", "Text");
        Field(u + "/Input/Key", "InputField");
        Button(u + "/Input/Submit");
        Button(u + "/Close");
        Run("new " + u + "/Progress", "new " + u + "/Success");
        Field(u + "/Fail/Text", "Text");
        Run("add " + u + " SecurityView_UserView_User");
        Sets(u, "SecurityView_UserView_User", "userEmailLBL=" + u + "/Email:Text", "keyField=" + u + "/Input/Key:InputField",
            "submitKeyButton=" + u + "/Input/Submit:MaterialButton", "closeButton=" + u + "/Close:MaterialButton",
            "inputPanel=" + u + "/Input", "progressPanel=" + u + "/Progress", "successPanel=" + u + "/Success",
            "failPanel=" + u + "/Fail", "failText=" + u + "/Fail/Text:Text");
        // The parent view is added only once all three subpanels exist. Its loginPanel and
        // registerPanel fields point at their view components, and its userPanel field points at
        // the user object.
        Run("add " + Security + " SecurityView_UserPanel");
        Sets(Security, "SecurityView_UserPanel", "loginPanel=" + l + ":SecurityView_UserPanel_Login",
            "registerPanel=" + r + ":SecurityView_UserPanel_Register", "userPanel=" + u);
        // The controller comes last and is given the Security root as its existing canvas. "frames
        // 1" lets it run a frame before callers show the panel.
        Run("new SecurityControllers", "add SecurityControllers SecurityController_SecurityPanel",
            "set SecurityControllers SecurityController_SecurityPanel.existingSecurityCanvas #Security", "frames 1");
    }

    /// <summary>Signs in through the shown security panel's login form.</summary>
    protected void SecuritySignIn(string email, string password, bool keepSignedIn = false)
    {
        // Fills the uGUI InputField.text and Toggle.isOn, unlike SignIn, which fills UIInput
        // values. It then sends ClickOnSubmit to the Login view and waits 1.
        Run("set " + Security + "/Login/Form/Email InputField.text " + email,
            "set " + Security + "/Login/Form/Password InputField.text " + password,
            "set " + Security + "/Login/Form/RememberMe Toggle.isOn " + keepSignedIn,
            "send " + Security + "/Login ClickOnSubmit", "wait 1");
    }

    /// <summary>The folder of the device and user files (PathManager's application data folders on Linux).</summary>
    protected string deviceFolder { get { return Path.Combine(dataFolder, "config", "VELLANEX", "Program"); } }

    /// <summary>A machine initialised by an earlier run: the device ID the service gave it then.</summary>
    protected void WriteDeviceID()
    {
        // Creates the folder first so the write cannot fail on a missing path. The ID written here
        // is the same "device-1" the device file tests use.
        Directory.CreateDirectory(deviceFolder);
        File.WriteAllText(Path.Combine(deviceFolder, "deviceID.txt"), "device-1");
    }

    /// <summary>
    /// Midnight today shifted by the given days, so the time part is always 00:00:00. For example,
    /// Date(-3) is three days before today at 00:00:00.
    /// </summary>
    static string Date(int days) { return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss"); }

    /// <summary>A key as the service describes one, which ran out three days ago.</summary>
    protected static VELLANEX.Security.APIData_Key ExpiredKey(string id, int keyTypeId, string keyTypeName = "ObvoRa 3D for Desktop")
    {
        // Created and registered 400 days ago, with HasExpirationDate 1 and an empty, non-null
        // activation array.
        return new VELLANEX.Security.APIData_Key
        {
            UniqueId = id, KeyTypeId = keyTypeId, KeyTypeName = keyTypeName, CreateDateTime = Date(-400), RegisterDateTime = Date(-400),
            HasExpirationDate = 1, ExpirationDateTime = Date(-3), Activations = new VELLANEX.Security.APIData_Activation[0],
        };
    }

    /// <summary>
    /// The same expiry pattern as a CAUserKey, with no creation time and a fixed type name.
    /// </summary>
    protected static CAUserKey ExpiredUserKey(string id, int keyTypeId)
    {
        return new CAUserKey { UniqueId = id, KeyTypeId = keyTypeId, KeyTypeName = "ObvoRa 3D Standalone", RegisterDateTime = Date(-400), HasExpirationDate = 1, ExpirationDateTime = Date(-3) };
    }

    protected void OpenUserPanel()
    {
        // Clicks the dock's User button and waits 1; the path is quoted because it contains
        // spaces.
        Run("send \"UI Root/Dock/Dock(Clone)/User\" OnClick", "wait 1");
    }
}
