/*
 * Each click flips the item between heights 20 and 40, which makes its container lay the list out
 * again, and it relabels the item to match.
 */
using UnityEngine;

public class ExpandoList_TestClickItem:MonoBehaviour {
	
	public UILabel myLabel;
	
	private ExpandoList_Item myELI;
	
	private bool isBig = false;
	
	private void Awake() {
		myELI = GetComponent<ExpandoList_Item>();
	}
	
	private void OnClick() {
		isBig = !isBig;
		myELI.height = isBig ? 40 : 20;
		myLabel.text = isBig ? "Big" : "Little";
	}
}
