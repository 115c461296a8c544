/*
 * Loads asset bundles for a model collection. Pressing Space in Update starts a coroutine that
 * asks the download manager for the texture bundle and both LOD bundles, then waits frame by frame
 * until each has a result. LoadThisModel separately reads a bundle file from disk, builds an
 * AssetBundle from its bytes and loads every asset in it, logging progress, asset names and
 * elapsed times.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using PelteTo;

public class LoadCollection : MonoBehaviour {
    public string textureBundleName;
    public string LOD1Bundle;
    public string LOD2Bundle;

    bool smTexturesLoaded;
    bool lod1Loaded;
    bool load2Loaded;

    void Update () {
        
        if (Input.GetKeyUp(KeyCode.Space)) {
            List<string> requestBundles = new List<string>();
            requestBundles.Add(textureBundleName);
            requestBundles.Add(LOD1Bundle);
            requestBundles.Add(LOD2Bundle);
            StartCoroutine(LoadModelsWWW(requestBundles));
        }
    }

    IEnumerator LoadModelsWWW(List<string> bundlesToLoad) {

        foreach (string bundleName in bundlesToLoad) {
            PelteTo.DownloadManager.use.StartDownload(bundleName);
        }

        bool bundleSucceed = false;

        do {
            bundleSucceed = true;
            foreach (string bundleName in bundlesToLoad) {
                if (PelteTo.DownloadManager.use.GetWWW(bundleName) == null) {
                    bundleSucceed = false;
                } 
            }
            yield return null;

        } while (!bundleSucceed);


        yield return null;

    }


    public IEnumerator LoadThisModel(string modelPath, string modelName, string pass) {
        yield return null;
        float lastTime = Time.realtimeSinceStartup;

        // A missing file logs the message and the path and ends the coroutine before any WWW is
        // created.
        if (!File.Exists(modelPath)) {
            Debug.Log("File cannot be found");
            Debug.Log(modelPath);
            yield break;
        }

        string url = "file://" + modelPath;

        WWW www = new WWW(url);
        yield return www;

        byte[] decryptedData = www.bytes;  

        AssetBundleCreateRequest bundle = AssetBundle.LoadFromMemoryAsync(decryptedData);
        yield return null;
        while (!bundle.isDone) {
            Debug.Log(bundle.progress);
            yield return null;
        }
        Debug.Log(Time.realtimeSinceStartup - lastTime);
        lastTime = Time.realtimeSinceStartup;
        yield return null;

        UnityEngine.Object[] objs = bundle.assetBundle.LoadAllAssets();
        foreach (UnityEngine.Object o in objs) {
            Debug.Log(o.name);
        }
        Debug.Log(Time.realtimeSinceStartup-lastTime);
        lastTime = Time.realtimeSinceStartup;
    }
}
