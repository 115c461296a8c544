/*
 * Registers a license key against a user account by posting the key, the user's credentials and
 * email, and a seat count to the service. It reports the result both through the inherited status
 * fields and through the OnSuccess and OnFail events. Post builds the form with GetData, waits
 * frame by frame for the WWW request, then parses the reply. A transport error, a nonzero Status
 * and a parse exception each raise OnFail, each with a different message; only Status 0 raises
 * OnSuccess.
 */
using PelteTo;
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public class RegisterKey : DrariVoBase {

        private EvroNoBase _response;
        private string _license;
        private string _username;
        private string _password;
        private string _email;
        private int _seats;

        /// <summary>
        /// Reads the credentials from User.use.currentUser, so a current user must exist before
        /// construction. The user name and the email fields both take that user's Email.
        /// </summary>
        public RegisterKey(string license, int seatsToConsume) {
            this._url = PathManager.use.awsServiceURL;
            this._license = license;
            this._username = User.use.currentUser.Email;
            this._password = User.use.currentUser.Password;
            this._email = User.use.currentUser.Email;
            this._seats = seatsToConsume;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        /// <summary>
        /// Sets every field, including the URL, from the arguments instead of from the singletons.
        /// </summary>
        public RegisterKey(string url, string license, string username, string password, string email, int seatsToConsume) {
            this._url = url;
            this._license = license;
            this._username = username;
            this._password = password;
            this._email = email;
            this._seats = seatsToConsume;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        /// <summary>
        /// Receives the transport error text, the server Message, or a fixed exception notice,
        /// depending on which check fails.
        /// </summary>
        public event Action<string> OnFail;
        public event Action OnSuccess;

        public EvroNoBase GetResponse() {
            return _response;
        }

        public override IEnumerator Post() {

            _postComplete = false;
            _errorWasThrown = false;
            _errorMessage = string.Empty;

            Debug.Log("RegisterKey.Post() - Posting to " + _url);

            Hashtable ht = new Hashtable();
            ht.Add("action", "RegisterKey");
            ht.Add("LicenseKeyId", _license);
            ht.Add("UserName", _username);
            ht.Add("Password", _password);
            ht.Add("Email", _email);
            // The int seat count is written into the form as decimal text by GetData.
            ht.Add("SeatsToConsume", _seats);

            var data = GetData(ht);
            var encodedData = Encoding.UTF8.GetBytes(data);

            // Start service request
            WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

            // Download service response
            while (!serviceRequest.isDone) {
                _downloadProgress = serviceRequest.progress;
                yield return null;
            }

            // Check HTTP errors
            if (serviceRequest.error != null) {
                // On a transport failure PostComplete stays false and OnFail receives the WWW
                // error text.
                _errorWasThrown = true;
                _errorMessage = serviceRequest.error;
                if (OnFail != null) {
                    OnFail(serviceRequest.error);
                }
                yield break;
            }
            else {

                // Handle successful request
                try {
                    _response = LitJson.JsonMapper.ToObject<EvroNoBase>(serviceRequest.text);
                    // The handlers run inside the try. An exception thrown by an OnSuccess or
                    // OnFail handler is therefore caught below, sets ErrorWasThrown and also
                    // raises OnFail.
                    if (_response.Status == 0) {
                        if (OnSuccess != null) {
                            OnSuccess();
                        }
                    }
                    else {
                        _errorMessage = _response.Message;
                        if (OnFail != null) {
                            OnFail(_errorMessage);
                        }
                    }

                    // Set after any parsed reply, whether its Status was zero or not; ErrorMessage
                    // tells the two cases apart.
                    _postComplete = true;
                }
                catch (Exception e) {

                    _errorMessage = "RegisterKey.Post() - Exception occurred.\n";
                    _errorMessage += e.Message;
                    if (e.InnerException != null)
                        _errorMessage += "\n" + e.InnerException.Message;

                    Debug.LogWarning(_errorMessage);
                    if (OnFail != null) {
                        // Subscribers get only this fixed notice. The exception text stays in
                        // ErrorMessage and in the warning log.
                        OnFail("RegisterKey.Post() - Exception occurred.");
                    }

                    _errorWasThrown = true;
                }
            }
        }
    }
}
