/*
 * Gives a ghost object color feedback on hover and forwards clicks to a listener as a ClickOnGhost
 * message; both are ignored while acceptNGUIInput is false.
 */
using UnityEngine;

public class InputOnGhostObject : MonoBehaviour {

	public Color hoverColor;
	public Color normalColor;
	public GameObject listener;
	TweenColor tc;
	
	public bool acceptNGUIInput = true;
	

	// Use this for initialization
	void Start () {
		
		// Starts with a one-second fade-in from a fully transparent normalColor.
		tc = TweenColor.Begin(gameObject, 1, normalColor);
		Color c = normalColor;
		c.a = 0;
		tc.from = c;
	}
	
	void OnHover (bool isHover)
	{
		if( !acceptNGUIInput){
			return;
		}
		if( isHover ){
			tc = TweenColor.Begin (gameObject, 0.2f, hoverColor);
		}else {
			tc = TweenColor.Begin (gameObject, 0.2f, normalColor);
		}
	}
	
	
	
	void OnClick(){
		
		if( !acceptNGUIInput){
			return;
		}
		
		if( listener != null ){
			
			listener.SendMessage("ClickOnGhost", this.gameObject, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	
	/// <summary>
	/// Without immediate, fades alpha to zero over one second and disables the collider so it can't
	/// be clicked again. The object is destroyed after half a second, before the fade finishes.
	/// </summary>
	public void DestroyGhost ( bool immediate){
		if( immediate ) {
			
			Die();
		} else {
			
			Color g = GetComponent<Renderer>().material.color;
			g.a = 0.0f;
			tc = TweenColor.Begin (gameObject, 1f, g);
			
			GetComponent<Collider>().enabled = false;
			
			Invoke("Die",0.5f);
		}
	}		
	
	void Die()
	{
		Destroy(gameObject);
	}
}
