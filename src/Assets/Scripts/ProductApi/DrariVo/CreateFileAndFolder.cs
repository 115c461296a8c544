/*
 * Sends one request that creates a folder and a file together, and keeps the service's parsed
 * reply for the caller. The constructor stores the session values and the two objects. Post is a
 * coroutine that puts their fields into one form, sends it, yields each frame until the transfer
 * finishes, then maps the JSON reply. GetResponse stays null until a reply has been parsed.
 * Transport and parse failures set the error flag, while a nonzero Status leaves it clear.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public class CreateFileAndFolder : DrariVoBase {

        private CAFile _caFile;
        private CAFileAndFolder _caResponse;
        private CAFolder _caFolder;

        private string _sessionId;
        private string _sessionToken;
        private int _userId;


        /// <summary>
        /// A null or empty url leaves _url with the value the base class set. folder and file are
        /// not checked here; if either is null, Post throws when it reads that object's fields,
        /// before any request is sent.
        /// </summary>
        public CreateFileAndFolder(string url, string sessionId, string sessionToken, CAFolder folder, CAFile file) {

            if (!string.IsNullOrEmpty(url)) {
                _url = url;
            }

            _sessionId = sessionId;
            _sessionToken = sessionToken;
            _caFolder = folder;
            _caFile = file;

            // The header dictionary starts empty, so no extra headers are added to the request.
            _htHeaders = new System.Collections.Generic.Dictionary<string, string>();
        }

        public CAFileAndFolder GetResponse() {
            return _caResponse;
        }

        public override IEnumerator Post() {

            _postComplete = false;
            _errorWasThrown = false;
            _errorMessage = string.Empty;

            Debug.Log("CreateFileAndFolder.Post() - Posting to " + _url);

            // Folder and file timestamps use distinct keys, FolderUpdateDateTime and
            // FileUpdateDateTime, because Hashtable.Add throws on a duplicate key.
            Hashtable ht = new Hashtable();
            ht.Add("action", "CreateFileAndFolder");
            ht.Add("SessionId", _sessionId);
            ht.Add("SessionToken", _sessionToken);

            ht.Add("FolderId", _caFolder.Id);
            ht.Add("UserId", _caFolder.UserId);
            ht.Add("Name", _caFolder.Name);
            ht.Add("IsPublic", _caFolder.IsPublic);
            ht.Add("FolderUpdateDateTime", _caFolder.UpdateDateTime);

            ht.Add("FileId", _caFile.Id);
            ht.Add("Title", _caFile.Title);
            ht.Add("Description", _caFile.Description);
            ht.Add("Thumbnail", _caFile.Thumbnail);
            ht.Add("S3Name", _caFile.S3Name);
            ht.Add("FileUpdateDateTime", _caFile.UpdateDateTime);

            var data = GetData(ht);
            var encodedData = Encoding.UTF8.GetBytes(data);

            WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

            // Yielding null resumes this loop on the next frame, and _downloadProgress is updated
            // so a caller can poll it meanwhile.
            while (!serviceRequest.isDone) {
                _downloadProgress = serviceRequest.progress;
                yield return null;
            }

            // A transport error ends the coroutine with _postComplete still false and _caResponse
            // unchanged.
            if (serviceRequest.error != null) {
                _errorWasThrown = true;
                _errorMessage = serviceRequest.error;
                Debug.Log("CreateFileAndFolder.Post() - WWW failed: " + serviceRequest.error);
                yield break;
            }

            Debug.Log(serviceRequest.text);

            try {
                _caResponse = LitJson.JsonMapper.ToObject<CAFileAndFolder>(serviceRequest.text);

                // Status 0 means success. Any other status still counts as a completed post:
                // _errorWasThrown stays false and the service message goes to _errorMessage, so
                // callers must check Status as well.
                if (_caResponse.Status == 0) {
                    Debug.Log("CreateFileAndFolder.Post() - Successfully created file and folder with CA Web Service");
                } else {
                    _errorMessage = _caResponse.Message;
                    Debug.Log(string.Format("CreateFileAndFolder.Post() - Status {0}: {1}", _caResponse.Status, _caResponse.Message));
                }

                _postComplete = true;
            } catch (Exception e) {

                _errorMessage = "CreateFileAndFolder.Post() - Exception occurred.\n";
                _errorMessage += e.Message;
                if (e.InnerException != null)
                    _errorMessage += "\n" + e.InnerException.Message;

                Debug.Log(_errorMessage);
                _errorWasThrown = true;
            }
        }
    }
}
