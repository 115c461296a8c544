using UnityEngine;
using PelteTo;

public class PostInputNotificationOnAnatomy : PostInputNotification 
{

	private string myID;
	float pressStartTime;
	Vector3 pressStartPosition;
	Quaternion pressStartOrientation;
	Vector3 myInitialPos;
	Quaternion myInitialRot;
	

	// Use this for initialization
	void Start () 
	{
		appendMessageWith = "OnAnatomy";
		SceneObject so = GetComponent<SceneObject>();
		if(so == null)
		{
			myID = "NA";
		}
		else
		{
			myID = so.myID;
		}
	}
	
	public override void OnPress (bool isPress)
	{
		base.OnPress (isPress);
		if((int) UICamera.currentTouchID == 10)
		{
			//if this is a press, set the time that the press started
			if(isPress)
			{
				pressStartTime = Time.time;
				pressStartPosition = zSpaceStylus.use.transform.position;
				pressStartOrientation = zSpaceStylus.use.transform.rotation;
				
				myInitialPos = transform.localPosition;
				myInitialRot = transform.localRotation;
				
			}
			else
			{
				//if this is a release, see how much time has elapsed since
				//the press started, and if it was less than 300ms, then
				//trigger an onClick.
				float buttonPressDuration = Time.time - pressStartTime;
				if(buttonPressDuration < .3f)
				{
					OnClick();
				}
			}

		}
	}
	
	public override void OnClick ()
	{
		//we only want to post that the object was selected if it was our pass-through device, zSpaceStylus.
		if((int) UICamera.currentTouchID == 10)
		{
			PositionAndOrientationData poData = new PositionAndOrientationData(myID, myInitialPos, myInitialRot);
			poData.objectGO.GetComponent<PositionAndOrientation>().SetPositionAndOrientation(poData);
		}

		
		base.OnClick ();	
	}
}
