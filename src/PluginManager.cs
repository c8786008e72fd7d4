/*
 * Lazily creates one PluginManager on a new GameObject that survives scene loads, and passes calls
 * on: RateUs opens the store's review page, LogScreen sends a screen name to analytics, and
 * ShowBanner and HideBanner show and hide the ad banner.
 */
using UnityEngine;
using Plugins;

/// <summary>
/// The game's way to the store review page, the ad banner and the analytics screens.
/// </summary>
public class PluginManager : MonoBehaviour
{
    #region Instance

    private static PluginManager _instance;

    public static PluginManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PluginManager>();
            }
            return _instance;
        }
    }

    #endregion

    public int showBannerSceneIdx;

    public void RateUs()
    {
        StoreService.Instance.OpenReviewPage();
    }

    public void LogScreen(string screenName)
    {
        AnalyticsService.LogScreen(screenName);
    }

    public void ShowBanner()
    {
        AdsService.ShowBanner();
    }

    public void HideBanner()
    {
        AdsService.HideBanner();
    }
}
