using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using PelteTo;

public class BulkAuthorizationController : MonoBehaviour {
	public enum State {
		Initial,
		NoFileFound,
		LoggingIn,
		AddingKey,
		Authorizing,
		Success,
		Fail
	}

	[System.Serializable]
	public class BulkAuthorizationInfo {
		public string username = string.Empty;
		public string password = string.Empty;
		public string key = string.Empty;
	}

	private static BulkAuthorizationController _use;
	public static BulkAuthorizationController use {
		get {
			return _use;
		}
	}

	public State state;
	string _pathToFile;
	string _pathToComplete;
	BulkAuthorizationInfo bulkAuthInfo;
	public int failCode = -1;
	
	public event Action OnComplete;
	
	string _filename = "/BulkAuthorize_on.xml";
	string _filenameComplete = "/BulkAuthorize_done.xml";

	string test_user = "tester@company.example";
	string test_pass = "YOUR_PASSWORD";
	string test_key = "YOUR_LICENSE_KEY";
	
	public static bool Init() {
		if(!_use) {
			if (PelteTo.Controller.rootGO == null)
				return false;

			_use = new GameObject ("_BulkAuthorizationController").AddComponent<BulkAuthorizationController> ();
			_use.transform.parent = PelteTo.Controller.rootGO.transform;
		}
return true;
	}
	
	void Start () {
		state = State.Initial;

		if (Application.isWebPlayer || Application.isMobilePlatform) {
			state = State.NoFileFound;
			Destroy(gameObject);
			return;
		}

		//Check for file on disk
		_pathToFile = PathManager.use.deviceApplicaitonData + _filename;
		if (!File.Exists(_pathToFile)){
			Debug.Log("Bulk Authorization file not found");
			state = State.NoFileFound;
			Destroy(gameObject);
			return;
		}

		_pathToComplete = PathManager.use.deviceApplicaitonData + _filenameComplete;
		if (File.Exists(_pathToComplete)){
			Debug.Log("Bulk Authorization already completed");
			Destroy(gameObject);
			return;
		}

		bulkAuthInfo = Utilities.DeserializeFromFile<BulkAuthorizationInfo>(_pathToFile);
		if(bulkAuthInfo == null) {
			Debug.LogWarning("Failed to deserailize bulk authorization info");
			Destroy(gameObject);
			return;
		}

		Debug.Log("bulk info username: " + bulkAuthInfo.username);
		Debug.Log("bulk info password: " + (string.IsNullOrEmpty(bulkAuthInfo.password) ? string.Empty : "********"));
		Debug.Log("bulk info key: " + bulkAuthInfo.key);

		NotificationCenter.DefaultCenter().AddObserver(this, ("LoginFailed"));
		NotificationCenter.DefaultCenter().AddObserver(this, ("LoginIsSeccessful"));
		NotificationCenter.DefaultCenter().AddObserver(this, ("SubmitKeyCodeSuccess"));
		NotificationCenter.DefaultCenter().AddObserver(this, ("SubmitKeyCodeFailed"));
		NotificationCenter.DefaultCenter().AddObserver(this, ("RefreshKeyList"));

		Debug.Log("BulkAuthorization: Starting");
		StartCoroutine(DoBulkAuthorization());
	}

	void OnDestroy() {
		if(OnComplete != null)
			OnComplete();

		_use = null;
	}

	IEnumerator DoBulkAuthorization() {
		//Start Login
		if(state == State.Initial)
			state = State.LoggingIn;
		else
			Fail("Process started while not in the initial state");

		//login
		CAUser proposedUser = new CAUser();
		proposedUser.Email = bulkAuthInfo.username;
		proposedUser.Password = bulkAuthInfo.password;
		NotificationCenter.DefaultCenter().PostNotification (this, "TryLoginUser", proposedUser);
		while (state != State.AddingKey) yield return null;

		//forcefully refresh the legacy authorized status, prior to adding local keys and activating them (which checks for authorization)
		ObvoRa.AuthorizeApplication.use.UpdateFlags();
		
		//add a code controller so we can veirfy the proposed code from the file
		CodeController cc = gameObject.AddComponent<CodeController>();
		yield return null;
		
		//send key
		NotificationCenter.DefaultCenter().PostNotification (this, "SubmitKeyCode", bulkAuthInfo.key);
		
		//check for code success
		while (state != State.Authorizing) yield return null;

		//if not a keycard, activate it on the server
		CAUserKey keyToCheck = PelteTo.User.use.awsSession.GetKeyFromID(bulkAuthInfo.key);
		if (keyToCheck == null) {
            Fail("No key found that matches code in the current awsSession");
			yield break;
		}
		if (PelteTo.User.use.IsHardwareKey(keyToCheck) && keyToCheck.DaysLeft() != 0){
			NotificationCenter.DefaultCenter().PostNotification (this, "ActivateKeyCode", bulkAuthInfo.key);
		}

		//Wait for keylists to refresh from a server response to the above activation
		//This can fail if we do not have an internet connection or the key is bad
		float timeout = 0;
		while (state != State.Success){
			timeout += Time.deltaTime;
			if (timeout > 7)
				Fail("Timed out waiting for local license file to write");

			yield return null;
		}

		//reset the XMLS
		NotificationCenter.DefaultCenter().PostNotification (this, "ClickLogout");
		//Write a file to disk that says we completed this task
		using (StreamWriter outfile = new StreamWriter(_pathToComplete)) {
			outfile.Write(string.Empty);
		}
		//Clear the on file to prevent further logins
		using (StreamWriter outfile = new StreamWriter(_pathToFile)) {
			outfile.Write(string.Empty);
		}
		File.Delete(_pathToFile);

		Destroy(gameObject);
	}

	void Fail(string errorMessage) {
		state = State.Fail;
		Debug.LogError("BulkAuthorization: " + errorMessage);
		Destroy(gameObject);
	}

	void LoginIsSeccessful(Notification n) {
		state = State.AddingKey;
	}

	void LoginFailed(Notification n) {
		Fail("Failed to login with preset credentials");
	}

	void SubmitKeyCodeSuccess(Notification n) {
		state = State.Authorizing;
	}

	void SubmitKeyCodeFailed(Notification n) {
		Fail("Preset keycode failed to submit");
	}

	void RefreshKeyList(Notification n) {
		state = State.Success;
	}
}
