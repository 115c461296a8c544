/*
 * On click, requests application quit, first leaving fullscreen and waiting half a second.
 */
using UnityEngine;


public class CloseApp : MonoBehaviour {
	
	void OnClick(){
		
		if( Screen.fullScreen ){
			Screen.SetResolution(1024,768,false);
			Invoke("DoDie", 0.5f);
			
		}else{
			DoDie();
		}
	}
	
	void DoDie(){
		ApplicationQuitController.use.RequestApplicationQuit();
	}
	
}
