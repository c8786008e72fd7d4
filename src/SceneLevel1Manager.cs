/*
 * Runs the level 1 scene. Init sets up the canvas with its UI buttons hidden. Once the loading
 * screen is removed, background music is chosen by role, the module is entered, and the banner and
 * intro story are shown. Starting the intro story starts the game at once. The game plays the
 * enter effect after 0.1 s and shows the buttons and tool bench after 2 s.
 */
using UnityEngine;
using CallbackType;
using DG.Tweening;

public class SceneLevel1Manager : GameSceneManager
{
    [Space]
    public Level1CanvasController _canvasController;

    static CallbackV fo;

    protected override void Init()
    {
        _canvasController.Init();
        _canvasController.SetUIBtnShow(false);
    }

    protected override void OnLoadingRemoved()
    {
        string bgMusicUrl;
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            // Ballet plays track 3 from the Ballet folder; every other role plays track 1 from the
            // Hiphop folder.
            bgMusicUrl = string.Format("BgMusic/Ballet/{0}", 3);
        }
        else
        {
            bgMusicUrl = string.Format("BgMusic/Hiphop/{0}", 1);
        }
        AudioManager.Instance.PlayBgMusic(bgMusicUrl);


        EnterModule(GameManager.ScreenName("level1"));

        ShowSimulateBanner();
        ShowIntroStory();
    }

    


    protected override void StartIntroStory()
    {
        base.StartIntroStory();
        StartGame();
    }

    protected override void StartGame()
    {
        base.StartGame();

        StartCoroutine(PlayOnEnterEffectByDelay(0.1f));

        Sequence s = DOTween.Sequence();
        s.AppendInterval(2f);
        s.AppendCallback(()=>{
            _canvasController.SetUIBtnShow(true);
            _canvasController.ShowToolBench(delegate {
                
            });

        });
    }



    protected override void ToNextScene()
    {
        // This only raises the passed-level index to 1, never lowers it: 0 becomes 1 and 3 stays
        // 3.
        if (GameManager.Instance.RolePassedLevelIndex <= 1)
        {
            GameManager.Instance.RolePassedLevelIndex = 1;
        }

        // 跳地图
        Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        // The loading prefab reads this name to load the map scene next.
        loading._nextSceneName = "SceneMap";
    }

}
