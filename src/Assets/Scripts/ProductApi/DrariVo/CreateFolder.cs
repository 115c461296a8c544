/*
 * Asks the service to create one folder for a user and keeps the parsed folder reply. The
 * constructor captures the session values, the folder name, its visibility and the user id. Post
 * builds a form from them, sends it with Unity's WWW and waits frame by frame. It then maps the
 * JSON text to a CAFolder, which GetResponse returns. Post resets the shared outcome fields on
 * entry, so starting it again discards the previous outcome.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public class CreateFolder : DrariVoBase {

        private string _sessionId;
        private string _sessionToken;
        private string _folderName;
        private byte _isPublic;
        private int _userID;
        private CAFolder _caResponse;


        /// <summary>
        /// A null or empty url keeps the _url the base class already holds.
        /// </summary>
        public CreateFolder(string url, string sessionId, string sessionToken, string name, bool isPublic, int userID) {

            if (!string.IsNullOrEmpty(url)) {
                _url = url;
            }

            _sessionId = sessionId;
            _sessionToken = sessionToken;
            _folderName = name;
            // The flag is stored as a byte, 1 for true and 0 for false, and is sent in that form
            // under IsPublic.
            if (isPublic) { _isPublic = 1; } else { _isPublic = 0; }
            _userID = userID;

            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        public CAFolder GetResponse() {
            return _caResponse;
        }

        public override IEnumerator Post() {

            _postComplete = false;
            _errorWasThrown = false;
            _errorMessage = string.Empty;

            Debug.Log("CreateFolder.Post() - Posting to " + _url);

            Hashtable ht = new Hashtable();
            ht.Add("action", "CreateFolder");
            ht.Add("SessionId", _sessionId);
            ht.Add("SessionToken", _sessionToken);
            // Id is always sent as 0 and UpdateDateTime as an empty string. Only the user, name
            // and visibility come from the caller.
            ht.Add("Id", 0);
            ht.Add("UserId", _userID);
            ht.Add("Name", _folderName);
            ht.Add("IsPublic", _isPublic);
            ht.Add("UpdateDateTime", string.Empty);

            var data = GetData(ht);
            var encodedData = Encoding.UTF8.GetBytes(data);

            WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

            // The coroutine resumes once per frame until WWW reports done, and copies progress
            // into _downloadProgress each time.
            while (!serviceRequest.isDone) {
                _downloadProgress = serviceRequest.progress;
                yield return null;
            }

            // On a transport error, _postComplete stays false and GetResponse keeps its earlier
            // value, which is null on a fresh instance.
            if (serviceRequest.error != null) {
                _errorWasThrown = true;
                _errorMessage = serviceRequest.error;
                Debug.Log("CreateFolder.Post() - WWW failed: " + serviceRequest.error);
                yield break;
            }

            Debug.Log(serviceRequest.text);

            try {
                _caResponse = LitJson.JsonMapper.ToObject<CAFolder>(serviceRequest.text);

                // A nonzero Status is not treated as an exception: _postComplete becomes true,
                // _errorWasThrown stays false, and only _errorMessage carries the service message.
                if (_caResponse.Status == 0) {
                    Debug.Log("CreateFolder.Post() - Successfully created folder with CA Web Service");
                } else {
                    _errorMessage = _caResponse.Message;
                    Debug.Log(string.Format("CreateFolder.Post() - Status {0}: {1}", _caResponse.Status, _caResponse.Message));
                }

                _postComplete = true;
            } catch (Exception e) {

                _errorMessage = "CreateFolder.Post() - Exception occurred.\n";
                _errorMessage += e.Message;
                if (e.InnerException != null)
                    _errorMessage += "\n" + e.InnerException.Message;

                Debug.Log(_errorMessage);
                _errorWasThrown = true;
            }
        }
    }
}
