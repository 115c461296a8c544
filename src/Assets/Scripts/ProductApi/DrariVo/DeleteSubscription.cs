using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public class DeleteSubscription : DrariVoBase {

        private EvroNoBase _response;
        private string _sessionId;
        private string _sessionToken;
        private int _subId;

        /// <summary>
        /// The url is applied only when non-empty; otherwise the base value stands.
        /// </summary>
        public DeleteSubscription(string url, string sessionId, string sessionToken, int subId) {

            if (!string.IsNullOrEmpty(url)) {
                _url = url;
            }

            _sessionId = sessionId;
            _sessionToken = sessionToken;
            _subId = subId;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        /// <summary>
        /// Stays null if the reply was never parsed.
        /// </summary>
        public EvroNoBase GetResponse() {
            return _response;
        }

        public override IEnumerator Post() {

            // These three fields are the only signal callers get, so they are reset before
            // anything is sent.
            _postComplete = false;
            _errorWasThrown = false;
            _errorMessage = string.Empty;

            Debug.Log("DeleteSubscription.Post() - Posting to " + _url);

            Hashtable ht = new Hashtable();
            ht.Add("action", "DeleteSubscription");
            ht.Add("SessionId", _sessionId);
            ht.Add("SessionToken", _sessionToken);
            // The subscription id is sent under the generic "Id" key.
            ht.Add("Id", _subId);

            var data = GetData(ht);
            var encodedData = Encoding.UTF8.GetBytes(data);

            WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

            // Waiting happens across frames, so Post must be run as a coroutine and not called
            // directly.
            while (!serviceRequest.isDone) {
                _downloadProgress = serviceRequest.progress;
                yield return null;
            }

            // If the transport fails, the coroutine stops here with _postComplete still false.
            if (serviceRequest.error != null) {
                _errorWasThrown = true;
                _errorMessage = serviceRequest.error;
                Debug.Log("DeleteSubscription.Post() - WWW failed: " + serviceRequest.error);
                yield break;
            }

            Debug.Log(serviceRequest.text);

            try {
                _response = LitJson.JsonMapper.ToObject<EvroNoBase>(serviceRequest.text);

                // A non-zero Status is treated as a completed call whose failure text sits in
                // _errorMessage. _errorWasThrown stays false.
                if (_response.Status == 0) {
                    Debug.Log("DeleteSubscription.Post() - Successfully deleted subscription with CA Web Service");
                } else {
                    _errorMessage = _response.Message;
                    Debug.Log(string.Format("DeleteSubscription.Post() - Status {0}: {1}", _response.Status, _response.Message));
                }

                _postComplete = true;
            } catch (Exception e) {

                _errorMessage = "DeleteSubscription.Post() - Exception occurred.\n";
                _errorMessage += e.Message;
                if (e.InnerException != null)
                    _errorMessage += "\n" + e.InnerException.Message;

                Debug.Log(_errorMessage);
                _errorWasThrown = true;
            }
        }
    }
}
