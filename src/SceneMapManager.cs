/*
 * Map scene flow: records the scene the player came from, shows the map models right after the
 * intro story, then shows UI buttons and plays a voice line chosen by that earlier scene.
 */
using UnityEngine;
using DG.Tweening;

public class SceneMapManager : GameSceneManager 
{
	/// <summary>
	/// 场景内容
	/// </summary>
	[Space(10)]
	public MapCanvasController _canvasController;

	[Space(10)]
	public AudioClip _voFirstToMap;
    public AudioClip _voLevel6ToMap;

	private LockManager.SCENE_TYPE _lastSceneType;

    protected override void Init()
    {
		// Read in Init, before the canvas initializes, and used later to choose the voice line.
		_lastSceneType = GameManager.Instance.LastSceneType;
		_canvasController.Init();
        _canvasController.SetUIBtnShow(false);
    }

    protected override void OnLoadingRemoved()
    {
		bool showBanner = true;
		//购买过全部解锁或去广告，不显示广告栏
		if(LockManager.Instance.IsFullUnlocked() || LockManager.Instance.IsNoAdsUnlocked())
		{
			showBanner = false;
		}

		EnterModule(GameManager.ScreenName("map"), showBanner);

        //显示模拟横幅广告
        ShowSimulateBanner();

        //播放关卡故事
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

		_canvasController.ShowModel(() =>{
            _canvasController.SetUIBtnShow(true);

			// Only arrivals from START or LEVEL_6 have a voice line; other scenes play none.
			if(_lastSceneType == LockManager.SCENE_TYPE.START)
			{
				AudioManager.Instance.PlaySoundEffect(_voFirstToMap);
			}
            else if(_lastSceneType == LockManager.SCENE_TYPE.LEVEL_6)
            {
                AudioManager.Instance.PlaySoundEffect(_voLevel6ToMap);
            }
		});

		if (GameManager.Instance._showRateUsOnMap) {
			// Cleared before use so the rate prompt opens once; it is called right away, not after
			// the models load.
			GameManager.Instance._showRateUsOnMap = false;
			_buttonManager.RateUsOnClick();
		}
    }

    protected override void CheckHideShop(GameObject[] arrayLockItem)
    {
		base.CheckHideShop(arrayLockItem);
    }
}
