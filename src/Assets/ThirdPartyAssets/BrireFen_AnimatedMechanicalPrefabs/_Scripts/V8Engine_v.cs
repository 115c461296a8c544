/*
 * Draws an rpm dial in the bottom-right corner and lets the user set V8Engine_m.rpm by pressing
 * inside it and dragging. Update converts the mouse position to a dial angle, and a press starts a
 * coroutine that copies that angle into a target while the button is held. The target is eased in
 * and written as rpm every frame, and OnGUI draws the needle from rpm.
 */
using UnityEngine;
using System.Collections;

public class V8Engine_v : MonoBehaviour 
{
	public GUISkin skin;
	public Texture2D dial;
	public Texture2D needle;
	
	float yOffset;
	bool mouseOverDial;
	float mousePointerAng;
	float desiredVal;
	public float val = 1f;
	float currentVal;
	
	
	void ToggleGUIPosition()
	{
		// Toggles only from a resting end, 0 or 43. A call mid-slide matches neither value and is
		// ignored.
		if (yOffset == 0)
		{
			StartCoroutine(SlideGUI (43f));
		}
		else if (yOffset == 43f)
		{
			StartCoroutine(SlideGUI (0));
		}
	}
	
	/// <summary>
    /// Moves the GUI in or out of the screen..
    /// </summary>
    /// <returns>The gui.</returns>
    /// <param name="finalPos">Final position - pos val in reality.</param>
	IEnumerator SlideGUI(float finalPos)
	{
		float startPos = yOffset;
		float duration = 0.5f;  // Time for rotation (adjust as needed)
		float passedTime = 0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		while (passedTime < duration) 
		{	
			float val = ac.Evaluate(passedTime / duration);	
			yOffset = Mathf.Lerp(startPos, finalPos, val);
			
			// Let Unity do needful
    		yield return null;
			passedTime += Time.deltaTime;
		}
		
		// Set to final
		yOffset = finalPos;
	}
	
	void Update()
	{
		// Input.mousePosition counts y from the bottom, so (width-102, 102) is the same dial
		// centre that OnGUI places at height-102, with a radius of 102.
		var mousePos = (Vector2)Input.mousePosition - new Vector2 (Screen.width - 102, 102);
		mouseOverDial = false;
		if (mousePos.magnitude < 102)
		{
			mouseOverDial = true;
			// The angle is zero straight below the centre. Points right of the centre give
			// negative angles, which are wrapped by adding 360. Values in 309..329 then clamp to
			// 309 and values above 329 snap to 0, so the dial spans 0..309 degrees.
			mousePointerAng = Mathf.Atan2(-mousePos.x, -mousePos.y) * Mathf.Rad2Deg;
			if (mousePointerAng < 0)
			{
				mousePointerAng += 360;
				if (mousePointerAng > 329)
				{
					mousePointerAng = 0;
				}
				else if (mousePointerAng > 309)
				{
					mousePointerAng = 309;
				}
			}
		}
	
		if (mouseOverDial)
		{
			if (Input.GetMouseButtonDown (0))
			{
				StartCoroutine(ListenToMouse());
			}
		}
			
		// Eases exponentially toward the target, and a target of 1 gives 300 rpm. For example, a
		// mouse directly left of the centre gives 90 degrees, 90/309 ≈ 0.29, or about 87 rpm.
		currentVal = Mathf.Lerp(currentVal, desiredVal, Time.deltaTime * 5);
		V8Engine_m.rpm = currentVal * 300;	
	}
	
	IEnumerator ListenToMouse()
	{
		while(Input.GetMouseButton(0))
		{
			desiredVal = mousePointerAng / 309;	
			yield return null;
		}
	}

	void OnGUI () 
	{
		var pos = new Vector2 (Screen.width - 204, Screen.height - 204);
		GUI.DrawTexture(new Rect(pos.x, pos.y, 204, 204), dial);
		
		var pivotPos = new Vector2 (Screen.width - 102, Screen.height - 102);
		if (mouseOverDial)
		{
			GUIUtility.RotateAroundPivot(mousePointerAng, pivotPos);
			GUI.color = new Color (1, 1, 1, 0.25f);
			GUI.DrawTexture(new Rect(pivotPos.x - 10, pivotPos.y - 10, 20, 97), needle);
			// Resetting the matrix stops this rotation from stacking onto the next needle's.
			GUI.matrix = Matrix4x4.identity;
		}
		
		// Maps rpm back to the dial's angle range, so 300 rpm points the needle at 309 degrees.
		GUIUtility.RotateAroundPivot((V8Engine_m.rpm/300) * 309, pivotPos); //Move the dial
		GUI.color = new Color (1, 1, 1, 1f);
		GUI.DrawTexture(new Rect(pivotPos.x - 10, pivotPos.y - 10, 20, 97), needle);
		GUI.matrix = Matrix4x4.identity;
	}
}
