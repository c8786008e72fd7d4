/*
 * Manages the home scene. Init prepares the canvas with its UI buttons hidden. When loading
 * finishes, the manager enters the home module, shows the banner unless full or no-ads unlock is
 * owned, shows a simulated banner and starts the intro story. StartGame plays the model intro,
 * shows the buttons when it ends, and after 1 s moves MoreGames to y 200 if ads are off or
 * everything is unlocked. CheckHideShop moves the bottom buttons down under the same condition,
 * and ToNextScene loads SceneOpening through the LoadingCustom prefab.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SceneHomeManager : GameSceneManager
{
    #region Serialize Fields

    [Space]
    public HomeCanvasController _canvasController;
    [Space]
    public RectTransform _leftBottomBtns;
    public RectTransform _rightBottomBtns;
    public RectTransform _btnMoreGames;

    #endregion

    #region Private Fields

    /// <summary>
    /// Becomes true at the end of StartGame's 1 s delay. Until then CheckHideShop leaves MoreGames
    /// alone and StartGame's callback moves it, so the button reaches y 200 whichever runs first.
    /// </summary>
    private bool _hasInitBtnMoreGamesPos = false;

    #endregion

    #region Abstract Inherit

    protected override void Init()
    {
        _canvasController.Init();
        _canvasController.SetUIBtnShow(false);

    }

    protected override void OnLoadingRemoved()
    {
        PluginManager.Instance.showBannerSceneIdx = 1;

        bool bannerStatus = true;
        // With full or no-ads unlock the module is entered without a banner.
        if (LockManager.Instance.IsFullUnlocked() || LockManager.Instance.IsNoAdsUnlocked())
        {
            bannerStatus = false;
        }
        EnterModule(GameManager.ScreenName("home"), bannerStatus);

        ShowSimulateBanner(); // 若无法请求到banner，用于可能存在的填充

        ShowIntroStory();
    }

    protected override void StartIntroStory()
    {
        // The intro story leads straight into StartGame.
        base.StartIntroStory();

        StartGame();
    }

    protected override void StartGame()
    {
        base.StartGame();

        StartCoroutine(PlayOnEnterEffectByDelay(0.1f));

        _canvasController.ShowModel(() =>
        {
            _canvasController.SetUIBtnShow(true);
        });

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1);
        sequence.AppendCallback(() =>
        {
            // 播放动画的过程中有可能会解除内购，此时需要重新刷新MoreGames的坐标
            if (LockManager.Instance.IsNoAdsUnlocked() || this._lockItemHandler.IsAllUnlock())
            {
                var v2 = _btnMoreGames.anchoredPosition;
                _btnMoreGames.anchoredPosition = new Vector2(v2.x, 200);
            }
            _hasInitBtnMoreGamesPos = true;
        });
    }

    protected override void ToNextScene()
    {
        Loading loading = GameObject.Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneOpening";
    }

    protected override void CheckHideShop(GameObject[] arrayLockItem)
    {
        base.CheckHideShop(arrayLockItem);

        if (LockManager.Instance.IsNoAdsUnlocked() || this._lockItemHandler.IsAllUnlock())
        {
            var tweenTargets = new RectTransform[] { 
                this._buttonManager._btnPrivacyPolicy, this._buttonManager._btnFacebook, this._buttonManager._btnMute, this._buttonManager._btnShop, this._buttonManager._btnRateUs
            };
            foreach (var item in tweenTargets)
            {
                // Each bottom button slides to y -110 over 0.5 s at linear speed.
                item.DOAnchorPosY(-110, 0.5f).SetEase(Ease.Linear);
            }
            if (_hasInitBtnMoreGamesPos)
            {
                var v2 = _btnMoreGames.anchoredPosition;
                _btnMoreGames.anchoredPosition = new Vector2(v2.x, 200);
            }

            this.HideSimulateBanner();
        }

        if (_lockItemHandler.IsAllUnlock())
        {
            // Mute's old position is copied to Facebook before Mute is moved to Shop's spot, so
            // swapping these two lines would put both buttons on Shop's position.
            _buttonManager._btnFacebook.anchoredPosition = _buttonManager._btnMute.anchoredPosition;
            _buttonManager._btnMute.anchoredPosition = _buttonManager._btnShop.anchoredPosition;
        }
    }


    #endregion

}
