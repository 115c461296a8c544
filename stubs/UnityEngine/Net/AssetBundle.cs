// Stand-in for UnityEngine.AssetBundle and its requests: no real bundles; the host may register the assets a bundle's bytes hold, other bytes give a bundle with no assets (missing art).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, Object[]> registered = new Dictionary<string, Object[]>();

        readonly Object[] assets;
        Object placeholder;

        AssetBundle(string name, Object[] assets)
        {
            this.name = name;
            this.assets = assets;
        }

        static string Key(byte[] data) { return Convert.ToHexString(SHA256.HashData(data)); }

        /// <summary>The host's hook: a bundle loaded from exactly these bytes holds these assets (GameObjects become prefab assets).</summary>
        public static void Register(byte[] data, params Object[] assets)
        {
            foreach (GameObject go in assets.OfType<GameObject>())
            {
                go.SetActive(false);
                go.keepOnLoad = true;
                go.isPrefabAsset = true;
                if (go.transform.parent != null) go.transform.SetParent(null, false);
            }
            registered[Key(data)] = assets.ToArray();
        }

        /// <summary>Done at once; empty bytes give no bundle, as unreadable data does in Unity.</summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var request = new AssetBundleCreateRequest { isDone = true };
            if (binary == null || binary.Length == 0)
            {
                Debug.LogError("Failed to read data for the AssetBundle.");
                return request;
            }
            string key = Key(binary);
            Object[] found;
            request.assetBundle = registered.TryGetValue(key, out found)
                ? new AssetBundle(found.Length > 0 ? found[0].name : "bundle-" + key.Substring(0, 8), found)
                : new AssetBundle("bundle-" + key.Substring(0, 8), new Object[0]);
            return request;
        }

        /// <summary>The first asset; a blank placeholder GameObject named after the bundle when it holds none.</summary>
        public Object mainAsset
        {
            get
            {
                if (assets.Length > 0) return assets[0];
                if (placeholder == null)
                {
                    var go = new GameObject(name);
                    go.SetActive(false);
                    go.keepOnLoad = true;
                    go.isPrefabAsset = true;
                    placeholder = go;
                }
                return placeholder;
            }
        }

        public Object[] LoadAllAssets() { return assets.ToArray(); }

        public Object[] LoadAllAssets(Type type) { return assets.Where(type.IsInstanceOfType).ToArray(); }

        /// <summary>Frees the bundle; what was loaded from it stays (the host's registration keeps the assets for the next load).</summary>
        public void Unload(bool unloadAllLoadedObjects) { Destroy(this); }

        /// <summary>The assets of that name; missing art comes out as a blank placeholder GameObject of that name.</summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object[] hits = assets.Where(a => a.name == name && type.IsInstanceOfType(a)).ToArray();
            if (hits.Length == 0 && type.IsAssignableFrom(typeof(GameObject)))
            {
                var go = new GameObject(name);
                go.SetActive(false);
                go.keepOnLoad = true;
                go.isPrefabAsset = true;
                hits = new Object[] { go };
            }
            return new AssetBundleRequest { isDone = true, asset = hits.FirstOrDefault(), allAssets = hits };
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; } = new Object[0];
    }
}
