/*
 * Subscribes a user through the web service and keeps the typed reply. The constructor holds the
 * session id, token, user id, name and a byte flag. Post, a Unity coroutine, sends them with the
 * "SubscribeUser" action as a UTF-8 form body, polls the WWW request each frame, and deserialises
 * the JSON into EvroNo. It reports through the base flags _postComplete, _errorWasThrown and
 * _errorMessage, and the parsed object is exposed by GetResponse.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public class SubscribeUser : DrariVoBase {

        private EvroNo _evroNo;
        private string _name;
        private string _sessionId;
        private string _sessionToken;
        /// <summary>
        /// Sent unchanged as the "SubscribeFlag" form value. Its meaning is decided by the service.
        /// </summary>
        private byte _subscribeFlag;
        private int _userId;

        /// <summary>
        /// A null or empty url keeps the base class's _url.
        /// </summary>
        public SubscribeUser(string url, string sessionId, string sessionToken, int userId, string name, byte subscribeFlag) {

            if (!string.IsNullOrEmpty(url)) {
                _url = url;
            }

            _name = name;
            _sessionId = sessionId;
            _sessionToken = sessionToken;
            _userId = userId;
            _subscribeFlag = subscribeFlag;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        /// <summary>
        /// Unlike the delete requests, this returns EvroNo and not EvroNoBase. It is null until
        /// parsing succeeds.
        /// </summary>
        public EvroNo GetResponse() {
            return _evroNo;
        }

        public override IEnumerator Post() {

            // Reset so repeated posts don't report stale results.
            _postComplete = false;
            _errorWasThrown = false;
            _errorMessage = string.Empty;

            Debug.Log("SubscribeUser.Post() - Posting to " + _url);

            Hashtable ht = new Hashtable();
            ht.Add("action", "SubscribeUser");
            ht.Add("SessionId", _sessionId);
            ht.Add("SessionToken", _sessionToken);
            // Unlike the delete calls, the user id is sent under "UserId", together with the name
            // and the flag.
            ht.Add("UserId", _userId);
            ht.Add("Name", _name);
            ht.Add("SubscribeFlag", _subscribeFlag);

            var data = GetData(ht);
            var encodedData = Encoding.UTF8.GetBytes(data);

            WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

            // Each frame updates _downloadProgress until the request finishes.
            while (!serviceRequest.isDone) {
                _downloadProgress = serviceRequest.progress;
                yield return null;
            }

            // Transport errors end the coroutine with the error flag set and _postComplete false.
            if (serviceRequest.error != null) {
                _errorWasThrown = true;
                _errorMessage = serviceRequest.error;
                Debug.Log("SubscribeUser.Post() - WWW failed: " + serviceRequest.error);
                yield break;
            }

            Debug.Log(serviceRequest.text);

            try {
                _evroNo = LitJson.JsonMapper.ToObject<EvroNo>(serviceRequest.text);

                // Any Status other than 0 still marks the post complete without the error flag.
                // The service's Message is copied into _errorMessage.
                if (_evroNo.Status == 0) {
                    Debug.Log("SubscribeUser.Post() - Successfully subscribed user with CA Web Service");
                } else {
                    _errorMessage = _evroNo.Message;
                    Debug.Log(string.Format("SubscribeUser.Post() - Status {0}: {1}", _evroNo.Status, _evroNo.Message));
                }

                _postComplete = true;
            } catch (Exception e) {

                _errorMessage = "SubscribeUser.Post() - Exception occurred.\n";
                _errorMessage += e.Message;
                if (e.InnerException != null)
                    _errorMessage += "\n" + e.InnerException.Message;

                Debug.Log(_errorMessage);
                _errorWasThrown = true;
            }
        }
    }
}
