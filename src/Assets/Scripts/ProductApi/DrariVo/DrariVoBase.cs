/*
 * Holds the shared state and form encoding for the service calls in this namespace. A subclass's
 * Post fills a Hashtable, passes it to GetData, and sends the returned text with the headers
 * GetData has set. Post resets the status fields, updates DownloadProgress while it waits, and
 * leaves the outcome in ErrorWasThrown, ErrorMessage and PostComplete for the caller to poll.
 */
using CAS3Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DrariVo {
    public abstract class DrariVoBase {

        // AWS service url
        // For production use
        protected string _url = "https://accounts.service-host.example/services/service.php";

        protected float _downloadProgress;
        protected string _errorMessage;
        protected bool _errorWasThrown;
        protected bool _postComplete;

        protected AWSSession _awsSession;
        protected Dictionary<string, string> _htHeaders;

        public float DownloadProgress {
            get {
                return _downloadProgress;
            }
        }

        public string ErrorMessage {
            get {
                return _errorMessage;
            }
        }

        public bool ErrorWasThrown {
            get {
                return _errorWasThrown;
            }
        }

        public bool PostComplete {
            get {
                return _postComplete;
            }
        }

        public abstract IEnumerator Post();

        /// <summary>
        /// Builds a multipart/form-data body from the table and adds the matching Content-Type
        /// header. Dictionary.Add throws if that header is already present, so this can run only
        /// once per headers dictionary.
        /// </summary>
        protected string GetData(Hashtable postData) {

            // need the next code for so we can easily parse the data form the server side
            var crlf = "----------";
            // The boundary is ten dashes plus the current tick count in hex; ticks of 255 would
            // give ----------ff.
            var boundary = crlf + DateTime.Now.Ticks.ToString("x");
            var reqContentType = "multipart/form-data; boundary=" + boundary;

            var newLine = System.Environment.NewLine;
            // Forces CRLF line ends. A Unix \n becomes \r\n, and a Windows \r\n is kept as it is.
            if (!newLine.StartsWith("\r")) {
                newLine = "\r" + newLine;
            }

            var beginBoundary = "--" + boundary + newLine;
            var endBoundary = newLine + "--" + boundary + "--" + newLine;

            var dataStr = new StringBuilder();
            var iCount = 0;
            // Fields are written in Hashtable enumeration order, not insertion order. Each value
            // is written through ToString, so a bool gives True or False and a null value gives an
            // empty body.
            foreach (var key in postData.Keys) {

                dataStr.Append(beginBoundary);
                dataStr.AppendFormat("Content-Disposition: form-data; name=\"{0}\"{1}{2}", key, newLine, newLine);
                dataStr.Append(postData[key]);
                iCount++;
                // Only the fields before the last get a trailing newline, because endBoundary
                // already begins with one. Two fields a and b give --B, a's part, newline, --B,
                // b's part, newline, --B--.
                if (iCount < postData.Count) {
                    dataStr.Append(newLine);
                }
            }
            dataStr.Append(endBoundary);

            if (_htHeaders == null) {
                _htHeaders = new Dictionary<string, string>();
            }

            _htHeaders.Add("Content-Type", reqContentType);

            return dataStr.ToString();
        }
    }
}
