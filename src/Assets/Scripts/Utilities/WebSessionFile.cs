/*
 * Tracks one file transfer in a web session: the file, its folder and session, progress and a
 * state for both the download and the post, and completion and error flags. Callers update these
 * through the setters while a request runs. Initialize clears the error and completion flags
 * before a request. CopyTo seeds another instance with the same file, folder and session.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class WebSessionFile {
	private CAFile _caFile;
	private CAFolder _caFolder;
	private CASession _caSession;
	private string _errorMessage;
	private string _filename;
	private float _progressDownload;
	private float _progressPost;
	private bool _requestComplete;
	private bool _requestCompletedWithErrors;
	private WebSessionFileState _downloadState;
	private WebSessionFileState _postState;

	public WebSessionFile() {										// default required for deserialization
		_caSession = null;
	}

	public WebSessionFile(string uniqueFileName, CAFolder folder, CAFile file) {
		_filename = uniqueFileName;
		_caFile = file;
		_caFolder = folder;
		_caSession = null;
	}

	public CAFile CAFile {
		get {return _caFile;}
		set {_caFile = value;}
	}

	public CAFolder CAFolder {
		get {return _caFolder;}
		set {_caFolder = value;}
	}

	public CASession CASession {
		get {return _caSession;}
		set {_caSession = value;}
	}
	
	public string ErrorMessage {
		get {return _errorMessage;}
		set {_errorMessage = value;}
	}

	/// <summary>
	/// Has no setter, so the name comes only from the three-argument constructor, and CopyTo does
	/// not carry it over.
	/// </summary>
	public string Filename {
		get {return _filename;}
	}

	public float ProgressDownload {
		get {return _progressDownload;}
		set {_progressDownload = value;}
	}

	public float ProgressPost {
		get {return _progressPost;}
		set {_progressPost = value;}
	}

	public bool RequestComplete {
		get {return _requestComplete;}
		set {_requestComplete = value;}
	}

	public bool RequestCompletedWithErrors {
		get {return _requestCompletedWithErrors;}
		set {_requestCompletedWithErrors = value;}
	}

	public string Title {
		// Returns an empty string when no CAFile is attached, so callers can show it without a
		// null check.
		get {return (_caFile != null ? _caFile.Title : string.Empty);}
	}

	public WebSessionFileState DownloadState {
		get {return _downloadState;}
		set {_downloadState = value;}
	}

	public WebSessionFileState PostState {
		get {return _postState;}
		set {_postState = value;}
	}

	//-------------------------------------------------------------------
	// CopyTo()
	//-------------------------------------------------------------------
	public void CopyTo(WebSessionFile file) {
		// Both states on the target start at Idle; the target keeps its own Filename,
		// ErrorMessage, progress values and completion flags.
		file.DownloadState = file.PostState = WebSessionFileState.Idle;
		file.CAFolder = _caFolder;
		file.CAFile = _caFile;
		file.CASession = _caSession;
	}

	//-------------------------------------------------------------------
	// Initialize()
	//-------------------------------------------------------------------
	public void Initialize() {
		// Progress values and both states are left unchanged.
		_errorMessage = string.Empty;
		_requestComplete = _requestCompletedWithErrors = false;
	}
}
