/*
 * The camera runs only while alpha is above 0, and the int cast truncates, so iterations reach 2
 * only at alpha 1.
 */
using UnityEngine;

public class FocusMenuBlur : FocusMenuUpdate {
	
	BlurEffect myBlur;
	Camera myCamera;
	
	protected override void Start() {
		base.Start();
		
		myCamera = gameObject.GetComponent<Camera>();
		myBlur = GetComponent<BlurEffect>();
	}
	
	protected override void HandleOnFadeUpdate(float alpha) {
		myCamera.enabled = alpha > 0 ? true : false;
		myBlur.iterations = (int)Mathf.Lerp(0,2,alpha);
	}
}
