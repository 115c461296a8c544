/*
 * Asks a PHP endpoint whether a login name is free and reports the answer through static events.
 * Because the events are static, every subscriber hears the result of a request made by any
 * instance.
 */
using UnityEngine;
using System.Collections;

public class UserStructureDB : MonoBehaviour
{
    //public delegates
    public delegate void WWWErrorEventHandler(string errorStr);
    public delegate void WWWFinishEventHandler();

    //public events
    public static event WWWFinishEventHandler LoginIsAvailable;
    public static event WWWFinishEventHandler LoginNotAvailable;
    public static event WWWErrorEventHandler CheckLoginAvailabilityError;

    //public
    public string urlToPhpDir;

    public void CheckIfLoginIsAvailable(string login)
    {
        StartCoroutine(DoCheckLoginAvailibility(login));
    }

    private IEnumerator DoCheckLoginAvailibility(string login)
    {
        // A null or empty login sends an empty `loginID` value; any other login is URL-escaped.
        string post_url = urlToPhpDir + "/isUsernameAvailable.php?loginID=" + (string.IsNullOrEmpty(login) ? string.Empty : WWW.EscapeURL(login));

        WWW www = new WWW(post_url);

        // wait for call to return
        yield return www;

        // error?
        if (www.error != null)
        {
            if (CheckLoginAvailabilityError != null)
            {
                CheckLoginAvailabilityError(www.error);
            }
        }
        else
        {//get the return value here and compare to see if it is available
            int intVal = -1;
            // A reply of 1 means available. Any other integer means not available, and text that
            // is not an integer raises the error event.
            if (int.TryParse(www.text, out intVal))
            {
                if (intVal == 1)
                {
                    if (LoginIsAvailable != null)
                    {
                        LoginIsAvailable();
                    }
                }
                else
                {
                    if (LoginNotAvailable != null)
                    {
                        LoginNotAvailable();
                    }
                }
            }
            else
            {
                if (CheckLoginAvailabilityError != null)
                {
                    CheckLoginAvailabilityError("Could not parse return val: " + www.text);
                }
            }

        }
    }

    /// <summary>
    /// Holds one user's fields. The id of -1 means no id has been assigned.
    /// </summary>
    public class User
    {
        public string login = string.Empty;
        public string password = string.Empty;
        public string firstName = string.Empty;
        public string lastName = string.Empty;
        public int id = -1;
    }
}
