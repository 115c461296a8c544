/*
 * Unregisters one license key with the web service using the current user's session. Post sends
 * the action, session id, session token and key id as a GetData-serialised UTF-8 body through WWW,
 * and yields each frame until done. Besides setting the inherited flags, it reports the outcome
 * through events: OnSuccess when Status is 0, and OnFail on a transport error, a nonzero Status or
 * a parse exception.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace DrariVo
{
	public class UnregisterKey : DrariVoBase
	{
		public event System.Action<string> OnFail;
		public event System.Action OnSuccess;
		
		EvroNoBase _response;
		string        _sessionID;
		string        _sessionToken;
		string        _licenseKeyId;
		
		/// <summary>
		/// Copies the session id and token from User at construction, so reassigning the session
		/// afterwards does not change this request.
		/// </summary>
		public UnregisterKey(string licenseKeyId)
		{
			_url      = PelteTo.PathManager.use.awsServiceURL;
			_sessionID = PelteTo.User.use.awsSession.SessionId;
			_sessionToken = PelteTo.User.use.awsSession.SessionToken;
			_licenseKeyId = licenseKeyId;
			_htHeaders = new Dictionary<string, string>();
		}
		
		public UnregisterKey(string url, string sessionID, string sessionToken, string licenseKeyId)
		{
			_url      = url;
			_sessionID = sessionID;
			_sessionToken = sessionToken;
			_licenseKeyId = licenseKeyId;
			_htHeaders = new Dictionary<string, string>();
		}
		
		public EvroNoBase GetResponse()
		{
			return _response;
		}
		
		// Connects to web service and unregisters a license key
		public override IEnumerator Post() 
		{
			_postComplete = false;
			_errorWasThrown = false;
			_errorMessage = string.Empty;
			
			Hashtable ht = new Hashtable();
			
			ht.Add ("action", "UnregisterKey");	
			ht.Add ("SessionId", _sessionID);	
			ht.Add ("SessionToken", _sessionToken);			
			ht.Add ("LicenseKeyId", _licenseKeyId);
			

			var data = GetData(ht);
			var json = System.Text.Encoding.UTF8.GetBytes(data);
			WWW www = new WWW(_url, json, _htHeaders);
			while (!www.isDone) 
			{
				_downloadProgress = www.progress;
				yield return null;
			}

			if (www.error != null)
			{
				_errorWasThrown = true;
				_errorMessage = www.error;

				// Nothing is logged on this path. Only the event carries the WWW error text.
				if(OnFail != null)
					OnFail(www.error);

				yield break;
			}
			
			try
			{
				_response = JsonMapper.ToObject<EvroNoBase> (www.text);
				if (_response.Status == 0)
				{
					Debug.Log ("UnregisterKey.Post() - Successfully Unregistered with Example Web Service");
					
					// OnSuccess is raised inside the try and before _postComplete is set. An
					// exception thrown by a handler therefore lands in the catch below and raises
					// OnFail as well.
					if(OnSuccess != null)
						OnSuccess();
				}
				else
				{
					_errorMessage = _response.Message;

					if(OnFail != null)
						OnFail(_response.Message);

					Debug.LogWarning(string.Format ("UnregisterKey.Post() - Status {0}: {1}", _response.Status, _response.Message));
				}
				_postComplete = true;
			}
			catch (System.Exception ex)
			{
				_errorMessage  = "UnregisterKey.Post() - Exception occurred.\n";
				_errorMessage += ex.Message;
				if (ex.InnerException != null)
				{
					_errorMessage += "\n" + ex.InnerException.Message;
				}
				Debug.LogWarning (_errorMessage);

				if(OnFail != null)
					OnFail("UnregisterKey.Post() - Exception occurred");				

				_errorWasThrown = true;
			}
		}
	};
}
