/*
 * Sends the new user's fields as a form-encoded POST body to the configured url. Once the request
 * completes, it logs either the error or the response text.
 */
using UnityEngine;
using System.Collections;

public class wwwAddNewUser : MonoBehaviour 
{
	#region Public
	public string url;
	#endregion
	
	
	public void SubmitNewUser(string userID, string firstName, string lastName, string password, string email)
	{
		// Each value is URL-escaped so characters such as & or = cannot split the field pairs.
		// Null or empty values are sent as empty strings.
		string post_data = "loginID=" +Escape(userID)+ "&firstName=" +Escape(firstName) + "&lastName=" +Escape(lastName)+ "&email=" +Escape(email)+ "&password=" +Escape(password);
		WWW www = new WWW (url, System.Text.Encoding.UTF8.GetBytes(post_data));
		
		StartCoroutine (WaitForWWW(www));
	}

	
	#region Private
    private static string Escape(string value)
    {
        return string.IsNullOrEmpty(value) ? string.Empty : WWW.EscapeURL(value);
    }

    private IEnumerator WaitForWWW(WWW www)
    {
        // wait for call to return
        yield return www;

        // error?
        if (www.error != null)
        {
            // A non-null error means the request failed, and no response text is logged.
            Debug.Log("WWW error: " + www.error);
        }
        else
        {
            Debug.Log(www.text);
        }
    }
	#endregion

}
