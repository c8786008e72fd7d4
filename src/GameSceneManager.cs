using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scene managers: preloads, initialises the scene, removes the loading screen and
/// leads from the intro story to the game and on to the next scene.
/// </summary>
public abstract class GameSceneManager : MonoBehaviour
{
    #region Serialize Fields

    public ButtonManager _buttonManager;
    public LockItemHandler _lockItemHandler;
    public ResPreloadManager _preloadManager;
    public GameObject _simulateBanner;
    public GameObject _enterEffect;

    #endregion

    #region Entry

    void Start()
    {
        ActionBeforePreload();

        if (null != _preloadManager)
        {
            _preloadManager.StartPreload(OnPreloadDone);
        }
        else
        {
            OnPreloadDone();
        }
    }

    private void OnPreloadDone()
    {
        Init();

        List<GameObject> listLockItem = new List<GameObject>();
        foreach (LockItemKit kit in LockItemKit.AllKits)
        {
            listLockItem.Add(kit.gameObject);
        }
        CheckHideShop(listLockItem.ToArray());

        Loading.Remove();
        OnLoadingRemoved();
    }

    /// <summary>
    /// Runs before the scene's preload, e.g. to fill in role-dependent preload paths.
    /// </summary>
    public virtual void ActionBeforePreload()
    {
    }

    protected abstract void Init();

    protected abstract void OnLoadingRemoved();

    #endregion

    #region Flow

    public void ShowIntroStory()
    {
        StartIntroStory();
    }

    // Hooks for the scenes: the intro story, the game start and the way to the next scene.
    protected virtual void StartIntroStory()
    {
    }

    protected virtual void StartGame()
    {
    }

    protected virtual void ToNextScene()
    {
    }

    /// <summary>
    /// The Next and Play buttons.
    /// </summary>
    public void OnClickToNextScene()
    {
        ToNextScene();
    }

    protected void EnterModule(string screen, bool showBanner = true)
    {
        PluginManager.Instance.LogScreen(screen);

        if (showBanner && !IsAdsRemoved())
        {
            PluginManager.Instance.ShowBanner();
        }
        else
        {
            PluginManager.Instance.HideBanner();
        }
    }

    protected IEnumerator PlayOnEnterEffectByDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (null != _enterEffect)
        {
            _enterEffect.SetActive(true);
            ParticleSystem particle = _enterEffect.GetComponent<ParticleSystem>();
            if (null != particle)
            {
                particle.Play();
            }
        }
    }

    #endregion

    #region Lock / Banner

    private static bool IsAdsRemoved()
    {
        return LockManager.Instance.IsFullUnlocked() || LockManager.Instance.IsNoAdsUnlocked();
    }

    /// <summary>
    /// The placeholder banner, for when no ad fills the real one; hidden once ads are removed.
    /// </summary>
    protected void ShowSimulateBanner()
    {
        if (null != _simulateBanner)
        {
            _simulateBanner.SetActive(!IsAdsRemoved());
        }
    }

    protected void HideSimulateBanner()
    {
        if (null != _simulateBanner)
        {
            _simulateBanner.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the shop once everything that can be bought is bought.
    /// </summary>
    protected virtual void CheckHideShop(GameObject[] arrayLockItem)
    {
        if (null == _buttonManager || null == _buttonManager._btnShop || null == _lockItemHandler)
        {
            return;
        }

        if (_lockItemHandler.IsAllUnlock())
        {
            _buttonManager._btnShop.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The lock items under the canvas unlock if the full unlock is bought, then the game starts.
    /// </summary>
    protected void CheckSceneLock(RectTransform canvas)
    {
        LockItemKit[] arrayKit = canvas.GetComponentsInChildren<LockItemKit>(true);
        GameObject[] arrayLockItem = new GameObject[arrayKit.Length];
        for (int i = 0; i < arrayKit.Length; i++)
        {
            arrayKit[i].CheckUnlock();
            arrayLockItem[i] = arrayKit[i].gameObject;
        }

        CheckHideShop(arrayLockItem);

        StartGame();
    }

    #endregion
}
