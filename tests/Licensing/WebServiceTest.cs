// The base of the licensing and account tests: the web-service stand-in runs from the start, with its data in the test's
// data folder (SceneTest.Web).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class WebServiceTest : SceneTest
{
    protected const string LoginPanel = "UI Root/FocusMenu/LoginPanel(Clone)";
    protected const string UserPanel = "UI Root/FocusMenu/UserPanel(Clone)";
    protected const string Dialog = "DialogManager/ServiceDialog(Clone)";

    protected WebServiceTest()
    {
        if (host != null) Web();
    }

    /// <summary>An account made at the stand-in, as the register forms make it, and verified as its owner does it
    /// (unless told not to).</summary>
    protected void RegisterAccount(string email, string password, bool verify = true)
    {
        using (var client = new HttpClient())
        using (var form = new MultipartFormDataContent())
        {
            form.Add(new StringContent("RegisterAccount"), "action");
            form.Add(new StringContent(email), "Email");
            form.Add(new StringContent(password), "Password");
            string reply = client.PostAsync(webAddress + "/accounts.service-host.example/services/service.php", form).Result.Content.ReadAsStringAsync().Result;
            if (!reply.StartsWith("{\"Status\":0")) throw new InvalidOperationException(reply);
        }
        if (verify) OpenVerificationLink(email);
    }

    /// <summary>Opens the last verification link the stand-in "mailed" to the address (its log).</summary>
    protected void OpenVerificationLink(string email)
    {
        string link = Regex.Matches(requests, "e-mail to " + Regex.Escape(email) + ": verify the address at (\\S+)").Last().Groups[1].Value;
        using (var client = new HttpClient()) client.GetAsync(link).Result.EnsureSuccessStatusCode();
    }

    /// <summary>Types into the sign-in page and presses Submit.</summary>
    protected void SignIn(string email, string password, bool rememberMe = false)
    {
        Retype(LoginPanel + "/Email", email);
        Retype(LoginPanel + "/Password", password);
        if (rememberMe) Click(LoginPanel + "/RememberMe");
        Click(LoginPanel + "/Submit");
        Run("wait 2");
    }

    /// <summary>Registers an account, starts the Player and signs in with it.</summary>
    protected void StartSignedIn(string email = "ann@school.example", string password = "secret123")
    {
        RegisterAccount(email, password);
        Started();
        SignIn(email, password);
    }

    /// <summary>The start scene's uGUI security panel, which the unlock gate shows once security is ready (a known device).</summary>
    protected const string Security = "Security/Panel";

    /// <summary>A known device (WriteDeviceID) started: the gate shows the security panel.</summary>
    protected void StartAtSecurityPanel()
    {
        WriteDeviceID();
        StartPlayer();
        Run("frames 2");
    }

    /// <summary>Clicks a control of the security panel (its path under the panel), and waits a second.</summary>
    protected void Press(string control) { Run("send " + Security + "/" + control + " OnPointerClick", "wait 1"); }

    /// <summary>Types into a field of the security panel.</summary>
    protected void Enter(string field, string text) { Run("set " + Security + "/" + field + " InputField.text " + text); }

    /// <summary>Signs in through the shown security panel's login form.</summary>
    protected void SecuritySignIn(string email, string password, bool keepSignedIn = false)
    {
        Enter("Login/Form/Email", email);
        Enter("Login/Form/Password", password);
        if (keepSignedIn) Press("Login/Form/RememberMe");
        Press("Login/Form/Submit");
    }

    /// <summary>The folder of the user files (PathManager's application data folders on Linux).</summary>
    protected string deviceFolder { get { return Path.Combine(dataFolder, "config", "VELLANEX", "Program"); } }

    /// <summary>The device files' folder, shared by the machine's users (CommonApplicationData/VELLANEX): outside the
    /// test's folder, so a test removes the device files when it ends.</summary>
    static string machineFolder { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VELLANEX"); } }

    protected static string deviceIDFile { get { return Path.Combine(machineFolder, "Common", "deviceID.txt"); } }

    /// <summary>A machine initialised by an earlier run: the device ID the service gave it then.</summary>
    protected void WriteDeviceID(string id = "device-1")
    {
        Directory.CreateDirectory(Path.GetDirectoryName(deviceIDFile));
        File.WriteAllText(deviceIDFile, id);
    }

    public override void Dispose()
    {
        if (host != null)
            foreach (string file in new[] { deviceIDFile, Path.Combine(machineFolder, "Program", "deviceLSD.json") })
                if (File.Exists(file)) File.Delete(file);
        base.Dispose();
    }

    static string Date(int days) { return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss"); }

    /// <summary>A key as the service describes one, which ran out three days ago.</summary>
    protected static VELLANEX.Security.APIData_Key ExpiredKey(string id, int keyTypeId, string keyTypeName = "ObvoRa 3D for Desktop")
    {
        return new VELLANEX.Security.APIData_Key
        {
            UniqueId = id, KeyTypeId = keyTypeId, KeyTypeName = keyTypeName, CreateDateTime = Date(-400), RegisterDateTime = Date(-400),
            HasExpirationDate = 1, ExpirationDateTime = Date(-3), Activations = new VELLANEX.Security.APIData_Activation[0],
        };
    }

    protected static CAUserKey ExpiredUserKey(string id, int keyTypeId)
    {
        return new CAUserKey { UniqueId = id, KeyTypeId = keyTypeId, KeyTypeName = "ObvoRa 3D Standalone", RegisterDateTime = Date(-400), HasExpirationDate = 1, ExpirationDateTime = Date(-3) };
    }

    protected void OpenUserPanel()
    {
        Click("UI Root/Dock/Dock(Clone)/User");
        Run("wait 1");
    }
}
