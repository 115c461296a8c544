/*
 * Test behaviour that asks the download manager singleton for each URL in bundlesToGet, one after
 * another with caching turned off and a random pause before each request, and can draw an
 * on-screen list of each URL's request and download status.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelteTo;

public class TestDLManager:MonoBehaviour {
	public bool showFeedback = false;
	private PelteTo.DownloadManager dlManager;
	public List<string> bundlesToGet = new List<string>();
	IEnumerator Start() {
		yield return null;
		dlManager = PelteTo.DownloadManager.use;
		dlManager.useCache = false;
		
		foreach(string b in bundlesToGet) {
			// The int overload of Random.Range excludes its max, so each pause is 1, 2, 3 or 4
			// whole seconds.
			float randomDelay = UnityEngine.Random.Range(1,5);
			yield return new WaitForSeconds(randomDelay);
			dlManager.StartDownload(b);
		}
	}
	
	void OnGUI() {
		if(!showFeedback) return;
		GUILayout.BeginArea(new Rect(0,0,200,400));
		GUILayout.Label("TestDLManager Feedback");
		foreach(string b in bundlesToGet) {
			GUILayout.Label(b);
			// States are checked in this order: no request yet, a request with no WWW yet, an
			// error, done, and otherwise progress from 0 to 1.
			if(dlManager.IsUrlRequested(b)) {
				WWW _www = dlManager.GetWWW(b);
				if(_www==null) {
					GUILayout.Label("Waiting for WWW");
				} else if (_www.error!=null){
					GUILayout.Label("WWW Error: "+_www.error);
				} else if(_www.isDone){
					GUILayout.Label("Complete!");
				} else {
					GUILayout.Label("Downloading: "+_www.progress);
				}
			} else {
				GUILayout.Label("Waiting for Request");
			}
			GUILayout.Label("======");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}
}
