/*
 * Waits each frame until myKey is assigned, then shows its expiration date in 'MMM d yyyy' form,
 * or 'Never' when HasExpirationDate is not 1.
 */
using UnityEngine;
using System.Collections;

public class CAUserKey_GUI : MonoBehaviour 
{
	public CAUserKey myKey;
	public UILabel expirationDate;

	//------------------------------------------------------------
	IEnumerator Start()
	{
		while (myKey == null)
	    {
			yield return null;
	    }
		
		if (myKey.HasExpirationDate == 1)
		{
		    System.DateTime exp = System.DateTime.Parse(myKey.ExpirationDateTime);
		    // fri nov 21 2014
		    string format = "MMM d yyyy";
			
			// The month abbreviation follows the current culture.
			expirationDate.text = "Key will expire: "+ exp.ToString(format);
		}
		else
		{
			expirationDate.text = "Key will expire: Never";
		}
	}
}
