/*
 * Draws the collapsible suspension panel. Its two sliders read and write the shared model's static
 * flex and steering, so each moved slider fires the model's change event.
 */
using UnityEngine;
using System.Collections;

public class DoubleWishbone_v : MonoBehaviour {

	public GUISkin skin;
	private float yOffset = 0;
	
	private void ToggleGUIPosition()
	{
		if (yOffset == 0)
		{
			StartCoroutine( this.SlideGUI(80f) );
		}
		else if (yOffset == 80)
		{
			StartCoroutine( this.SlideGUI(0f) );
		}
	}

	/// <summary>
	/// Eases over 0.5 seconds, and the final write lands exactly on 0 or 80 so the next toggle is
	/// accepted.
	/// </summary>
	private IEnumerator SlideGUI(float finalPos)
	{
		float startPos = yOffset;
		float duration = 0.5f;
		float passedTime = 0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		
		while (passedTime < duration)
		{
			float val = ac.Evaluate(passedTime/duration);
			
			yOffset = Mathf.Lerp (startPos, finalPos, val);
			
			yield return null;
			passedTime += Time.deltaTime;
		}
		yOffset = finalPos;
	}

	void OnGUI()
	{
		GUI.skin = skin;
		// Depth 10 puts this panel behind GUI drawn with a lower depth.
		GUI.depth = 10;
		
		Vector2 boxSize = new Vector2(260.0f, 123.0f);
		Vector2 boxPosition = new Vector2 (Screen.width, Screen.height) - new Vector2(253f, 35f + yOffset);
		
		Rect lWindowRect = new Rect(boxPosition.x, boxPosition.y, boxSize.x, boxSize.y);
		GUILayout.BeginArea(lWindowRect, string.Empty, "Box");
		{
			if (GUILayout.Button("Suspension","Title"))
			{
				ToggleGUIPosition();
			}
			
			GUILayout.Label("Flex");
			DoubleWishbone_m.flex = GUILayout.HorizontalSlider(DoubleWishbone_m.flex, -6f, 6f);
			GUILayout.Label("Steering");
			DoubleWishbone_m.steering = GUILayout.HorizontalSlider(DoubleWishbone_m.steering, -20f, 20f);
			GUILayout.FlexibleSpace();
		}
		GUILayout.EndArea();
	}
}
