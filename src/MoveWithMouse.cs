using UnityEngine;

// Base of the tools that move anatomy with the mouse. While enabled, a primary press on anatomy sets
// followMe_anatomy on the pressed object, and that press, its drag and its release become
// DoPressDown, DoMove and DoPressUp.
public class MoveWithMouse : MonoBehaviour {

	public Camera mainCamera;
	public FollowTransform_Anatomy followMe_anatomy;

	bool isEnabled = false;
	bool isMoving = false;

	void Start(){
		NotificationCenter.DefaultCenter ().AddObserver (this, "PressOnAnatomy");
		NotificationCenter.DefaultCenter ().AddObserver (this, "DragOnAnatomy");
	}

	public void SetEnabled( bool newValue ){
		isEnabled = newValue;
	}

	void PressOnAnatomy( Notification n ){
		bool isPress = (bool) n.data;

		if( isPress ){
			if( !isEnabled || !CAButtonType.IsPrimary() ){
				return;
			}

			GameObject pressedGO = n.sender.gameObject;
			followMe_anatomy.InitializeAt( pressedGO.transform.position, pressedGO.transform.rotation );
			followMe_anatomy.SetFollower( pressedGO );

			isMoving = true;
			DoPressDown();
		} else if( isMoving ){
			isMoving = false;
			DoPressUp();
		}
	}

	void DragOnAnatomy( Notification n ){
		if( isMoving ){
			DoMove( (Vector2) n.data );
		}
	}

	public virtual void DoPressDown(){
	}

	public virtual void DoPressUp(){
	}

	public virtual void DoMove( Vector2 delta ){
	}
}
