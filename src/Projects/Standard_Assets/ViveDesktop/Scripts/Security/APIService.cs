/*
 * Base of the account service calls. A subclass's Init calls AttachTestScript, adds fields with
 * AddFormData and calls Post, which starts DoPost on this component. DoPost either takes a canned
 * error from an editor test script or posts the form through the nested Request to the URL that
 * APIModel.use.service picks. A transport error, unreadable JSON or a null parse becomes a T with
 * Status -1. OnComplete is raised next, then OnSuccess if Status is 0 or OnFail otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace VELLANEX.Security
{
    /// <summary>
    /// Base of the account service calls: the subclass adds its form data and posts it;
    /// the JSON reply is parsed into T and handed out through OnComplete, then OnSuccess or OnFail.
    /// </summary>
    public class APIService<T> : MonoBehaviour where T : APIData_Base
    {
        /// <summary>
        /// Raised first, whatever the outcome.
        /// </summary>
        public event Action<T, APIService<T>> OnComplete;
        public event Action<T, APIService<T>> OnSuccess;
        public event Action<T, APIService<T>> OnFail;

        private string _actionName = string.Empty;

        /// <summary>
        /// Never cleared here, so a second Init on the same component overwrites the earlier keys
        /// and keeps any others.
        /// </summary>
        private Hashtable _formData = new Hashtable();

        private APIServiceTest _testScript;

        private string serviceURL
        {
            get
            {
                // Only AWS is mapped; any other value yields an empty URL, which is then posted to
                // as is.
                switch (APIModel.use.service)
                {
                    case APIModel.Service.AWS:
                        return PelteTo.PathManager.use.awsServiceURL;
                    default:
                        return string.Empty;
                }
            }
        }

        protected void AddFormData(string key, string value)
        {
            // Indexer assignment, so setting the same key twice keeps the last value rather than
            // throwing.
            _formData[key] = value;
        }

        protected void AttachTestScript(string actionName)
        {
            _actionName = actionName;

            // The lookup is consulted only in the editor, and _testScript is assigned nowhere
            // else, so outside the editor the real post always runs.
            if (Application.isEditor && APIServiceTest.testLookup.ContainsKey(actionName))
            {
                _testScript = APIServiceTest.testLookup[actionName];
            }
        }

        protected void Post()
        {
            StartCoroutine(DoPost());
        }

        private IEnumerator DoPost()
        {
            T response;

            // A test script that does not throw leaves the real post in place.
            if (_testScript != null && _testScript.ThrowsError())
            {
                // Yields one frame first, so the events fire after Post has returned rather than
                // inside the Init call.
                yield return null;

                response = Activator.CreateInstance<T>();
                // Only Status and Message are filled; the other fields of T keep their defaults.
                _testScript.GetErrorStatusAndMessage(out response.Status, out response.Message);

                if (SecurityController_Desktop.use.verbose)
                {
                    Debug.Log(string.Format("[APIService] {0} skipped by its test script. Status: {1}, Message: {2}", _actionName, response.Status, response.Message));
                }
            }
            else
            {
                string url = serviceURL;

                if (SecurityController_Desktop.use.verbose)
                {
                    Debug.Log(string.Format("[APIService] Posting {0} to {1}", _actionName, url));
                }

                Request request = new Request(url, _formData);
                // Waits for the nested coroutine to finish before reading its flags and text.
                yield return StartCoroutine(request.Post());

                // A transport error becomes Status -1 with the WWW error text, which sends it to
                // OnFail.
                if (request.ErrorWasThrown)
                {
                    response = Activator.CreateInstance<T>();
                    response.Status = -1;
                    response.Message = request.ErrorMessage;
                }
                else
                {
                    try
                    {
                        // JsonUtility leaves fields that are absent from the JSON at their
                        // defaults, so a reply without Status reads as 0, i.e. success.
                        response = JsonUtility.FromJson<T>(request.responseText);
                        if (response == null)
                        {
                            // A null result goes through the same catch as malformed JSON and gets
                            // Status -1.
                            throw new Exception("Empty response");
                        }
                    }
                    catch (Exception e)
                    {
                        response = Activator.CreateInstance<T>();
                        response.Status = -1;
                        response.Message = "Could not read the service response: " + e.Message;
                    }
                }

                if (SecurityController_Desktop.use.verbose)
                {
                    Debug.Log(string.Format("[APIService] {0} response. Status: {1}, Message: {2}", _actionName, response.Status, response.Message));
                }
            }

            if (OnComplete != null)
            {
                OnComplete(response, this);
            }

            // Only Status 0 counts as success; any other value, including the -1 set above, goes
            // to OnFail.
            if (response.Status == 0)
            {
                if (OnSuccess != null)
                {
                    OnSuccess(response, this);
                }
            }
            else
            {
                if (OnFail != null)
                {
                    OnFail(response, this);
                }
            }
        }

        /// <summary>The multipart POST itself, built by DrariVoBase like the other account service requests.</summary>
        private class Request : DrariVo.DrariVoBase
        {
            /// <summary>
            /// The owning service's form Hashtable itself, as assigned in the constructor.
            /// </summary>
            private Hashtable _postData;

            private string _responseText;

            public string responseText
            {
                get { return _responseText; }
            }

            public Request(string url, Hashtable postData)
            {
                _url = url;
                _postData = postData;
                // Headers start empty, and none are added here.
                _htHeaders = new Dictionary<string, string>();
            }

            public override IEnumerator Post()
            {
                // Resets the result fields so this Request reports the outcome of this Post alone.
                _postComplete = false;
                _errorWasThrown = false;
                _errorMessage = string.Empty;

                // GetData from DrariVoBase turns the form table into a string, which is sent as
                // UTF-8 bytes.
                var data = GetData(_postData);
                var encodedData = Encoding.UTF8.GetBytes(data);

                WWW serviceRequest = new WWW(_url, encodedData, _htHeaders);

                // Polls once per frame and copies the progress into _downloadProgress.
                while (!serviceRequest.isDone)
                {
                    _downloadProgress = serviceRequest.progress;
                    yield return null;
                }

                // On error _responseText is left as it was and _postComplete stays false; DoPost
                // checks ErrorWasThrown before it reads the text.
                if (serviceRequest.error != null)
                {
                    _errorWasThrown = true;
                    _errorMessage = serviceRequest.error;
                    yield break;
                }

                _responseText = serviceRequest.text;
                _postComplete = true;
            }
        }
    }
}
