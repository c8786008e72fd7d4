/*
 * Sequences the stage-decoration scene: Init hides the UI buttons, and background music comes from
 * the saved stage music index. Half a second after the game starts, the canvas shows its buttons,
 * preloads the six role tracks and opens the tool bench. Leaving records level 3 as passed and
 * loads the map.
 */
using UnityEngine;
using DG.Tweening;

public class SceneLevel3Manager : GameSceneManager
{
    [Space]
    public Level3CanvasController _canvasController;

    public override void ActionBeforePreload()
    {
        base.ActionBeforePreload();
    }

    protected override void Init()
    {
        _canvasController.Init();
        _canvasController.SetUIBtnShow(false);
    }

    protected override void OnLoadingRemoved()
    {
        // Plays BgMusic/<role>/<StageMusicIndex>, so the track stored on GameManager is the one
        // heard on entry.
        AudioManager.Instance.PlayBgMusic(string.Format("BgMusic/{0}/{1}", GameManager.Instance.Role.ToString(), GameManager.Instance.StageMusicIndex));

        bool showBanner = false;
        EnterModule(GameManager.ScreenName("level3"), showBanner);
        ShowSimulateBanner();
        ShowIntroStory();
    }

    protected override void StartIntroStory()
    {
        base.StartIntroStory();

        CheckSceneLock(_canvasController.GetComponent<RectTransform>());
    }

    protected override void StartGame()
    {
        base.StartGame();

        StartCoroutine(PlayOnEnterEffectByDelay(0.1f));

        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.5f);
        s.AppendCallback(() =>
        {
            _canvasController.SetUIBtnShow(true);
            _canvasController.PreloadAllBgMusic();
            _canvasController.ShowToolBench(() =>
            {
            });
        });
    }

    protected override void ToNextScene()
    {
        // Raises the passed level to 3 without lowering a higher value.
        if (GameManager.Instance.RolePassedLevelIndex <= 3)
        {
            GameManager.Instance.RolePassedLevelIndex = 3;
        }

        Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneMap";
    }
}
