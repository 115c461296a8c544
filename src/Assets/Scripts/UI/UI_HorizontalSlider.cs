/*
 * Maps a 0-1 percent to the thumb's local position between minPosition and maxPosition along one
 * axis: x, or whichever axis a subclass returns. The thumb's other coordinates are kept from its
 * start position. Clicking the end icons jumps to 0 or 1, clicking the rail jumps to the clicked
 * point, and dragging moves the thumb. Each of these paths ends in OnUpdate, which raises
 * OnSliderUpdate and broadcasts the same percent down the hierarchy.
 */
using UnityEngine;

public class UI_HorizontalSlider : MonoBehaviour
{
		public GameObject sliderThumb;
		public GameObject leftIcon;
		public GameObject rightIcon;
		public GameObject rail;

		public float minPosition;
		public float maxPosition;
		
		private Vector3 sliderHomePos;
		private float smoothTime=0.5f;
		
		private iTween.EaseType easeType;
		private bool mSticky;
	
		public event System.Action<float> OnSliderUpdate;
		public event System.Action<bool> OnSliderThumbPress;
		protected virtual int axis { get { return 0; } }
	
		public void SetPercent (float final, bool smooth)
		{
				Vector3 newPos = sliderHomePos;
				// Mathf.Lerp clamps, so a percent outside 0-1 lands on an end. With min -100 and
				// max 100, 0.25 gives -50.
				newPos[axis] = Mathf.Lerp (minPosition, maxPosition, final);
	
				if (smooth) {
						iTween.MoveTo (sliderThumb, iTween.Hash ("position", newPos, "time", smoothTime, "islocal", true, "eastype", easeType, "onupdatetarget", gameObject, "onupdate", "OnUpdate", "oncompletetarget", gameObject, "oncomplete", "OnUpdate"));
				}
				else {
						sliderThumb.transform.localPosition = newPos;	
						OnUpdate ();
				}
		}
	
		/// <summary>
		/// Moves the thumb without notifying anyone.
		/// </summary>
		public void SetPercent_Quiet (float final)
		{
				Vector3 newPos = sliderHomePos;	
				newPos[axis] = Mathf.Lerp (minPosition, maxPosition, final);
				sliderThumb.transform.localPosition = newPos;
		}

		public float GetCurrentPercent ()
		{
				// minPosition and maxPosition must differ. A thumb at -50 with the range -100 to
				// 100 gives 50 / 200 = 0.25.
				float retVal = (sliderThumb.transform.localPosition[axis] - minPosition) / (maxPosition - minPosition);
				return Mathf.Clamp (retVal, 0.0f, 1.0f);
		}
	
		private void OnUpdate ()
		{
				float val = GetCurrentPercent ();
				if (OnSliderUpdate != null) {
						OnSliderUpdate (val);
				}
		BroadcastMessage ("OnSliderUpdate", GetCurrentPercent (), SendMessageOptions.DontRequireReceiver);
		}

		private void OnUpdate (Vector3 pos)
		{
				OnUpdate ();
		}
		
		// Use this for initialization
		void Start ()
		{
		if (sliderThumb != null) {
						UIEventListener.Get (sliderThumb).onPress += PressOnThumb;
						UIEventListener.Get (sliderThumb).onDrag += DragOnThumb;
						// The home position must be captured before any SetPercent call, because
						// every new position copies it.
						sliderHomePos = sliderThumb.transform.localPosition;
				}

		if (leftIcon != null) {
						UIEventListener.Get (leftIcon).onClick += ClickOnLeftButton;
				}

		if (rightIcon != null) {
						UIEventListener.Get (rightIcon).onClick += ClickOnRightButton;
				}

		if( rail != null ){
			UIEventListener.Get (rail).onClick += ClickOnRail;	
		}
		}

		private void ClickOnRail (GameObject go)
		{
				Vector3 pos = UICamera.lastHit.point;

				// The rail's local coordinates are compared with minPosition and maxPosition
				// directly, so the rail and the thumb ranges must use the same units.
				Vector3 localPos = rail.transform.InverseTransformPoint (pos);

				float percent = (localPos[axis] - minPosition) / (maxPosition - minPosition);

				SetPercent (percent, false);
		}

		private void ClickOnLeftButton (GameObject go)
		{
				SetPercent (0.0f, false);
		}
	
		private void ClickOnRightButton (GameObject go)
		{
				SetPercent (1.0f, false);
		}
	
		private void PressOnThumb (GameObject go, bool isPress)
		{
		if (OnSliderThumbPress != null) {
						OnSliderThumbPress (isPress);
				}
		}

		private void DragOnThumb (GameObject go, Vector2 delta)
		{
				Vector3 currPos = sliderThumb.transform.localPosition;
				currPos[axis] += delta[axis];
				currPos[axis] = Mathf.Clamp (currPos[axis], minPosition, maxPosition);
				
				sliderThumb.transform.localPosition = currPos;
				OnUpdate ();
		}
}
