// The base of the widget and dev-tool tests that reach the web: the web-service stand-in (WebServiceTest) with the
// files its GETs serve, published under its folder as FOLDER/<host>/<path>.
using System.IO;

public abstract class WebContentTest : WebServiceTest
{
    /// <summary>Puts a file where the stand-in serves http://HOST/PATH (hostPath is "HOST/PATH").</summary>
    protected void Publish(string hostPath, byte[] content)
    {
        string file = Path.Combine(service.folder, hostPath);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, content);
    }

    protected void Publish(string hostPath, string text) { Publish(hostPath, System.Text.Encoding.UTF8.GetBytes(text)); }

    protected void Unpublish(string hostPath) { File.Delete(Path.Combine(service.folder, hostPath)); }
}
