using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace CAS3Api {
	/// <summary>
	/// Reads, writes and deletes one session file in the user's S3 bucket with the temporary credentials of an AWSSession.
	/// The object is AWSSession.S3Bucket / CAFile.S3Name + AWSSession.S3Extension, addressed path-style under S3Url.
	/// WWW only GETs and POSTs, so: Get is a signed GET, Post is S3's browser-form POST upload (a signed policy) and
	/// Delete is S3's multi-object delete POST; requests are signed with AWS signature version 2.
	/// While a request runs RequestComplete is false; it ends with RequestComplete, or with ErrorWasThrown and ErrorMessage.
	/// </summary>
	public class Session {
		private const string DefaultS3Url = "https://s3.amazonaws.com";
		private const string SessionContentType = "text/xml";

		private AWSSession _awsSession;
		private WWW _www = null;
		private bool _requestComplete = false;
		private bool _errorWasThrown = false;
		private string _errorMessage = string.Empty;
		private string _responseXml = string.Empty;

		public Session(AWSSession awsSession) {
			_awsSession = awsSession;
		}

		public bool RequestComplete {
			get {return _requestComplete;}
		}

		public bool ErrorWasThrown {
			get {return _errorWasThrown;}
		}

		public string ErrorMessage {
			get {return _errorMessage;}
		}

		public float DownloadProgress {
			get {return (_www != null ? _www.progress : 0f);}
		}

		public string GetResponseXml() {
			return _responseXml;
		}

		//-------------------------------------------------------------------
		// Get() - the session file; GetResponseXml() holds it afterwards
		//-------------------------------------------------------------------
		public IEnumerator Get(CAFile file) {
			if(!HasCredentials()) {
				yield break;
			}
			string key = ObjectKey(file);
			Dictionary<string, string> headers = SignedHeaders("GET", string.Empty, string.Empty, "/" + _awsSession.S3Bucket + "/" + key);

			yield return Send(BucketUrl() + "/" + key, null, headers);
			Received();

			if(!_errorWasThrown) {
				_requestComplete = true;
			}
		}

		//-------------------------------------------------------------------
		// Post() - writes (creates or replaces) the session file with xml
		//-------------------------------------------------------------------
		public IEnumerator Post(CAFile file, string xml) {
			if(!HasCredentials()) {
				yield break;
			}
			string key = file.S3Name + _awsSession.S3Extension;
			string token = SecurityToken();

			StringBuilder policy = new StringBuilder();
			policy.Append("{\"expiration\": \"" + DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ss.fffZ") + "\", \"conditions\": [");
			policy.Append("{\"bucket\": \"" + JsonEscape(_awsSession.S3Bucket) + "\"}, ");
			policy.Append("{\"key\": \"" + JsonEscape(key) + "\"}, ");
			if(!string.IsNullOrEmpty(token)) {
				policy.Append("{\"x-amz-security-token\": \"" + JsonEscape(token) + "\"}, ");
			}
			policy.Append("{\"Content-Type\": \"" + SessionContentType + "\"}]}");
			string policyBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(policy.ToString()));

			// the form fields in S3's order, the file last
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
			fields.Add(new KeyValuePair<string, string>("key", key));
			fields.Add(new KeyValuePair<string, string>("AWSAccessKeyId", _awsSession.AccessKeyId));
			if(!string.IsNullOrEmpty(token)) {
				fields.Add(new KeyValuePair<string, string>("x-amz-security-token", token));
			}
			fields.Add(new KeyValuePair<string, string>("policy", policyBase64));
			fields.Add(new KeyValuePair<string, string>("signature", Sign(policyBase64)));
			fields.Add(new KeyValuePair<string, string>("Content-Type", SessionContentType));

			string boundary = "----CAS3ApiBoundary" + DateTime.UtcNow.Ticks.ToString("x");
			StringBuilder form = new StringBuilder();
			foreach(KeyValuePair<string, string> field in fields) {
				form.Append("--" + boundary + "\r\n");
				form.Append("Content-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n");
				form.Append(field.Value + "\r\n");
			}
			form.Append("--" + boundary + "\r\n");
			form.Append("Content-Disposition: form-data; name=\"file\"; filename=\"" + key + "\"\r\n");
			form.Append("Content-Type: " + SessionContentType + "\r\n\r\n");
			form.Append(xml);
			form.Append("\r\n--" + boundary + "--\r\n");

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "multipart/form-data; boundary=" + boundary;

			yield return Send(BucketUrl() + "/", Encoding.UTF8.GetBytes(form.ToString()), headers);
			Received();

			if(!_errorWasThrown) {
				_requestComplete = true;
			}
		}

		//-------------------------------------------------------------------
		// Delete() - removes the session file (a quiet multi-object delete)
		//-------------------------------------------------------------------
		public IEnumerator Delete(CAFile file) {
			if(!HasCredentials()) {
				yield break;
			}
			string key = file.S3Name + _awsSession.S3Extension;
			string body = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Delete><Quiet>true</Quiet><Object><Key>" +
				SecurityElement.Escape(key) + "</Key></Object></Delete>";
			byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
			string contentMd5;
			using(MD5 md5 = MD5.Create()) {
				contentMd5 = Convert.ToBase64String(md5.ComputeHash(bodyBytes));
			}
			string contentType = "application/xml";

			Dictionary<string, string> headers = SignedHeaders("POST", contentMd5, contentType, "/" + _awsSession.S3Bucket + "/?delete");
			headers["Content-MD5"] = contentMd5;
			headers["Content-Type"] = contentType;

			yield return Send(BucketUrl() + "/?delete", bodyBytes, headers);
			Received();

			// a quiet delete answers 200 and lists only the keys it could not delete
			if(!_errorWasThrown && _responseXml.Contains("<Error>")) {
				Fail("S3 could not delete " + key + ": " + ErrorText(_responseXml));
			}
			if(!_errorWasThrown) {
				_requestComplete = true;
			}
		}

		//-------------------------------------------------------------------
		// Send() starts one request, to be yielded; Received() reads its
		// answer, a failure sets the error
		//-------------------------------------------------------------------
		private WWW Send(string url, byte[] body, Dictionary<string, string> headers) {
			_requestComplete = false;
			_errorWasThrown = false;
			_errorMessage = string.Empty;
			_responseXml = string.Empty;

			_www = new WWW(url, body, headers);
			return _www;
		}

		private void Received() {
			_responseXml = _www.text;
			if(!string.IsNullOrEmpty(_www.error)) {
				string s3Error = ErrorText(_responseXml);
				Fail(string.IsNullOrEmpty(s3Error) ? _www.error : _www.error + ": " + s3Error);
			}
		}

		private void Fail(string message) {
			_errorMessage = message;
			_errorWasThrown = true;
		}

		private bool HasCredentials() {
			if(_awsSession == null || string.IsNullOrEmpty(_awsSession.AccessKeyId) || string.IsNullOrEmpty(_awsSession.SecretAccessKey)) {
				Fail("No S3 credentials: the user is not signed in.");
				return false;
			}
			return true;
		}

		private string BucketUrl() {
			string s3Url = string.IsNullOrEmpty(_awsSession.S3Url) ? DefaultS3Url : _awsSession.S3Url.TrimEnd('/');
			return s3Url + "/" + _awsSession.S3Bucket;
		}

		// the S3 key, each part of the path URL-escaped as it is sent and signed
		private string ObjectKey(CAFile file) {
			string[] parts = (file.S3Name + _awsSession.S3Extension).Split('/');
			for(int i = 0; i < parts.Length; i++) {
				parts[i] = Uri.EscapeDataString(parts[i]);
			}
			return string.Join("/", parts);
		}

		private string SecurityToken() {
			return string.IsNullOrEmpty(_awsSession.SessionToken) ? string.Empty : _awsSession.SessionToken_Cleaned();
		}

		//-------------------------------------------------------------------
		// SignedHeaders() - x-amz-date, x-amz-security-token and the
		// signature version 2 Authorization header of one request
		//-------------------------------------------------------------------
		private Dictionary<string, string> SignedHeaders(string verb, string contentMd5, string contentType, string resource) {
			Dictionary<string, string> headers = new Dictionary<string, string>();
			string date = DateTime.UtcNow.ToString("r");
			string token = SecurityToken();

			string amzHeaders = "x-amz-date:" + date + "\n";
			headers["x-amz-date"] = date;
			if(!string.IsNullOrEmpty(token)) {
				amzHeaders += "x-amz-security-token:" + token + "\n";
				headers["x-amz-security-token"] = token;
			}

			string stringToSign = verb + "\n" + contentMd5 + "\n" + contentType + "\n\n" + amzHeaders + resource;
			headers["Authorization"] = "AWS " + _awsSession.AccessKeyId + ":" + Sign(stringToSign);
			return headers;
		}

		private string Sign(string stringToSign) {
			using(HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(_awsSession.SecretAccessKey))) {
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
			}
		}

		private static string JsonEscape(string value) {
			return (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		// the <Message> of an S3 error document, if there is one
		private static string ErrorText(string xml) {
			if(string.IsNullOrEmpty(xml)) {
				return string.Empty;
			}
			int start = xml.IndexOf("<Message>");
			int end = xml.IndexOf("</Message>");
			if(start < 0 || end < start) {
				return string.Empty;
			}
			return xml.Substring(start + 9, end - start - 9);
		}
	}
}
