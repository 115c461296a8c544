/*
 * Fills three labels with a key's title, ID, expiration text and expiration color.
 */
using UnityEngine;
using System.Collections;

public class LocalKeyFeedback : MonoBehaviour
{
	public UILabel title;
	public UILabel keyID;
	public UILabel expiration;
	
	public string titleStr { get; set; }
	public string idStr { get; set; }
	public string expString { get; set; }
	public Color expStringColor { get; set; }

    public VELLANEX.Security.KeyData myKey { get; set; }

    /// <summary>
    /// Waits frame by frame until myKey is assigned, then copies the strings and color once. They
    /// must be set no later than myKey, and later changes are not shown.
    /// </summary>
    IEnumerator Start()
    {
        while (myKey == null)
        {
            yield return null;
        }

        title.text = titleStr;
        keyID.text = idStr;
        expiration.text = expString;
        expiration.color = expStringColor;
    }
}
