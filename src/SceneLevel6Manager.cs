/*
 * Level 6 scene flow on top of GameSceneManager: UI buttons stay hidden through loading and the
 * intro story, music follows the chosen role, and play starts four seconds after the model
 * finishes initializing. Leaving raises the passed-level record to at least 6 and returns to the
 * map.
 */
using UnityEngine;
using DG.Tweening;

public class SceneLevel6Manager : GameSceneManager 
{
	[Space(10)]
	public Level6CanvasController _canvasController;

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
        //播放声音
        if(GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            AudioManager.Instance.PlayBgMusic("BgMusic/Ballet/1", true);
        }
        else
        {
            AudioManager.Instance.PlayBgMusic("BgMusic/Hiphop/2", true);
        }

        bool showBanner = false;
        EnterModule(GameManager.ScreenName("level6"), showBanner);

        //显示模拟横幅广告
        ShowSimulateBanner();

        //播放关卡故事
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

        //等待动画后开始游戏
        _canvasController.InitModel(() =>{
            // The four second wait starts only inside the canvas's model callback, so the buttons
            // appear and the game starts after that delay.
            Sequence animSeq = DOTween.Sequence();
            animSeq.AppendInterval(4);
            animSeq.AppendCallback(() =>{
                _canvasController.SetUIBtnShow(true);
                _canvasController.StartGame();
            });
        });
    }

    protected override void ToNextScene()
    {
        // Values up to 6 become 6 and higher ones are kept; e.g. 3 becomes 6, 7 stays 7.
        if(GameManager.Instance.RolePassedLevelIndex <=6)
        {
            GameManager.Instance.RolePassedLevelIndex = 6;
        }

        Loading loader = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loader._nextSceneName = "SceneMap";
    }
}
