// Stand-in for the web server's form reading: the multipart/form-data bodies the program posts (DrariVoBase.GetData, the S3 form upload) and URL-encoded ones (wwwAddNewUser).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace WebService
{
    /// <summary>One form field: its bytes, and as text.</summary>
    public class Part
    {
        public byte[] bytes;
        public string fileName;
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public static class Multipart
    {
        /// <summary>The fields of a multipart/form-data or URL-encoded body by name; none for any other body.</summary>
        public static Dictionary<string, Part> Parse(string contentType, byte[] body)
        {
            var fields = new Dictionary<string, Part>();
            if ((contentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                NameValueCollection pairs = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                foreach (string name in pairs.AllKeys) if (name != null) fields[name] = new Part { bytes = Encoding.UTF8.GetBytes(pairs[name]) };
                return fields;
            }
            Match b = Regex.Match(contentType ?? "", "multipart/form-data;.*boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            if (!b.Success) return fields;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + b.Groups[1].Value.Trim());
            int at = IndexOf(body, delimiter, 0);
            while (at >= 0)
            {
                int start = at + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                if (start < body.Length && body[start] == '\r') start++;
                if (start < body.Length && body[start] == '\n') start++;
                int next = IndexOf(body, delimiter, start);
                if (next < 0) break;
                int end = next;
                if (end > start && body[end - 1] == '\n') end--;
                if (end > start && body[end - 1] == '\r') end--;
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headersEnd >= 0 && headersEnd <= end)
                {
                    string headers = Encoding.UTF8.GetString(body, start, headersEnd - start);
                    Match name = Regex.Match(headers, ";\\s*name=\"?([^\";\r\n]*)\"?");
                    Match file = Regex.Match(headers, ";\\s*filename=\"?([^\";\r\n]*)\"?");
                    int from = Math.Min(headersEnd + 4, end);
                    var part = new Part { bytes = new byte[end - from], fileName = file.Success ? file.Groups[1].Value : null };
                    Array.Copy(body, from, part.bytes, 0, part.bytes.Length);
                    if (name.Success) fields[name.Groups[1].Value] = part;
                }
                at = next;
            }
            return fields;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
