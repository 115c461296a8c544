/*
 * Same countdown as the Zenvilin component: it waits for myKey, then computes days left as
 * LimitedDays plus the truncated, signed days from registration to now, and labels the result. The
 * colours are red when expired, yellow at 4 days or fewer, and green otherwise.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class ZenvilinTrial : MonoBehaviour {

	public CAUserKey myKey;
	public UILabel expirationDate;

	IEnumerator Start () {
		while(myKey == null) {
			yield return null;
		}

		// The span is negative for a past registration, which is what turns elapsed time into a
		// deduction from LimitedDays.
		System.DateTime registered = System.DateTime.Parse(myKey.RegisterDateTime);
		System.TimeSpan span = registered.Subtract(System.DateTime.Now);
		
		// Example: registered 28.2 days ago with LimitedDays 30 gives -28 + 30 = 2, shown yellow
		// as "expires in 2 days".
		int days = (int)span.TotalDays + myKey.LimitedDays;
		
		if(days < 0){
			expirationDate.color = Color.red;
			expirationDate.text = "This key has expired";
		}else if(days == 0){
			expirationDate.color = Color.yellow;
			expirationDate.text = "This key expires today";
		}else if(days == 1){
			expirationDate.color = Color.yellow;
			expirationDate.text = "This key expires tomorrow";
		}else{
			if(days < 5){
				expirationDate.color = Color.yellow;
			}else{
				expirationDate.color = Color.green;
			}
			expirationDate.text = "This key expires in " + days + " " + ScriptLocalization_CS.Get("days");
		}
    }
 }
