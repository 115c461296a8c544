/*
 * Audio control on a slide panel. It picks a WAV file through a file browser, stores it as the
 * slide's single audio clip, plays or stops it, and deletes it, keeping the label and buttons in
 * step. The browser callback only records the path and sets setupAudio. Update then consumes that
 * flag and builds the media data on its next frame.
 */
using ObvoRa;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlideUI_AudioInput : MonoBehaviour {

	public UILabel audioLabel;
	public UIButton audioPlayButton;
	public UIButton audioDeleteButton;
	
	PresenterSlide slide;

	string audioFilePath = string.Empty;
	bool setupAudio = false;
	AudioSource audio;

	// Use this for initialization
	void Start () {
		slide = GetComponentInParent<SlideUI_ManageUI>().mySlide;
		SetAudioButtonState();
	}
	
	// Update is called once per frame
	void Update () {
		if(setupAudio) {
			setupAudio = false;
			SetupAudio();
		}
	}

	public void ClickOnAddAudio() {

		FileBrowser.OpenFilePanel("Add audio file", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), new string[] {"wav"}, null, (canceled, filePath) => {
            if(canceled) {
                Debug.Log("[Open File] Canceled");
                return;
            }
            Debug.Log("[Open File] Selected file: " + filePath);

			audioFilePath = filePath;
			setupAudio = true;
        });
		
	}

	void SetupAudio() {

		// A fresh SlideMediaData replaces the existing one, so any earlier clips are dropped and
		// the new file becomes clip 0.
		slide.slideMediaData = new SlideMediaData();
		slide.slideMediaData.audioClips.Add(new SlideMediaData.AudioMedia(audioFilePath));
		SetAudioButtonState();

	}
	
	public void ClickOnPlayAudio() {

		StartCoroutine(DoPlayAudio());
		
	}

	IEnumerator DoPlayAudio() {
		
		// Unsaved clips load from their original path. Saved clips load from the folder of the
		// last session path, under the clip's guid file name.
		string audioPath = "file:///" + slide.slideMediaData.audioClips[0].originalFilePath;
		if(slide.slideMediaData.audioClips[0].hasBeenSaved) {
			audioPath = "file:///" + System.IO.Path.GetDirectoryName(PelteTo.SessionManager.use.lastPath) 
				+ System.IO.Path.DirectorySeparatorChar + slide.slideMediaData.audioClips[0].GetGuidFilename();
		}

		WWW www = new WWW(audioPath);
        while (!www.isDone) { yield return null; }

		// The AudioSource is found or added once, then cached.
		if(audio == null) {
			audio = gameObject.GetComponent<AudioSource>();
			if(!audio) {
				audio = gameObject.AddComponent<AudioSource>();
			}
		}

		AudioListener listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
		// If the scene has no AudioListener, one is added to the focus camera so the clip can be
		// heard.
		if(listener == null) {
			PelteTo.FocusCamera.use.focusCamera.gameObject.AddComponent<AudioListener>();
		}

		// Playback toggles, so a click while playing stops the clip instead of restarting it; the
		// file is still loaded on every click.
		if(audio.isPlaying) {
            audio.Stop();
        } else {
			audio.clip = www.GetAudioClip(false, false, AudioType.WAV);
			audio.Play();
		}
	}

	public void ClickOnDeleteAudio() {
		slide.slideMediaData.audioClips.Clear();
		SetAudioButtonState();
	}

	void SetAudioButtonState() {

		// Without a SlideAudio_on file in StreamingAssets, the label's grandparent row is hidden
		// and the method returns.
		if(!System.IO.File.Exists(Application.streamingAssetsPath + "/SlideAudio_on")) {
			audioLabel.parent.parent.gameObject.SetActive(false);
			return;
		}

		if(slide.slideMediaData.audioClips.Count > 0) {
			SlideMediaData.AudioMedia clip = slide.slideMediaData.audioClips[0];
			if(clip.hasBeenSaved) {
				audioLabel.text = clip.GetGuidFilename();
			} else {
				audioLabel.text = System.IO.Path.GetFileName(clip.originalFilePath);
			}
			audioPlayButton.gameObject.SetActive(true);
			audioDeleteButton.gameObject.SetActive(true);
		} else {
			audioLabel.text = "Add Audio Clip";
			audioPlayButton.gameObject.SetActive(false);
			audioDeleteButton.gameObject.SetActive(false);
		}
	}
}
