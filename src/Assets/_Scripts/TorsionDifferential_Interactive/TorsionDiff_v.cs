/*
 * Draws an immediate-mode dial in the bottom-right corner with an input needle for rpm, two output
 * needles split by bias, and a bias slider. Update hit-tests the mouse against the dial and works
 * out the needle values that OnGUI draws. A click inside the dial starts a coroutine that writes
 * the pointer angle into TorsionDiff_m.desiredRPM for as long as the button is held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TorsionDiff_v : MonoBehaviour 
{
	public GUISkin			skin;
	public Texture2D		dial;
	public Texture2D		needle1;
	public Texture2D		needle2;
	public Texture2D		needle3;
	public Color			needle1Color;
	public Color			needle2Color;
	public Color			needle3Color;
	
	public Vector2		offset;
	public Vector2		size;
	
	public GUISkin			dialSkin;
	public Texture2D		stopBump;
	
	float	needle1Val;
	float	needle2Val;
	float	needle3Val;
	
	float	maxAngle = 154;
	
	bool	mouseOverDial;
	float	mousePointerAng;
	
	Color 	ghostColor;
	
	void Awake()
	{
		// Inspector colours are already set when Awake runs, so the ghost needle can use
		// needle1Color at quarter opacity.
		ghostColor = needle1Color;
		ghostColor.a = 0.25f;
	}

	void Update()
	{	
		Vector2 mPos = Input.mousePosition;

		// Input.mousePosition counts y from the bottom, so the dial centre is taken as 102 px in
		// from the right edge and 122 px up, and the dial counts as hovered within a 102 px
		// radius.
		Vector2 mousePosLocalToDial = mPos - new Vector2(Screen.width - 102, 122);
		mouseOverDial = false;
		if(mousePosLocalToDial.magnitude < 102)
		{
			mouseOverDial = true;
			
			// The angle is measured from straight down, and points left of centre give positive
			// values, to match the needle, which is drawn mostly below its pivot.
			mousePointerAng = Mathf.Atan2(-mousePosLocalToDial.x, -mousePosLocalToDial.y) * Mathf.Rad2Deg;
			
			// Points right of centre wrap into 180..360; those within 31 degrees of straight down
			// snap to 0 and the rest clamp to maxAngle.
			if(mousePointerAng < 0)
			{
				mousePointerAng += 360;
				
				if(mousePointerAng > 329)
				{
					mousePointerAng = 0;
				}
				else if(mousePointerAng > maxAngle)
				{
					mousePointerAng = maxAngle;
				}
			}
		}
		
		if(mouseOverDial)
		{
			if(Input.GetMouseButtonDown(0))
			{
				StartCoroutine(ListenToMouse());
			}
		}
		
		// A needle value of 1 is drawn as 309 degrees, so 60 rpm turns needle 1 by 309 degrees; at
		// bias 0.5 both output needles equal the input.
		needle1Val = TorsionDiff_m.rpm / 60;
		needle2Val = Mathf.Lerp(0, 2*needle1Val, TorsionDiff_m.bias);
		needle3Val = Mathf.Lerp(2*needle1Val, 0, TorsionDiff_m.bias);
	}
	
	IEnumerator ListenToMouse()
	{
		float initialVal = TorsionDiff_m.desiredRPM;
		
		while(Input.GetMouseButton(0))
		{
			// Leaving the dial during a drag restores the rpm target from the moment the button
			// went down and ends the drag.
			if(!mouseOverDial)
			{
				TorsionDiff_m.desiredRPM = initialVal;
				yield break;
			}
			
			Debug.Log(mousePointerAng);
			
			// This is the inverse of the needle scale: a pointer at 154 degrees gives 154/309*60,
			// about 29.9 rpm.
			TorsionDiff_m.desiredRPM = mousePointerAng/309.0f * 60;
			
			yield return null;
		}
	}
	
	void OnGUI()
	{
		GUI.skin = skin;
		GUI.depth = 10;
		
		Vector2 dialTopLeft = new Vector2(Screen.width-204, Screen.height-227);
		Rect dialRect = new Rect(dialTopLeft.x, dialTopLeft.y, 204, 227);
		GUI.BeginGroup(dialRect);
		
		GUI.DrawTexture(new Rect(0, 0, 204, 227), dial);
		
		Vector2 needlePivot = new Vector2(102, 102);
		
		float sliderBias = GUI.HorizontalSlider(new Rect(11, 227-20, 182, 20), TorsionDiff_m.bias, 0, 1);
		
		// Dragging the slider sets the bias directly and skips the controller's easing.
		if(sliderBias != TorsionDiff_m.bias)
		{
			TorsionDiff_m.SetBiasDirect(sliderBias);
		}
		
		if(mouseOverDial)
		{
			GUIUtility.RotateAroundPivot(mousePointerAng, needlePivot);
			GUI.color = ghostColor;
			GUI.DrawTexture(new Rect(needlePivot.x-19, needlePivot.y-19, 38, 106), needle1);
			// RotateAroundPivot multiplies into GUI.matrix, so each needle resets the matrix to
			// identity before the next rotation.
			GUI.matrix = Matrix4x4.identity;
		}
		
		GUIUtility.RotateAroundPivot(needle3Val*309, needlePivot);
		GUI.color = needle3Color;
		GUI.DrawTexture(new Rect(needlePivot.x-19, needlePivot.y-19, 38, 106), needle3);
		GUI.matrix = Matrix4x4.identity;
		
		GUIUtility.RotateAroundPivot(needle2Val*309, needlePivot);
		GUI.color = needle2Color;
		GUI.DrawTexture(new Rect(needlePivot.x-19, needlePivot.y-19, 38, 106), needle2);
		GUI.matrix = Matrix4x4.identity;
		
		GUIUtility.RotateAroundPivot(needle1Val*309, needlePivot);
		GUI.color = needle1Color;
		GUI.DrawTexture(new Rect(needlePivot.x-19, needlePivot.y-19, 38, 106), needle1);
		GUI.matrix = Matrix4x4.identity;
		
		GUI.skin = dialSkin;
		
		GUI.color = needle1Color;
		GUI.Label(new Rect(115, 157, 200, 21), "Input");
		GUI.DrawTexture(new Rect(80, 48, 4, 4), stopBump);
		
		GUI.color = needle2Color;
		GUI.Label(new Rect(115, 171, 200, 21), "Output");
		
		GUI.color = needle3Color;
		GUI.Label(new Rect(115, 185, 200, 21), "Output");

		GUI.color = Color.white;
		GUI.Label(new Rect(11, 227-43, 200, 20), "Bias");

		GUI.EndGroup();
	}
}
