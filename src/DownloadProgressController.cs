/*
 * The download part of the splash screen. DisplayProgress shows it and counts the asset bundles
 * that arrive, showing the count in the "ProgressLabel" part, and starts the loading messages again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DownloadProgressController : MonoBehaviour
{
    private const string OMK_PROGRESS = "Progress";
    private const string OMK_PROGRESS_LABEL = "ProgressLabel";

    /// <summary>
    /// The handler added to AssetBundlesController.OnSingleAssetBundleLoaded. It is null while not
    /// subscribed, so Unsubscribe knows whether there is anything to remove.
    /// </summary>
    private Action _onBundleLoaded;

    public bool IsDisplaying { get; private set; }
    public int BundlesLoaded { get; private set; }

    public void DisplayProgress()
    {
        gameObject.SetActive(true);
        IsDisplaying = true;
        // The count restarts at zero on every call, while an existing subscription is kept.
        BundlesLoaded = 0;
        SetPartActive(OMK_PROGRESS, true);
        RefreshLabel();
        LoadingProgressBar loading = GetComponent<LoadingProgressBar>();
        loading.FinishLabelChange();
        loading.StartDisplayingLoadingMessage();

        // Subscribes only once. A second DisplayProgress would otherwise add the handler again and
        // count each bundle twice.
        if (_onBundleLoaded == null)
        {
            _onBundleLoaded = HandleBundleLoaded;
            AssetBundlesController.OnSingleAssetBundleLoaded += _onBundleLoaded;
        }
    }

    private void HandleBundleLoaded()
    {
        BundlesLoaded++;
        RefreshLabel();
    }

    private void RefreshLabel()
    {
        // With no ObjectMap or no label under that key, the count still rises but is not shown.
        ObjectMap map = GetComponent<ObjectMap>();
        Text label = map != null ? map.Get<Text>(OMK_PROGRESS_LABEL) : null;
        if (label != null)
        {
            label.text = BundlesLoaded.ToString();
        }
    }

    private void SetPartActive(string key, bool active)
    {
        ObjectMap map = GetComponent<ObjectMap>();
        // A missing map or part leaves the screen unchanged.
        GameObject part = map != null ? map.Get(key) : null;
        if (part != null)
        {
            part.SetActive(active);
        }
    }

    private void Unsubscribe()
    {
        if (_onBundleLoaded != null)
        {
            AssetBundlesController.OnSingleAssetBundleLoaded -= _onBundleLoaded;
            _onBundleLoaded = null;
        }
    }

    /// <summary>
    /// The event is static, so the handler is removed here to stop it calling into a destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        Unsubscribe();
    }
}
