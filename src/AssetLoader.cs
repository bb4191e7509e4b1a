using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Loads resources up front so they are in memory when need.
/// While sync loading could be used, we elect to use async to assists in loading of assets at time of loading
/// a new scene or a performance hot zone.
/// </summary>
public class AssetLoader : MonoBehaviour {
    public Action<AssetLoader, Dictionary<string, UnityEngine.Object>> AssetsLoadedEvent;

    private string[] m_assetPaths;
    private List<ResourceRequest> m_loadRequests = new List<ResourceRequest>();

    /// <summary>
    /// Uses resources load to get assets in. This uses Resources.Load which loads the assets in a synchronous manner.
    /// </summary>
    /// <param name="assetPaths">List of asset paths to load in. These are from Resources folder.</param>
    /// <returns></returns>
    public static Dictionary<string, UnityEngine.Object> Load(params string[] assetPaths)
    {
        // Duplicate paths collapse into one key, and a path with no resource maps to null.
        var assets = new Dictionary<string, UnityEngine.Object>(assetPaths.Length);
        for (int i = 0; i < assetPaths.Length; i++)
        {
            assets[assetPaths[i]] = Resources.Load(assetPaths[i]);
        }

        return assets;
    }

    /// <summary>
    /// Thanks to LoadAsync, this loads in the assets up front so they're already in memory when required later on. 
    /// </summary>
    /// <param name="assetPaths">List of asset paths to load, these are from Resources folder.</param>
    public void LoadAsync(params string[] assetPaths) {
        // Paths and requests must stay index-aligned, because SendAssets pairs them by position.
        m_assetPaths = assetPaths;
        for (int i = 0; i < assetPaths.Length; i++) {
            // store reference to load request for later usage.
            var loadRequest = Resources.LoadAsync(m_assetPaths[i]);
            m_loadRequests.Add(loadRequest);
        }

        // Completion is polled by a coroutine instead of blocking the frame.
        StartCoroutine(CheckProgress());
    }

    /// <summary>
    /// Checks progress of the asset loading.
    /// </summary>
    /// <returns>Returns coroutine enumerator, and will call SendAssets once all loaded and destroys self.</returns>
    private IEnumerator CheckProgress() {

        // are all the assets loaded in?
        bool isAllLoaded = m_loadRequests.Count == 0;
        // Each frame the inner loop stops at the first unfinished request; with no requests the
        // loop is skipped in the same frame.
        while (!isAllLoaded) {
            foreach (var loadRequest in m_loadRequests) {
                isAllLoaded = loadRequest.isDone;
                if (!isAllLoaded)
                    break;
            }
            // we got out of the loop for one loadRequest failing, so lets call again
            if (!isAllLoaded)
                yield return null;
        }

        // Assets are sent before this object is destroyed, so handlers receive a live sender.
        SendAssets();

        // Destroy after sending the assets.
        Destroy(gameObject);
    }

    /// <summary>
    /// Sends the loaded assets to the reciever, failing all else, it logs an error indicating it wasn't received.
    /// </summary>
    private void SendAssets() {

        var loadedAssets = new Dictionary<string, UnityEngine.Object>(m_assetPaths.Length);
        for (int i = 0; i < m_assetPaths.Length; i++) {
            // Entry i takes request i's asset; for a duplicate path the later request's result
            // wins.
            loadedAssets[m_assetPaths[i]] = m_loadRequests[i].asset;
        }
        
        // With no subscriber the loaded assets are dropped, and only an error is logged.
        if (AssetsLoadedEvent != null) {
            AssetsLoadedEvent(this, loadedAssets);
        } else {
            Debug.LogError(string.Format("{0} just loaded {1} assets but nothing retrieved them. Make sure something is handling it.", gameObject, m_assetPaths.Length));
        }
    }
}
