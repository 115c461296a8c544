using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public class CreateSubscription : DrariVoBase {

        private CASubscription _caSubscription;
        private string _expirationDateTime;
        private int _folderId;
        private string _name;
        private byte _isOpen;
        private int _numSeats;
        private string _sessionId;
        private string _sessionToken;
        private int _subId;
        private string _updateDateTime;


        /// <summary>
        /// No argument is validated. The two date-time strings are stored as text, with no parsing
        /// or format check here.
        /// </summary>
        public CreateSubscription(string url, string sessionId, string sessionToken, int subId, int folderId, string name, byte isOpen, int numSeats, string expirationDateTime, string updateDateTime) {

            if (!string.IsNullOrEmpty(url)) {
                _url = url;
            }

            _sessionId = sessionId;
            _sessionToken = sessionToken;

            _subId = subId;
            _folderId = folderId;
            _name = name;
            _isOpen = isOpen;
            _numSeats = numSeats;
            _expirationDateTime = expirationDateTime;
            _updateDateTime = updateDateTime;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        public CASubscription GetResponse() {
            return _caSubscription;
        }

        /// <summary>
        /// The outcome fields are final only after this enumerator has finished. Until then,
        /// _postComplete reads false because it is reset on entry.
        /// </summary>
        public override IEnumerator Post() {

            _postComplete = false;
            _errorWasThrown = false;
            _errorMessage = string.Empty;

            Debug.Log("CreateSubscription.Post() - Posting to " + _url);

            // Each key is added once, because Hashtable.Add throws on a repeated key and that
            // throw would happen outside the try below.
            Hashtable ht = new Hashtable();
            ht.Add("action", "CreateSubscription");
            ht.Add("SessionId", _sessionId);
            ht.Add("SessionToken", _sessionToken);
            ht.Add("Id", _subId);
            ht.Add("FolderId", _folderId);
            ht.Add("Name", _name);
            ht.Add("IsOpen", _isOpen);
            ht.Add("NumSeats", _numSeats);
            ht.Add("ExpirationDateTime", _expirationDateTime);
            ht.Add("UpdateDateTime", _updateDateTime);

            var data = GetData(ht);
            // The form text is sent as UTF-8 bytes, so non-ASCII names keep their characters.
            var encodedData = Encoding.UTF8.GetBytes(data);

            WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

            while (!serviceRequest.isDone) {
                _downloadProgress = serviceRequest.progress;
                yield return null;
            }

            // A transport error sets _errorWasThrown and stops the coroutine. _postComplete stays
            // false and _caSubscription keeps its earlier value.
            if (serviceRequest.error != null) {
                _errorWasThrown = true;
                _errorMessage = serviceRequest.error;
                Debug.Log("CreateSubscription.Post() - WWW failed: " + serviceRequest.error);
                yield break;
            }

            Debug.Log(serviceRequest.text);

            try {
                _caSubscription = LitJson.JsonMapper.ToObject<CASubscription>(serviceRequest.text);

                // Status 0 is success. For any other value the post still completes, and
                // _errorMessage receives the service's message while _errorWasThrown stays false.
                if (_caSubscription.Status == 0) {
                    Debug.Log("CreateSubscription.Post() - Successfully created subscription with CA Web Service");
                } else {
                    _errorMessage = _caSubscription.Message;
                    Debug.Log(string.Format("CreateSubscription.Post() - Status {0}: {1}", _caSubscription.Status, _caSubscription.Message));
                }

                _postComplete = true;
            } catch (Exception e) {

                _errorMessage = "CreateSubscription.Post() - Exception occurred.\n";
                _errorMessage += e.Message;
                if (e.InnerException != null)
                    _errorMessage += "\n" + e.InnerException.Message;

                Debug.Log(_errorMessage);
                _errorWasThrown = true;
            }
        }
    }
}
