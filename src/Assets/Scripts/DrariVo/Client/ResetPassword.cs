using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DrariVo
{
	//Sends a reset password request to the web services server
	public class ResetPassword : DrariVoBase
	{
		EvroNoBase _response;
		string        _email;
		
		public ResetPassword(string email)
		{
			_url     = PelteTo.PathManager.use.awsServiceURL;
			_email   = email;
			_htHeaders = new Dictionary<string, string>();
		}
		
		/// <summary>
		/// Lets the caller target a URL other than the one PathManager supplies.
		/// </summary>
		public ResetPassword(string url, string email)
		{
			_url     = url;
			_email   = email;
			_htHeaders = new Dictionary<string, string>();
		}
		
		public EvroNoBase GetResponse()
		{
			return _response;
		}
		
		// Connects to web service and requests a password reset
		public override IEnumerator Post() 
		{
			_postComplete = false;
			_errorWasThrown = false;
			_errorMessage = string.Empty;
			
			Debug.Log("RequestPasswordReset.Post() - Posting to " + _url);
			
			Hashtable ht = new Hashtable();
			ht.Add ("action", "RequestPasswordReset");	
			ht.Add ("Email", _email);
			
			var data = GetData(ht);
			var json = System.Text.Encoding.UTF8.GetBytes(data);
			WWW www = new WWW(_url, json, _htHeaders);
			// Polls once per frame, copying progress so that a UI can show it while the request
			// runs.
			while (!www.isDone) 
			{
				_downloadProgress = www.progress;
				yield return null;
			}
			
			if (www.error != null)
			{
				_errorWasThrown = true;
				_errorMessage = www.error;
				Debug.LogWarning ("RequestPasswordReset.Post() - WWW failed: " + www.error);
				yield break;
			}
			
			try
			{
				// If the text cannot be mapped, the catch below records the error and
				// _postComplete stays false. A nonzero Status, by contrast, still counts as
				// complete.
				_response = LitJson.JsonMapper.ToObject<EvroNoBase> (www.text);
				if (_response.Status == 0)
				{
					Debug.Log ("RequestPasswordReset.Post() - Reset Password");
				}
				else
				{
					_errorMessage = _response.Message;
					Debug.LogWarning(string.Format ("RequestPasswordReset.Post() - Status {0}: {1}", _response.Status, _response.Message));
				}
				_postComplete = true;
			}
			catch (System.Exception ex)
			{
				_errorMessage  = "RequestPasswordReset.Post() - Exception occurred.\n";
				_errorMessage += ex.Message;
				if (ex.InnerException != null)
				{
					_errorMessage += "\n" + ex.InnerException.Message;
				}
				Debug.LogWarning (_errorMessage);
				_errorWasThrown = true;
			}
		}
	}
}
