using UnityEngine;
using Plugins;

/// <summary>
/// What the player has bought, read from the store, and the request to buy the full unlock.
/// </summary>
public class LockManager : MonoBehaviour
{
    public enum SCENE_TYPE
    {
        START,
        MAP,
        LEVEL_1,
        LEVEL_2,
        LEVEL_3,
        LEVEL_5,
        LEVEL_6,
    }

    public const string PRODUCT_FULL_UNLOCK = "full_unlock";
    public const string PRODUCT_NO_ADS = "no_ads";

    #region Instance

    private static LockManager _instance;

    public static LockManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("LockManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<LockManager>();
            }
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// The scenes before the map (launch, home, opening) are all START.
    /// </summary>
    public static SCENE_TYPE GetSceneType(string sceneName)
    {
        switch (sceneName)
        {
            case "SceneMap": return SCENE_TYPE.MAP;
            case "SceneLevel1": return SCENE_TYPE.LEVEL_1;
            case "SceneLevel2": return SCENE_TYPE.LEVEL_2;
            case "SceneLevel3": return SCENE_TYPE.LEVEL_3;
            case "SceneLevel5": return SCENE_TYPE.LEVEL_5;
            case "SceneLevel6": return SCENE_TYPE.LEVEL_6;
            default: return SCENE_TYPE.START;
        }
    }

    public bool IsFullUnlocked()
    {
        return StoreService.Instance.IsPurchased(PRODUCT_FULL_UNLOCK);
    }

    public bool IsNoAdsUnlocked()
    {
        return StoreService.Instance.IsPurchased(PRODUCT_NO_ADS);
    }

    /// <summary>
    /// The network overlay shows while the store answers; the callback gets whether it was bought.
    /// </summary>
    public void BuyFullUnlock(CallbackType.CallbackB callback)
    {
        NetLoading.Show();
        StoreService.Instance.Purchase(PRODUCT_FULL_UNLOCK, (bool isSuccess) =>
        {
            NetLoading.Remove();
            if (null != callback)
            {
                callback(isSuccess);
            }
        });
    }
}
