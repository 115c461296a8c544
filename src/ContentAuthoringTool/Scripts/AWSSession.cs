/*
 * Holds a session record from the account service: user identity, storage location, credential
 * fields, license keys and the user's content tree. The constructor sets the default bucket and
 * file extension. SessionToken_Cleaned strips whitespace and backslashes from the token, and
 * GetKeyFromID finds a key by its UniqueId.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable()]
public class AWSSession : EvroNoBase
{
    public int UserId;
    public string S3Bucket;
    public string S3Extension;
    public string S3Url;
    public string SessionId;
    public string SessionToken;
    public string FirstName;
    public string LastName;
    public string PhoneNumber;
    public string AccessKeyId;
    public string SecretAccessKey;
    public string FederatedUserId;
    public string Expiration;
    public List<CAUserKey> UserKeys;

    public EvroNo Content;

    public AWSSession()
    {
        S3Bucket = "ca-user-sessions";
        S3Extension = ".caSession";
    }

    public string SessionToken_Cleaned()
    {
        return CleanString(SessionToken);
    }

    /// <summary>
    /// Splits on whitespace and backslash, then rejoins with no separator, so "ab cd\r\nef" becomes
    /// "abcdef". A literal backslash followed by n loses only the backslash, leaving the n.
    /// </summary>
    private string CleanString(string inputStr)
    {
        StringBuilder outputStr = new StringBuilder();

        char[] delimiterChars = { ' ', '\n', '\t', '\r', '\f', '\v', '\\' };
        string[] words = inputStr.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

        int len = words.Length;
        UnityEngine.Debug.Log(len);
        for (int i = 0; i < len; i++)
        {
            outputStr.AppendFormat("{0}", words[i]);
        }

        return outputStr.ToString();
    }

    /// <summary>
    /// Returns the first key whose UniqueId matches, or null if none does.
    /// </summary>
    public CAUserKey GetKeyFromID(string uniqueID)
    {
        foreach(CAUserKey key in UserKeys)
        {
            if (key.UniqueId == uniqueID)
                return key;
        }

        return null;
    }
}
