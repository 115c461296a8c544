// Stand-in for UnityEngine.WWW: real HTTP through one shared HttpClient in the background and file:// reads; the setting PLAYER_WEB_SERVICE sends every http(s) request to the web-service stand-in as /<host>/<path>?<query>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        /// <summary>The one setting: the base URL of the web-service stand-in, read at each request.</summary>
        public const string WebServiceSetting = "PLAYER_WEB_SERVICE";

        static readonly HttpClient client = new HttpClient();
        static readonly List<Task> inFlight = new List<Task>();

        readonly string requestUrl;
        volatile bool done;
        float downloadProgress;
        byte[] data;
        string failure;
        Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            string trimmed = (url ?? "").Trim();
            if (trimmed.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) ReadFile(trimmed);
            else if (trimmed.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || trimmed.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                string target = Route(trimmed);
                byte[] body = postData == null ? null : (byte[])postData.Clone();
                var sent = headers == null ? null : new Dictionary<string, string>(headers);
                lock (inFlight) inFlight.Add(Task.Run(() => Fetch(target, body, sent)));
            }
            else Finish(null, url + ": malformed URL");
        }

        /// <summary>Before a frame runs, the requests started earlier finish (up to ten seconds), so a request started
        /// in one frame is done in the next and runs are repeatable.</summary>
        internal static void AwaitRequests()
        {
            Task[] pending;
            lock (inFlight)
            {
                pending = inFlight.ToArray();
                inFlight.Clear();
            }
            // A request still running after ten seconds goes back on the list and is awaited again
            // before the next frame, so a slow response stays pending across frames rather than
            // blocking the run for good.
            if (pending.Length > 0 && !Task.WaitAll(pending, 10000))
                lock (inFlight) foreach (Task t in pending) if (!t.IsCompleted) inFlight.Add(t);
        }

        /// <summary>With PLAYER_WEB_SERVICE set, http://host/path?q becomes SERVICE/host/path?q.</summary>
        internal static string Route(string url)
        {
            string service = Environment.GetEnvironmentVariable(WebServiceSetting);
            if (string.IsNullOrWhiteSpace(service)) return url;
            return service.Trim().TrimEnd('/') + "/" + url.Substring(url.IndexOf("://", StringComparison.Ordinal) + 3);
        }

        void ReadFile(string url)
        {
            // file://C:/x, file:///C:/x, file:///home/x and "file:///" + "/home/x" all name the same kind of path.
            string path = url.Substring(5).TrimStart('/');
            if (!(path.Length > 1 && path[1] == ':')) path = "/" + path;
            if (!File.Exists(path) && File.Exists(Uri.UnescapeDataString(path))) path = Uri.UnescapeDataString(path);
            try { Finish(File.ReadAllBytes(path), null); }
            catch (Exception e) { Finish(null, "Couldn't open file " + path + " (" + e.Message + ")"); }
        }

        async Task Fetch(string target, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            byte[] body = null;
            string error = null;
            var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (requestHeaders != null)
                        foreach (var pair in requestHeaders)
                        {
                            if (request.Content != null && pair.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            {
                                request.Content.Headers.Remove(pair.Key);
                                request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                            }
                            else request.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                        }

                    using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                    {
                        received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (var h in response.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (var h in response.Content.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);

                        long length = response.Content.Headers.ContentLength ?? -1;
                        var buffer = new MemoryStream();
                        using (Stream stream = await response.Content.ReadAsStreamAsync())
                        {
                            var chunk = new byte[81920];
                            int n;
                            while ((n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                if (length > 0) downloadProgress = Math.Min(1f, (float)buffer.Length / length);
                            }
                        }
                        body = buffer.ToArray();
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            headers = received;
            Finish(body, error);
        }

        void Finish(byte[] body, string error)
        {
            data = body;
            failure = error;
            downloadProgress = 1f;
            done = true;
        }

        public override bool keepWaiting { get { return !done; } }

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : downloadProgress; } }
        public string error { get { return done ? failure : null; } }
        public string url { get { return requestUrl; } }

        public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }

        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        /// <summary>A new texture holding the downloaded image.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

        /// <summary>A clip read from the downloaded WAV data.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            var clip = new AudioClip();
            clip.name = Path.GetFileNameWithoutExtension(requestUrl ?? "");
            clip.data = bytes;
            clip.ReadWav();
            return clip;
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }
}
