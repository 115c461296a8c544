// Shared build-up of the start-up and viewer/editor tests: a small model in the CA scene, the scene's viewer/editor
// switch, the StreamingAssets folder, and a listener for notifications nothing in src observes.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public abstract class StartupScene : SceneTest
{
    /// <summary>Counts the notifications it was told to observe, keeping the last payload of each.</summary>
    public class Listener : MonoBehaviour
    {
        public readonly Dictionary<string, int> count = new Dictionary<string, int>();
        public readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public void Observe(params string[] names)
        {
            foreach (string n in names) NotificationCenter.DefaultCenter().AddObserver(this, n);
        }

        void Heard(Notification n)
        {
            int c;
            count.TryGetValue(n.name, out c);
            count[n.name] = c + 1;
            data[n.name] = n.data;
        }

        void LaunchTOC(Notification n) { Heard(n); }
        void SetActiveFrameList(Notification n) { Heard(n); }
        void OnApplicationQuitNotification(Notification n) { Heard(n); }

        public int Heard(string name) { int c; count.TryGetValue(name, out c); return c; }
    }

    protected Listener Listen(params string[] names)
    {
        var listener = new GameObject("Listener").AddComponent<Listener>();
        UnityEngine.Object.DontDestroyOnLoad(listener.gameObject);
        listener.Observe(names);
        return listener;
    }

    /// <summary>The model "Body" of the CA scene: one scene object per name.</summary>
    protected void Body(params string[] parts)
    {
        Run("add AnatomyRoot/Body AssetName", "set AnatomyRoot/Body AssetName.assetName Body");
        foreach (string part in parts) Run("new AnatomyRoot/Body/" + part, "add AnatomyRoot/Body/" + part + " SceneObject");
    }

    protected const string ModeSwitch = "UI Root/ModeSwitch";

    protected string ModeIcon { get { return Get<UISprite>("UI Root/ModeSwitch/Icon").spriteName; } }

    /// <summary>A file of the Player's StreamingAssets folder.</summary>
    protected string StreamingAsset(string name)
    {
        return Path.Combine(dataFolder, "Data", "StreamingAssets", name);
    }

    protected void WriteStreamingAsset(string name, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(StreamingAsset(name)));
        File.WriteAllText(StreamingAsset(name), text);
    }
}
