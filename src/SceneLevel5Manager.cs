/*
 * Sets up and runs the level scene. Init prepares the canvas with its UI buttons hidden. Removing
 * the loading screen starts role-specific music and the intro story, and StartGame reveals the
 * buttons and the tool bench after three seconds. Finishing the level records progress and loads
 * the map scene.
 */
using UnityEngine;

using DG.Tweening;

public class SceneLevel5Manager : GameSceneManager
{
	[Space]
	public Level5CanvasController _canvasController;

	#region Entry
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
		string audioPath = "";
		if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
		{
			// Ballet uses track 5; every other role uses Hiphop track 1.
			audioPath = string.Format("BgMusic/Ballet/{0}", 5);
		}
		else
		{
			audioPath = string.Format("BgMusic/Hiphop/{0}", 1);
		}

		AudioManager.Instance.PlayBgMusic(audioPath, true);

		// enter
		bool showBanner = false;
		EnterModule(GameManager.ScreenName("level5"), showBanner);

		ShowSimulateBanner();
		ShowIntroStory();
	}
	#endregion

	#region Override
	protected override void StartIntroStory()
	{
		base.StartIntroStory();

		CheckSceneLock(_canvasController.GetComponent<RectTransform>());
	}

	protected override void StartGame()
	{
		base.StartGame();

		// tutor
		StartCoroutine(PlayOnEnterEffectByDelay(.1f)); // delay 

		// tool Task
		Sequence seq = DOTween.Sequence();
		// Waits 3 s before showing the UI buttons and the tool bench.
		seq.AppendInterval(3f);
		seq.AppendCallback(delegate {

			_canvasController.SetUIBtnShow(true);

			// do action
			_canvasController.ShowToolBench(delegate {

			});
		});
	}

	protected override void ToNextScene()
	{
		// Progress only moves up: 3 becomes 5, while 7 stays 7.
		if (GameManager.Instance.RolePassedLevelIndex <= 5)
        {
			GameManager.Instance.RolePassedLevelIndex = 5;
        }

		Loading loading = GameObject.Instantiate<Loading>(Resources.Load<Loading>("LoadingCustom"));
		// The spawned loading screen takes the next scene name from this field.
		loading._nextSceneName = "SceneMap";
	}
	#endregion
}
