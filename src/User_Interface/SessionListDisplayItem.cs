/*
 * Shows one session's title and description. On click it sends SingleClickOnSessionItem with the
 * title up the parent chain, with no error if nothing receives it.
 */
using UnityEngine;
using I2.Loc;

public class SessionListDisplayItem : MonoBehaviour {

	public UILabel myTitle;
	public UILabel myDisc;

	public string discription{
		get{
			return myDisc.text;
		}
		set{
			myDisc.text = value;
		}
	}

	public string title{
		get{
			return myTitle.text;
		}
		set{
			myTitle.text = value;
		}
	}

	void OnClick () {
		SendMessageUpwards("SingleClickOnSessionItem", title, SendMessageOptions.DontRequireReceiver);
	}
}
