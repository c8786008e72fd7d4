/*
 * Sequences the dress-up scene. Before preloading, it has the canvas update its tool preload path,
 * and Init hides the UI buttons. When loading is removed, it plays a role-based background track
 * and starts the intro. StartGame plays the entry effect and, two seconds later, shows the buttons
 * and the tool bench. ToNextScene records level 2 as passed and loads the map.
 */
using UnityEngine;
using DG.Tweening;

public class SceneLevel2Manager : GameSceneManager
{
    [Space]
    public Level2CanvasController _canvasController;

	public override void ActionBeforePreload()
	{
		base.ActionBeforePreload();

        _canvasController.UpdateToolPreloadPath();
    }

	protected override void Init()
    {
        _canvasController.Init();
        _canvasController.SetUIBtnShow(false);
    }

	protected override void OnLoadingRemoved()
	{
        string bgMusicPath;
		// Ballet plays track 3 of its folder; every other role plays Hiphop track 1.
		if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
		{
            bgMusicPath = string.Format("BgMusic/Ballet/3");
		}
		else
		{
            bgMusicPath = string.Format("BgMusic/Hiphop/1");
        }
		AudioManager.Instance.PlayBgMusic(bgMusicPath);

        bool showBanner = false;
        EnterModule(GameManager.ScreenName("level2"), showBanner);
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

        // The buttons hidden in Init stay hidden until two seconds into the game.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(2);
        s.AppendCallback(() =>
        {
            _canvasController.SetUIBtnShow(true);
            _canvasController.ShowToolBench(() =>
            {
            });
        });
    }

    protected override void ToNextScene()
    {
        // Raises the passed level to 2 without lowering it: 1 becomes 2 while 3 stays 3.
        if (GameManager.Instance.RolePassedLevelIndex <= 2)
        {
            GameManager.Instance.RolePassedLevelIndex = 2;
        }

        Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneMap";
    }
}
