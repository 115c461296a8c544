/*
 * Slides the dock underline to the x position of the dock icon number carried by the
 * MoveDockUnderline notification, tweening from its current x.
 */
using UnityEngine;

public class DockUnderline : MonoBehaviour {
	
	static public int moveOnStart = -1;
	
	float yPos = 113f;
	float zPos = -367.1122f;
	
	void Start() {
		NotificationCenter.DefaultCenter().AddObserver(this, "MoveDockUnderline");
		// A moveOnStart value set before this object starts moves the underline right away; values
		// of 0 or less do nothing.
		if(moveOnStart>0) {
			NotificationCenter.DefaultCenter().PostNotification(this, "MoveDockUnderline", moveOnStart);
		}
	}
	
	void OnDestroy() {
		NotificationCenter.DefaultCenter().RemoveObserver(this, "MoveDockUnderline");
	}
	
	private void MoveDockUnderline(Notification n) {
		int dockIconNumber = (int)n.data;
		float finalX = -195f;
		// Numbers outside 1 to 5 fall back to icon 1's x.
		if(dockIconNumber == 1) {
			finalX = -195f;
		} else if(dockIconNumber==2) {
			finalX = -114f;
		} else if(dockIconNumber==3) {
			finalX = -38f;
		} else if(dockIconNumber==4) {
			finalX = 38f;
		} else if(dockIconNumber==5) {
			finalX = 114f;
		}
		
		float origX = this.transform.localPosition.x;
		
		if(origX==finalX) return;
		
		TweenPosition tweener = this.GetComponent<TweenPosition>();
		tweener.from = new Vector3(origX, yPos, zPos);
		tweener.to = new Vector3(finalX, yPos, zPos);
		tweener.ResetToBeginning();
		tweener.PlayForward();
	}
}
