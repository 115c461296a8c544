/*
 * Handles key-code requests that arrive as notifications: registering a key code with the user's
 * account, activating a seat for a key on this device, and returning (reclaiming) an activated
 * seat. Each request adds a request component to this GameObject and subscribes a completion
 * handler. That handler posts success or failure notifications, updates the key models, clears the
 * busy flag, unsubscribes and destroys the component. The busy flag, the last key code and the
 * cached key data are shared between a request and its handler. The activation time and return
 * token stored when a seat is activated are what a later return sends back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using PelteTo;

public class CodeController : MonoBehaviour
{
	/// <summary>
	/// Busy flag. Each of the three notification handlers sets it before a request starts. Every
	/// completion handler clears it, and so do the early exits when a key lookup fails. While it is
	/// set, new requests are logged and dropped.
	/// </summary>
	bool _isWorking;

    void Start()
    {
        // The observed notification names match the handler methods below, which receive the key
        // code as the notification's data.
        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitKeyCode");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReclaimKey");
        NotificationCenter.DefaultCenter().AddObserver(this, "ActivateKeyCode");
    }

    void OnDestroy()
    {
        // Removing the same three observers on destroy stops the notification center from calling
        // into a destroyed component.
        NotificationCenter.DefaultCenter().RemoveObserver(this, "SubmitKeyCode");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ReclaimKey");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ActivateKeyCode");
    }

    void SubmitKeyCode(Notification n)
    {
        if (_isWorking)
        {
            Debug.Log("can't submit key code; currently working");
            return;
        }

        string keyCode = (string)n.data;

		_isWorking = true;

        SubmitRegisterKey(keyCode);
    }

    void ActivateKeyCode(Notification n)
    {
        if (_isWorking)
        {
            Debug.Log("can't activate key code; currently working");
            return;
        }

        string keyCode = (string)n.data;

        _isWorking = true;
        ActivateSeat(keyCode);
    }

    /// <summary>
    /// Coroutine variant of registration. It starts the post and polls once per frame until the
    /// post completes or flags an error, then posts a success or failure notification. A positive
    /// consume value also posts AddLocalKey for the key. A nonzero status reuses the request's
    /// error message, and a null response gets a fixed parsing message. It never touches the busy
    /// flag.
    /// </summary>
    IEnumerator RegisterCode(string keyCode, int consume)
    {
        DrariVo.RegisterKey regKey = new DrariVo.RegisterKey(keyCode, consume);
        StartCoroutine(regKey.Post());
        // Yielding once lets the started post run for a frame before polling begins.
        yield return null;
        while (!regKey.PostComplete)
        {
            if (regKey.ErrorWasThrown)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeFailed", regKey.ErrorMessage);
                yield break;
            }
            yield return null;
        }
        
        EvroNoBase resp = regKey.GetResponse();

        if (resp != null && resp.Status == 0)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeSuccess", keyCode);
            if (consume > 0)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "AddLocalKey", User.use.awsSession.GetKeyFromID(keyCode));
            }
        }
        else if (resp != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeFailed", regKey.ErrorMessage);
        }
        else
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeFailed", "Unexpected error parsing response");
        }
    }

    #region VELLANEX.Security

    /// <summary>
    /// Key code of the request in flight, read back by the completion handlers to tag their
    /// notifications.
    /// </summary>
    string lastKeyCode;

    /// <summary>
    /// Key record looked up when an activation or return starts, then updated or removed when that
    /// request completes.
    /// </summary>
    VELLANEX.Security.KeyData _keyData;

    void SubmitRegisterKey(string keyCode)
    {
        lastKeyCode = keyCode;
        VELLANEX.Security.APIService_AssignUserKey apiSvc = gameObject.AddComponent<VELLANEX.Security.APIService_AssignUserKey>();
        apiSvc.OnComplete += RegisterKey_OnComplete;
        apiSvc.Init(VELLANEX.Security.UserModel.use.sessionID, VELLANEX.Security.UserModel.use.sessionToken, keyCode, VELLANEX.Security.UserModel.use.email);
    }

    void RegisterKey_OnComplete(VELLANEX.Security.APIData_Base response, VELLANEX.Security.APIService<VELLANEX.Security.APIData_Base> sender)
    {
        if (response.Status == 0)
        {
            // On success the user's key list is refreshed from the server. This is a second
            // request, and the success notification below is posted without waiting for it.
            GetUserKeys();

            NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeSuccess", lastKeyCode);
        }
        else
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeFailed", response.Message);
        }

        // Cleared here even though the key-list refresh started above may still be running;
        // GetUserKeys_OnComplete clears it again when that request finishes.
        _isWorking = false;

        // Unsubscribing before Destroy drops this handler from the component, so the destroyed
        // component no longer refers to it.
        sender.OnComplete -= RegisterKey_OnComplete;
        Destroy(sender);
    }

    void GetUserKeys()
    {
        VELLANEX.Security.APIService_GetUserKeys apiSvc = gameObject.AddComponent<VELLANEX.Security.APIService_GetUserKeys>();
        apiSvc.OnComplete += GetUserKeys_OnComplete;
        apiSvc.Init(VELLANEX.Security.UserModel.use.sessionID, VELLANEX.Security.UserModel.use.sessionToken);
    }

    void GetUserKeys_OnComplete(VELLANEX.Security.APIData_GetUserKeys response, VELLANEX.Security.APIService<VELLANEX.Security.APIData_GetUserKeys> sender)
    {
        // On a nonzero status the keychain is left as it was. On success, a new list is built from
        // every returned key and handed to the key model in one call.
        if (response.Status == 0)
        {
            List<VELLANEX.Security.KeyData> newKeyChain = new List<VELLANEX.Security.KeyData>();
            foreach (VELLANEX.Security.APIData_Key curKey in response.UserKeys)
            {
                newKeyChain.Add(new VELLANEX.Security.KeyData(curKey));
            }

            VELLANEX.Security.KeyModel.use.SetUserKeychain(newKeyChain);
        }

        _isWorking = false;

        sender.OnComplete -= GetUserKeys_OnComplete;
        Destroy(sender);
    }

    void ActivateSeat(string keyCode)
    {
        // Activation needs a key already in the user's keychain, as filled by GetUserKeys. An
        // unknown code logs a warning and clears the busy flag without posting any notification.
        _keyData = VELLANEX.Security.KeyModel.use.GetUserKey(keyCode);
        if (_keyData == null)
        {
            UnityEngine.Debug.LogWarning("User key not found for keycode: " + keyCode);
            _isWorking = false;
            return;
        }

        lastKeyCode = keyCode;
        VELLANEX.Security.APIService_ActivateSeat apiSvc = gameObject.AddComponent<VELLANEX.Security.APIService_ActivateSeat>();
        apiSvc.OnComplete += ActivateSeat_OnComplete;
        apiSvc.Init(VELLANEX.Security.UserModel.use.sessionID, VELLANEX.Security.UserModel.use.sessionToken, keyCode, VELLANEX.Security.LSDModel.use.deviceID);
    }

    void ActivateSeat_OnComplete(VELLANEX.Security.APIData_ActivateSeat response, VELLANEX.Security.APIService<VELLANEX.Security.APIData_ActivateSeat> sender)
    {
        if (response.Status == 0)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeSuccess", lastKeyCode);
            NotificationCenter.DefaultCenter().PostNotification(this, "AddLocalKey", User.use.awsSession.GetKeyFromID(lastKeyCode));

            // Stamping the user, activation time and return token onto the key, then storing it as
            // a hardware key and writing the device file, is what lets ReturnSeat later find this
            // key with GetHardwareKey and send those values back.
            _keyData.userID = VELLANEX.Security.UserModel.use.userID;
            _keyData.activationDateTime = response.ActivationDateTime;
            _keyData.returnToken = response.ReturnToken;
            VELLANEX.Security.KeyModel.use.AddHardwareKey(_keyData);
            VELLANEX.Security.LSDModel.use.WriteDeviceDataFile();
            // Runs after the key is stored; it may switch the hardware platform based on this
            // key's type.
            CheckAutoEnable(_keyData);
        }
        else if (response.Status == 49)
        {
            // Status 49 gets a fixed user-facing message instead of the server's message; other
            // nonzero statuses pass response.Message through.
            UnityEngine.Debug.LogWarning("ActivateSeat failed with status: 49");
            string status49String = "User key already activated on this device but it's not found in the\nlicense file. Contact support@company.example for assistance.";
            NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeFailed", status49String);
        }
        else
        {
            UnityEngine.Debug.LogWarning("ActivateSeat failed with status: " + response.Status);
            NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeFailed", response.Message);
        }

        _isWorking = false;

        sender.OnComplete -= ActivateSeat_OnComplete;
        Destroy(sender);
    }

    /// <summary>
    /// Switches the hardware platform to zSpace only when the player config's zSpaceDefault is set
    /// and the key type suits the product. The Sim product accepts the zSpaceEnabled or
    /// zSpaceEnabled_Floating types; any other product accepts only zSpaceEnabled_CS. It never
    /// switches the platform away. Example: with product Sim, zSpaceDefault true and a key of type
    /// zSpaceEnabled_CS, the platform is left unchanged.
    /// </summary>
    private void CheckAutoEnable(VELLANEX.Security.KeyData key)
    {
        if (PelteTo.ProductManager.use.product == ProductManager.Product.Sim)
        {
            if (AdditionalPlayerConfig.use.currentConfig.zSpaceDefault && (key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled) || key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_Floating)))
            {
                ApplicationVariables.use.hardwarePlatform = ApplicationVariables.HardwarePlatform.zSpace;
            }
        }
        else
        {
            if (AdditionalPlayerConfig.use.currentConfig.zSpaceDefault && key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_CS))
            {
                ApplicationVariables.use.hardwarePlatform = ApplicationVariables.HardwarePlatform.zSpace;
            }        
        }
    }

    /// <summary>
    /// A return needs a key stored as a hardware key by an earlier activation. An unknown code logs
    /// a warning and clears the busy flag without posting any notification.
    /// </summary>
    void ReturnSeat(string keyCode)
    {
        _keyData = VELLANEX.Security.KeyModel.use.GetHardwareKey(keyCode);
        if (_keyData == null)
        {
            UnityEngine.Debug.LogWarning("Hardware key not found for keycode: " + keyCode);
            _isWorking = false;
            return;
        }
        lastKeyCode = keyCode;
        VELLANEX.Security.APIService_ReturnSeat apiSvc = gameObject.AddComponent<VELLANEX.Security.APIService_ReturnSeat>();
        apiSvc.OnFail += ReturnSeat_OnFail;
        apiSvc.OnSuccess += ReturnSeat_OnSuccess;
        // Sends the key's unique ID, the activation time and return token recorded by
        // ActivateSeat_OnComplete, and this device's ID.
        apiSvc.Init(VELLANEX.Security.UserModel.use.sessionID, VELLANEX.Security.UserModel.use.sessionToken, _keyData.uniqueId,
            _keyData.activationDateTime, _keyData.returnToken, VELLANEX.Security.LSDModel.use.deviceID);

    }

    /// <summary>
    /// On success the UI is notified first and the request component is torn down. Only then is the
    /// key removed from the hardware keys and the device file rewritten.
    /// </summary>
    void ReturnSeat_OnSuccess(VELLANEX.Security.APIData_Base response, VELLANEX.Security.APIService<VELLANEX.Security.APIData_Base> sender)
    {
        UnityEngine.Debug.Log("Successfully reclaimed local key");
        NotificationCenter.DefaultCenter().PostNotification(this, "RemoveLocalKey", User.use.awsSession.GetKeyFromID(lastKeyCode));
        NotificationCenter.DefaultCenter().PostNotification(this, "ReturnKeyCodeSuccess");
        ReturnSeat_Unload(sender);

        VELLANEX.Security.KeyModel.use.RemoveHardwareKey(_keyData);
        VELLANEX.Security.LSDModel.use.WriteDeviceDataFile();
    }

    void ReturnSeat_OnFail(VELLANEX.Security.APIData_Base response, VELLANEX.Security.APIService<VELLANEX.Security.APIData_Base> sender)
    {
        // Failure is reported under the same SubmitKeyCodeFailed notification that registration
        // and activation use, and the local hardware key is kept.
        UnityEngine.Debug.LogError("SubmitKeyCodeFailed: " + response.Message);
        NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeFailed", response.Message);
        ReturnSeat_Unload(sender);
    }

    /// <summary>
    /// Shared teardown for both outcomes: clears the busy flag and detaches both handlers before
    /// destroying the component.
    /// </summary>
    void ReturnSeat_Unload(VELLANEX.Security.APIService<VELLANEX.Security.APIData_Base> sender)
    {
        _isWorking = false;

        sender.OnFail -= ReturnSeat_OnFail;
        sender.OnSuccess -= ReturnSeat_OnSuccess;
        Destroy(sender);
    }

    void ReclaimKey(Notification n)
    {
        if (_isWorking)
        {
            UnityEngine.Debug.Log("trying to return seat, but currently working");
            return;
        }

        _isWorking = true;
        // The notification data carries the key code of the seat to return.
        string keyCode = (string)n.data;

        Debug.Log("return seat: " + keyCode);
        ReturnSeat(keyCode);
    }

    #endregion
}
