using UnityEngine;
using System.Collections;
using PelteTo;

/// <summary>
/// Asynchronous reachability check: a GET to the account service; answers with "CheckForInternetConnection_Response" (bool).
/// </summary>
public class InternetConnection : SpawnedSingleton
{
	static InternetConnection _use;
	public static InternetConnection use
	{
		get
		{
			if (!_use)
			{
				if (rootGO == null)
					return null;
				_use = rootGO.AddComponent<InternetConnection>();
			}
			return _use;
		}
	}

	public void CheckForInternetConnection()
	{
		StartCoroutine(DoCheckForInternetConnection());
	}

	IEnumerator DoCheckForInternetConnection()
	{
		WWW www = new WWW(PathManager.use.awsServiceURL);
		yield return www;

		// any answer from the server means it could be reached
		bool connected = string.IsNullOrEmpty(www.error) || www.responseHeaders.ContainsKey("STATUS");
		if (!connected)
		{
			Debug.Log("No internet connection: " + www.error);
		}
		NotificationCenter.DefaultCenter().PostNotification(this, "CheckForInternetConnection_Response", connected);
	}
}
