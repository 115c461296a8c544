/*
 * Fades a spinner in while assets stream and out when streaming stops. It reacts both to the
 * streaming notifications and to a per-frame check of CollectionManager.isStreaming. isVisible
 * guards both paths, so each change starts only one half-second alpha tween.
 */
using UnityEngine;

public class ShowDownloadSpinner : MonoBehaviour {
	UIWidget _myWidget;
	SpinnerRotate spinnerRotate;
	bool isVisible = false;
	// Use this for initialization
	void Start () {
		_myWidget = GetComponent<UIWidget>();
		_myWidget.alpha = 0f;
		spinnerRotate = GetComponentInChildren<SpinnerRotate>();
		spinnerRotate.enabled = false;

		NotificationCenter.DefaultCenter().AddObserver(this, "AssetStreamingStarted");
		NotificationCenter.DefaultCenter().AddObserver(this, "AssetStreamingIsComplete");
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing happens while the visible state already matches the streaming state.
		if(PelteTo.CollectionManager.use.isStreaming == isVisible) return;
		if(PelteTo.CollectionManager.use.isStreaming)
			Show();
		else
			Hide();
		
	}
	
	void AssetStreamingStarted(){
		if(isVisible) return;
		Show();
	}
	
	void AssetStreamingIsComplete(){
		if(!isVisible) return;
		Hide();
	}
	
	void Show(){
		isVisible = true;
		spinnerRotate.enabled = true;
		TweenAlpha.Begin(this.gameObject, .5f, 1);
	}
	
	void Hide(){
		isVisible = false;
		spinnerRotate.enabled = false;
		TweenAlpha.Begin(this.gameObject, .5f, 0);
	}
}
