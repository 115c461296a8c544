/*
 * Lets the user apply or reclaim one CAUserKey for Stereoscopic 3D authorization. Start waits
 * until myKey is assigned and marks the key floating for the VREnabled_Floating or VREnabled_CS
 * types. It then observes AuthorizationFlagsHaveBeenUpdated and calls Setup, which reruns on each
 * such notification. OnUseKeyClick unregisters a floating key in local use and registers
 * otherwise; success posts RemoveLocalKey or AddLocalKey with myKey, and failure brings the button
 * back after three seconds.
 */
using UnityEngine;
using System.Collections;

using PelteTo;

public class CanDoVR : MonoBehaviour
{
	public CAUserKey myKey;
	
	public UILabel expirationDate;
	public UILabel numberOfSeats;
	public UILabel feedback;
	public GameObject submitButton;
	bool floating;
	
	DrariVo.UnregisterKey unregisterKey;
	DrariVo.RegisterKey regKey;
	
	UILabel btnLabel;
	
	//------------------------------------------------------------
	IEnumerator Start()
	{
		// myKey is polled once per frame, because Setup and the click handler assume it is set.
		while (myKey == null)
	    {
			yield return null;
	    }
		
		// floating stays false for every other key type, so such keys never offer a reclaim.
		if (myKey.KeyTypeId ==  KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_Floating))
		{
			floating = true;
		}
		else if (myKey.KeyTypeId ==  KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_CS))
		{
			floating = true;
		}

		btnLabel = submitButton.GetComponentInChildren<UILabel>();
		NotificationCenter.DefaultCenter().AddObserver(this, "AuthorizationFlagsHaveBeenUpdated");
		
		Setup();
	}
	
	//------------------------------------------------------------
	void Setup()
	{
		if (myKey.HasExpirationDate == 1)
		{
		    System.DateTime exp = System.DateTime.Parse(myKey.ExpirationDateTime);
		    // fri nov 21 2014
		    string format = "MMM d yyyy";
			
			expirationDate.text = "Key(s) will expire: "+ exp.ToString(format);
		}
		else
		{
			expirationDate.text = "Key(s) will expire: NA";
		}
		
		if (myKey.HasLimitedSeats == 1)
		{
			numberOfSeats.text = "Number of Keys: "+myKey.MaxSeats;
		}
		else
		{
			numberOfSeats.text = "Number of Keys: NA";
		}
		
		// Only the PC platform goes on; any other value hides the button and shows the unavailable
		// text.
		if (ApplicationVariables.use.osPlatform != ApplicationVariables.OSPlatform.PC)
		{
			submitButton.SetActive(false);
			feedback.color = Color.red;
			feedback.text = "Not available for this platform";
			return;
		}
		
		if (ObvoRa.AuthorizeApplication.use.isAuthorizedForVR)
		{
			// Reclaim is offered only when VR is already authorized and LocalKeyController reports
			// this key as in use.
			if (floating && LocalKeyController.use.IsUsingKey(myKey.UniqueId))
			{
				btnLabel.text = "Reclaim Key";
			}
			else
			{
				submitButton.SetActive(false);
				feedback.color = Color.green;
				feedback.text = "Stereoscopic 3D has been authorized";
			}
		}
		else
		{
			// When not yet authorized, the button is shown again even if an earlier click hid it.
			submitButton.SetActive(true);
			btnLabel.text = "Authorize Stereoscopic 3D";
			feedback.text = string.Empty;
		}
	}
	
	//------------------------------------------------------------
	void OnDestroy()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "AuthorizationFlagsHaveBeenUpdated");
	}
	
	//------------------------------------------------------------
	public void OnUseKeyClick()
	{
		// Mirrors the reclaim test in Setup, so the request sent matches the button label.
		if (floating && LocalKeyController.use.IsUsingKey(myKey.UniqueId) )
		{
			unregisterKey = new DrariVo.UnregisterKey(myKey.UniqueId);
			unregisterKey.OnFail += OnUnregisterFail;
			unregisterKey.OnSuccess += OnUnregisterSuccess;
			StartCoroutine(unregisterKey.Post());
			feedback.text = "Reclaiming key...";
			feedback.color = Color.gray;
			submitButton.SetActive(false);
		}
		else
		{
			regKey = new DrariVo.RegisterKey(myKey.UniqueId, 1);
			regKey.OnFail += OnUseKeyFail;
			regKey.OnSuccess += OnUseKeySuccess;
			StartCoroutine(regKey.Post());
			feedback.text = "Applying key...";
			feedback.color = Color.gray;
			// The button stays hidden until the request ends; a success leaves it hidden until
			// Setup runs again.
			submitButton.SetActive(false);
		}
	}
	
	//------------------------------------------------------------
	void OnUnregisterSuccess()
	{
		feedback.text = "Success!";
		feedback.color = Color.green;
		NotificationCenter.DefaultCenter().PostNotification(this, "RemoveLocalKey", myKey);
		FinishUnregisterKey();
	}
	
	//------------------------------------------------------------
	void OnUnregisterFail(string msg)
	{
		// try again
		feedback.text = "Unable to reclaim key: " + msg;
		feedback.color = Color.red;
		// After three seconds WaitAndShowButton clears the error and shows the button for another
		// try.
		Invoke("WaitAndShowButton", 3f);
		FinishUnregisterKey();
	}
	
	//------------------------------------------------------------
	void FinishUnregisterKey()
	{
		// Removing the handlers and the reference lets the next click start a fresh request.
		unregisterKey.OnFail -= OnUnregisterFail;
		unregisterKey.OnSuccess -= OnUnregisterSuccess;
		unregisterKey = null;
	}
	
	//------------------------------------------------------------
	void OnUseKeySuccess()
	{
		feedback.text = "Success!";
		feedback.color = Color.green;
		NotificationCenter.DefaultCenter().PostNotification(this, "AddLocalKey", myKey);
		FinishUseKey();
	}
	
	//------------------------------------------------------------
	void OnUseKeyFail(string msg)
	{
		// try again
		feedback.text = "Unable to use key: " + msg;
		feedback.color = Color.red;
		Invoke("WaitAndShowButton", 3f);
		FinishUseKey();
	}
	
	//------------------------------------------------------------
	void FinishUseKey()
	{
		// Same cleanup for the register request after either outcome.
		regKey.OnFail -= OnUseKeyFail;
		regKey.OnSuccess -= OnUseKeySuccess;
		regKey = null;
	}
	
	//------------------------------------------------------------
	void AuthorizationFlagsHaveBeenUpdated()
	{
		Setup();
	}
	
	//------------------------------------------------------------
	void WaitAndShowButton()
	{
		feedback.text = string.Empty;
		submitButton.SetActive(true);
	}
}
