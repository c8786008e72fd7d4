/*
 * Drives the opening scene. It enters the story module, shows the intro story and, when that
 * starts, begins the game and the model intro, then opens the SceneMap loader.
 */
using UnityEngine;

public class SceneOpeningManager : GameSceneManager 
{
	[Space]
	public OpeningCanvasController _canvasController;

	protected override void Init()
	{
		_canvasController.Init();
	}

	protected override void OnLoadingRemoved()
	{
		EnterModule(GameManager.ScreenName("noncore_story"), false);
		ShowIntroStory();
	}

	/// <summary>
	/// Starting the intro story also starts the game.
	/// </summary>
	protected override void StartIntroStory()
	{
		base.StartIntroStory();

		StartGame();
	}

	protected override void StartGame()
	{
		base.StartGame();

		StartCoroutine(PlayOnEnterEffectByDelay(0.1f));

	    // UI buttons appear once all three models are initialized, while the intro sequence is
	    // still playing.
	    _canvasController.ShowModel(() =>
	        {
	            _canvasController.SetUIBtnShow(true);
	        });
	}

	protected override void ToNextScene()
	{
		// The loader prefab is given the next scene's name and handles the switch itself.
		Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
		loading._nextSceneName = "SceneMap";
	}
}
