/*
 * Sends a password-reset request for an email received through the ClickResetPassword
 * notification, then reports ClickResetPassword_Success or ClickResetPassword_Fail. The coroutine
 * polls the request once per frame until it completes or flags an error.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class ResetPasswordController : MonoBehaviour
{	
	void Start()
    {
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickResetPassword");
	}
	
	void OnDestroy()
    {
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResetPassword");
	}

	/// <summary>
	/// There is no busy guard: each notification starts its own coroutine, so repeated clicks send
	/// repeated requests.
	/// </summary>
	void ClickResetPassword(Notification n)
    {	
		string email = (string)n.data;
		StartCoroutine(DoResetPassword(email));
	}

	IEnumerator DoResetPassword(string email)
    {	
		DrariVo.ResetPassword resetPassword = new DrariVo.ResetPassword(email);
		
		StartCoroutine(resetPassword.Post());
        yield return null;

		while (!resetPassword.PostComplete)
        {
			if (resetPassword.ErrorWasThrown)
            {
				// A request error reports -1 in place of a server status.
				NotificationCenter.DefaultCenter().PostNotification(this, "ClickResetPassword_Fail", -1);
				Debug.LogWarning("Reset Password fail: " + resetPassword.ErrorMessage);
                yield break;
			}
			yield return null;
		}

        EvroNoBase resp = resetPassword.GetResponse();
        if (resp != null && resp.Status == 0)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickResetPassword_Success");
            Debug.Log("Reset Password sent to + " + email);
        }
        else if (resp != null)
        {
            // A parsed response with a nonzero status reports that status itself; a null response
            // reports -1, like a request error.
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickResetPassword_Fail", resp.Status);
            Debug.LogWarning("Reset Password fail: " + resetPassword.ErrorMessage);
        }
        else
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickResetPassword_Fail", -1);
            Debug.LogWarning("Reset Password fail: Unexpected error parsing response");
        }
    }
}
