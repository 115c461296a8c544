/*
 * Sends a user name and password to the account web service as a multipart form POST and keeps the
 * session parsed from the reply. A caller builds the object, runs Post as a coroutine, then reads
 * PostComplete, ErrorWasThrown and ErrorMessage from the base class and takes the session from
 * GetResponse. Both the request body and its Content-Type header come from the inherited GetData,
 * so GetData has to run before the WWW request is built.
 */
using PelteTo;
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public class AuthenticateUser : DrariVoBase {

        private string _username;
        private string _password;

        /// <summary>
        /// Takes the service URL from PathManager, not from the base-class default; the second
        /// constructor takes the URL as an argument instead.
        /// </summary>
        public AuthenticateUser(string username, string password) {
            this._url = PathManager.use.awsServiceURL;
            this._username = username;
            this._password = password;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        public AuthenticateUser(string url, string username, string password) {
            this._url = url;
            this._username = username;
            this._password = password;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        /// <summary>
        /// Null until a reply has been parsed; a reply whose Status is nonzero is still returned
        /// here.
        /// </summary>
        public AWSSession GetResponse() {
            return _awsSession;
        }

        public override IEnumerator Post() {

            _postComplete = false;
            _errorWasThrown = false;
            _errorMessage = string.Empty;

            Hashtable ht = new Hashtable();
            ht.Add("action", "AuthenticateUser");
            ht.Add("UserName", _username);
            ht.Add("Password", _password);

            var data = GetData(ht);
            var encodedData = Encoding.UTF8.GetBytes(data);

            WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

            // Each null yield waits one frame, so progress follows the request until WWW reports
            // it done.
            while (!serviceRequest.isDone) {
                _downloadProgress = serviceRequest.progress;
                yield return null;
            }

            if (serviceRequest.error != null) {
                _errorWasThrown = true;
                _errorMessage = serviceRequest.error;
                Debug.Log("AuthenticateUser.Post() - WWW failed: " + serviceRequest.error);
                yield break;
            }

            try {

                _awsSession = LitJson.JsonMapper.ToObject<AWSSession>(serviceRequest.text);

                // Status 0 counts as success. Any other value copies the server Message into
                // ErrorMessage but still sets PostComplete and leaves ErrorWasThrown false.
                if (_awsSession.Status == 0) {
                } else {
                    _errorMessage = _awsSession.Message;
                    Debug.Log(string.Format("AuthenticateUser.Post() - Status {0}: {1}", _awsSession.Status, _awsSession.Message));
                }

                _postComplete = true;

            } catch (Exception e) {

                _errorMessage = "AuthenticateUser.Post() - Exception occurred.\n";
                _errorMessage += e.Message;
                if (e.InnerException != null)
                    _errorMessage += "\n" + e.InnerException.Message;

                Debug.Log(_errorMessage);
                _errorWasThrown = true;
            }
        }

    }
}
