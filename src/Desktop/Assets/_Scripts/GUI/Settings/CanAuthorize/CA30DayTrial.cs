/*
 * Shows how many days remain on a 30-day trial key, counted from its registration date. The label
 * is filled and colored by urgency only after myKey has been assigned.
 */
using UnityEngine;
using System.Collections;

public class CA30DayTrial : MonoBehaviour 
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
		
		System.DateTime registered = System.DateTime.Parse(myKey.RegisterDateTime);
		System.TimeSpan span = registered.Subtract(System.DateTime.Now);
		// span is negative for a past registration. Registered 10.4 days ago gives -10.4, which
		// truncates to -10, plus 30 makes 20 days (green). Registered 26 days ago gives 4 days
		// (yellow).
		int days = (int)span.TotalDays + 30;
		if (days < 0)
		{
			expirationDate.color = Color.red;
			expirationDate.text = "This key has expired";
		}
		else if (days == 0)
		{
			expirationDate.color = Color.yellow;
			expirationDate.text = "This key expires today";
		}
		else if (days == 1)
		{
			expirationDate.color = Color.yellow;
			expirationDate.text = "This key expires tomorrow";
		}
		else
		{
			if (days < 5)
			{
				expirationDate.color = Color.yellow;
			}
			else
			{
				expirationDate.color = Color.green;
			}
			expirationDate.text = "This key expires in " + days +" "+ I2.Loc.ScriptLocalization_CS.Get("days");
		}
	}
}
