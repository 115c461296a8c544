/*
 * Asks a web service to delete one file by id and records how the request ended. The constructor
 * stores the session credentials and file id, and Post, run as a Unity coroutine, sends them as a
 * form body built by the base class's GetData. It waits for the WWW request frame by frame, then
 * parses the JSON reply into an EvroNoBase. The outcome is left in the shared base fields
 * _postComplete, _errorWasThrown and _errorMessage, and the parsed reply is available through
 * GetResponse.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public class DeleteFile : DrariVoBase {

        private EvroNoBase _response;
        private int _fileId;
        private string _sessionId;
        private string _sessionToken;

        /// <summary>
        /// An empty or null url leaves the inherited _url in place. The header dictionary is empty,
        /// so the request carries no extra headers.
        /// </summary>
        public DeleteFile(string url, string sessionId, string sessionToken, int fileId) {

            if (!string.IsNullOrEmpty(url)) {
                _url = url;
            }

            _sessionId = sessionId;
            _sessionToken = sessionToken;
            _fileId = fileId;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        /// <summary>
        /// Returns null until Post has parsed a reply. It keeps the last parsed reply even after a
        /// later failure.
        /// </summary>
        public EvroNoBase GetResponse() {
            return _response;
        }

        public override IEnumerator Post() {

            // Resetting these first lets the same instance be posted again.
            _postComplete = false;
            _errorWasThrown = false;
            _errorMessage = string.Empty;

            Debug.Log("DeleteFile.Post() - Posting to " + _url);

            Hashtable ht = new Hashtable();
            ht.Add("action", "DeleteFile");
            ht.Add("SessionId", _sessionId);
            ht.Add("SessionToken", _sessionToken);
            ht.Add("Id", _fileId);

            var data = GetData(ht);
            var encodedData = Encoding.UTF8.GetBytes(data);

            WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

            // Yields once per frame and copies progress, so callers can poll _downloadProgress.
            while (!serviceRequest.isDone) {
                _downloadProgress = serviceRequest.progress;
                yield return null;
            }

            // On a transport error _postComplete stays false and no reply is parsed.
            if (serviceRequest.error != null) {
                _errorWasThrown = true;
                _errorMessage = serviceRequest.error;
                Debug.Log("DeleteFile.Post() - WWW failed: " + serviceRequest.error);
                yield break;
            }

            Debug.Log(serviceRequest.text);

            try {
                _response = LitJson.JsonMapper.ToObject<EvroNoBase>(serviceRequest.text);

                // A non-zero Status still sets _postComplete and leaves _errorWasThrown false.
                // Only _errorMessage and the reply show that the server refused the delete.
                if (_response.Status == 0) {
                    Debug.Log("DeleteFile.Post() - Successfully deleted file with CA Web Service");
                } else {
                    _errorMessage = _response.Message;
                    Debug.Log(string.Format("DeleteFile.Post() - Status {0}: {1}", _response.Status, _response.Message));
                }

                _postComplete = true;
            } catch (Exception e) {

                _errorMessage = "DeleteFile.Post() - Exception occurred.\n";
                _errorMessage += e.Message;
                if (e.InnerException != null)
                    _errorMessage += "\n" + e.InnerException.Message;

                Debug.Log(_errorMessage);
                _errorWasThrown = true;
            }
        }
    }
}
