/*
 * After a 0.1-second delay runs LoadSession, whose registration step does nothing.
 */
using UnityEngine;

public class LoadSessionController : MonoBehaviour {

	public ManageAnatomyChunk chunk;
		// Use this for initialization
	void Start () {
		
		Invoke ("LoadSession",0.1f);
	}
	
	void LoadSession(){
		
		RegisterChunkObjects ();
		
	}
	
	void RegisterChunkObjects(){
		
	}
	
}
