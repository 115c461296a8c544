/*
 * Shows the string sent with each SetMenuSubtitle notification in this object's UILabel, which is
 * fetched on first use.
 */
using UnityEngine;
using I2.Loc;

public class MenuSubtitle : MonoBehaviour 
{

	private UILabel myLabel;

	void Awake()
	{
		NotificationCenter.DefaultCenter().AddObserver(this,"SetMenuSubtitle");
	}

	void SetMenuSubtitle(Notification n )
	{
		if(myLabel == null)
			myLabel = GetComponent<UILabel>();

        myLabel.text = (string)(n.data);
    }
}
