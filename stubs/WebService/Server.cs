// Stand-in for the hosts the program reaches over HTTP: a small server on 127.0.0.1 that gets every request as
// /<host>/<path>?<query> (the Player's PLAYER_WEB_SERVICE routing). A POST carrying an `action` form field goes to the
// account service (AccountService), whose e-mails (verification links) are log lines; S3's browser-form upload and
// multi-object delete store under FOLDER/<host>/<bucket>/; a GET of a verification link (…?action=VerifyEmail&Code=…)
// verifies its account, any other GET serves the file FOLDER/<host>/<path> (maintenance status, manifests, session
// files, update feed, home links, S3 objects), as does any other POST (a page answering a form). Anything else is 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace WebService
{
    public class Server
    {
        HttpListener listener;
        Thread thread;
        AccountService accounts;

        /// <summary>Where one line a request goes (null: nowhere).</summary>
        public TextWriter log;
        public string folder { get; private set; }
        public int port { get; private set; }

        public void Start(int port, string folder)
        {
            this.port = port;
            this.folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(this.folder);
            accounts = new AccountService(Path.Combine(this.folder, AccountService.DataFolder));
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "WebService" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            thread.Join(5000);
            listener = null;
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e)
                {
                    Log("500 " + e.Message);
                    try { Answer(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
                }
            }
        }

        void Log(string line)
        {
            TextWriter w = log;
            if (w != null) lock (w) w.WriteLine("[WebService] " + line);
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string[] path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            if (request.HttpMethod == "POST")
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                Dictionary<string, Part> form = Multipart.Parse(request.ContentType, body);
                string fields = string.Join(" ", form.Where(p => p.Key != "action").Select(p => p.Key + "=" + (Regex.IsMatch(p.Key, "Password|Token|Secret", RegexOptions.IgnoreCase) ? "***" : p.Value.text)));
                if (form.ContainsKey("action"))
                {
                    string action = form["action"].text;
                    string link = "http://127.0.0.1:" + port + request.Url.AbsolutePath + "?action=VerifyEmail&Code=";
                    string json = accounts.Handle(action, form.ToDictionary(p => p.Key, p => p.Value.text),
                        (email, code) => Log("e-mail to " + email + ": verify the address at " + link + code));
                    Log("POST " + request.Url.AbsolutePath + " action=" + action + " " + fields + " -> " + json.Substring(0, json.IndexOf(",\"Message\"", StringComparison.Ordinal) + 1) + "…}");
                    Answer(context.Response, 200, "application/json", Encoding.UTF8.GetBytes(json));
                    return;
                }
                if (path.Length >= 2 && request.Url.Query.TrimStart('?').Split('&').Contains("delete"))
                {
                    S3Delete(context, path, body);
                    return;
                }
                if (path.Length >= 2 && form.ContainsKey("key") && form.ContainsKey("file"))
                {
                    S3Upload(context, path, form);
                    return;
                }
                string page = FileAt(path);
                if (page != null && File.Exists(page))
                {
                    Log("POST " + request.Url.AbsolutePath + " " + fields + " -> 200");
                    Answer(context.Response, 200, ContentType(page), File.ReadAllBytes(page));
                    return;
                }
                NotFound(context, "POST");
                return;
            }
            if (request.HttpMethod == "GET" && request.QueryString["action"] == "VerifyEmail")
            {
                bool verified = accounts.Verify(request.QueryString["Code"]);
                Log("GET " + request.Url.AbsolutePath + " action=VerifyEmail -> " + (verified ? 200 : 404));
                Answer(context.Response, verified ? 200 : 404, "text/plain; charset=utf-8",
                    Encoding.UTF8.GetBytes(verified ? "Your e-mail address is verified: you can sign in." : "This verification link is not valid."));
                return;
            }
            if (request.HttpMethod == "GET")
            {
                string file = FileAt(path);
                if (file != null && File.Exists(file))
                {
                    Log("GET " + request.Url.AbsolutePath + " -> 200");
                    Answer(context.Response, 200, ContentType(file), File.ReadAllBytes(file));
                    return;
                }
            }
            NotFound(context, request.HttpMethod);
        }

        /// <summary>FOLDER/<host>/<path>, or null for a path that leaves FOLDER or reaches the service's own data.</summary>
        string FileAt(IEnumerable<string> parts)
        {
            string[] p = parts.ToArray();
            if (p.Length == 0 || p[0] == AccountService.DataFolder || p.Any(s => s == ".." || s == "." || s.Contains('\\') || s.Contains('/'))) return null;
            return Path.Combine(new[] { folder }.Concat(p).ToArray());
        }

        /// <summary>S3's browser-form POST to /<host>/<bucket>/: the `key` field names the object, the `file` part holds it.</summary>
        void S3Upload(HttpListenerContext context, string[] path, Dictionary<string, Part> form)
        {
            // Only the AWSAccessKeyId field is checked here, unlike S3, whose browser-form upload
            // with an access key also needs a policy and a signature that match the secret key,
            // and rejects the request otherwise.
            if (!accounts.KnowsAccessKey(form.ContainsKey("AWSAccessKeyId") ? form["AWSAccessKeyId"].text : null))
            {
                S3Error(context, 403, "InvalidAccessKeyId", "The AWS Access Key Id you provided does not exist in our records.");
                return;
            }
            string file = FileAt(path.Take(2).Concat(form["key"].text.Split('/')));
            // Keys with '.', '..' or backslash segments are refused with 400 here, while S3 stores
            // any such key as a plain name.
            if (file == null)
            {
                S3Error(context, 400, "InvalidArgument", "Invalid object key.");
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, form["file"].bytes);
            Log("POST " + context.Request.Url.AbsolutePath + " stored " + form["key"].text);
            Answer(context.Response, 204, "text/plain", new byte[0]);
        }

        /// <summary>S3's multi-object delete: POST /<host>/<bucket>/?delete with <Key> elements; answers 200 with what it deleted.</summary>
        void S3Delete(HttpListenerContext context, string[] path, byte[] body)
        {
            string authorization = context.Request.Headers["Authorization"] ?? "";
            // Only the access key id before the colon is read and the signature after it is not
            // checked, unlike S3, which refuses a mismatched signature with SignatureDoesNotMatch;
            // an AWS4-HMAC-SHA256 header also fails this pattern and gets 403 here, though S3
            // accepts it.
            Match signer = Regex.Match(authorization, @"^AWS ([^:]+):");
            if (!signer.Success || !accounts.KnowsAccessKey(signer.Groups[1].Value))
            {
                S3Error(context, 403, "InvalidAccessKeyId", "The AWS Access Key Id you provided does not exist in our records.");
                return;
            }
            string request = Encoding.UTF8.GetString(body);
            bool quiet = request.Contains("<Quiet>true</Quiet>");
            var result = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><DeleteResult>");
            foreach (Match m in Regex.Matches(request, "<Key>(.*?)</Key>"))
            {
                string key = WebUtility.HtmlDecode(m.Groups[1].Value);
                string file = FileAt(path.Take(2).Concat(key.Split('/')));
                if (file != null && File.Exists(file)) File.Delete(file);
                Log("POST " + context.Request.Url.AbsolutePath + " deleted " + key);
                if (!quiet) result.Append("<Deleted><Key>" + SecurityElement.Escape(key) + "</Key></Deleted>");
            }
            result.Append("</DeleteResult>");
            Answer(context.Response, 200, "application/xml", Encoding.UTF8.GetBytes(result.ToString()));
        }

        void NotFound(HttpListenerContext context, string method)
        {
            Log(method + " " + context.Request.Url.AbsolutePath + " -> 404");
            S3Error(context, 404, "NoSuchKey", "The specified key does not exist.");
        }

        static void S3Error(HttpListenerContext context, int status, string code, string message)
        {
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>" + code + "</Code><Message>" + message + "</Message></Error>";
            Answer(context.Response, status, "application/xml", Encoding.UTF8.GetBytes(xml));
        }

        static void Answer(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            if (body.Length > 0) response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json": return "application/json";
                case ".xml": return "application/xml";
                case ".txt": case ".csv": return "text/plain; charset=utf-8";
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                default: return "application/octet-stream";
            }
        }
    }
}
