/*
 * Registers two loading-screen prefabs, a network-loading overlay and the launch, home and opening
 * scenes. The loading screens are full-screen covers that take taps. Home lays out a dancer, the
 * title pieces, the play button and two corner groups for ButtonManager. Opening puts invisible
 * tap areas over the two dancer spots to pick a role.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The first scenes (launch, home, opening) and the loading screens.</summary>
public static class StartScenes
{
	public static void Register()
	{
		Resources.RegisterPrefab("LoadingDefault", () => LoadingScreen("LoadingDefault"));
		Resources.RegisterPrefab("LoadingCustom", () => LoadingScreen("LoadingCustom"));
		Resources.RegisterPrefab("NetLoading", NetLoadingOverlay);
		EngineLoop.RegisterScene("SceneLaunch", Launch);
		EngineLoop.RegisterScene("SceneHome", Home);
		EngineLoop.RegisterScene("SceneOpening", Opening);
	}

	static GameObject LoadingScreen(string name)
	{
		// The second argument is 100 here and 200 for the network overlay.
		RectTransform canvas = Build.Canvas(name, 100);
		// With raycastTarget on, the full-screen cover takes every tap meant for the UI behind it.
		Build.Rect("Cover", canvas, 0, 0, Screen.width, Screen.height, "UI/loading").GetComponent<Image>().raycastTarget = true;
		canvas.gameObject.AddComponent<Loading>();
		return canvas.gameObject;
	}

	static GameObject NetLoadingOverlay()
	{
		RectTransform canvas = Build.Canvas("NetLoading", 200);
		Common.Blocker(canvas).SetActive(true);
		Build.Rect("Spinner", canvas, 0, 0, 120, 120, "UI/net_loading");
		canvas.gameObject.AddComponent<NetLoading>();
		canvas.gameObject.AddComponent<Announce>();
		return canvas.gameObject;
	}

	static void Launch()
	{
		Build.Camera();
		// Launch has only a logo and its manager, built directly rather than through
		// Common.Manager.
		Build.Rect("Logo", Build.Canvas("LaunchCanvas"), 0, 0, 400, 400, "UI/logo");
		new GameObject("SceneLaunchManager").AddComponent<SceneLaunchManager>();
	}

	static void Home()
	{
		Build.Camera();
		RectTransform canvas = Build.Canvas("HomeCanvas");
		SceneHomeManager manager = Common.Manager<SceneHomeManager>("SceneHomeManager", canvas);
		HomeCanvasController home = Common.Canvas<HomeCanvasController>(canvas, manager, false);
		manager._canvasController = home;

		// A world-space dancer placed 2.5 units below the origin, with clips "1" and "huxi".
		UnityArmatureComponent dancer = Build.Add<UnityArmatureComponent>("Dancer", null);
		dancer.transform.localPosition = new Vector3(0, -2.5f, 0);
		dancer.AddAnimation("1", 2f);
		dancer.AddAnimation("huxi", 2f);
		home._anim = dancer;

		home._titleBg = Build.Rect("TitleBg", canvas, 0, 330, 600, 250, "UI/title_bg");
		home._titleBallet = Build.Rect("TitleBallet", canvas, -170, 330, 260, 120, "UI/title_ballet");
		home._titleHiphop = Build.Rect("TitleHiphop", canvas, 170, 330, 260, 120, "UI/title_hiphop");
		home._titleVS = Build.Rect("TitleVS", canvas, 0, 330, 100, 100, "UI/title_vs");
		// Play calls the manager directly, not a method on the home controller.
		home._btnPlay = Build.Button("BtnPlay", canvas, 0, -250, 220, 220, "UI/btn_play", manager.OnClickToNextScene);

		ButtonManager buttons = manager._buttonManager = manager.gameObject.AddComponent<ButtonManager>();
		// The same button layout as the map's top groups, lowered to y -380.
		manager._leftBottomBtns = Build.Rect("LeftBottom", canvas, -250, -380, 260, 100);
		manager._rightBottomBtns = Build.Rect("RightBottom", canvas, 250, -380, 260, 100);
		buttons._btnPrivacyPolicy = Build.Rect("BtnPrivacy", manager._leftBottomBtns, -80, 0, 80, 80, "UI/btn_privacy");
		buttons._btnFacebook = Build.Rect("BtnFacebook", manager._leftBottomBtns, 0, 0, 80, 80, "UI/btn_facebook");
		buttons._btnMute = Build.Rect("BtnMute", manager._leftBottomBtns, 80, 0, 80, 80, "UI/btn_mute");
		buttons._btnShop = Build.Rect("BtnShop", manager._rightBottomBtns, -40, 0, 80, 80, "UI/btn_shop");
		buttons._btnRateUs = Build.Button("BtnRateUs", manager._rightBottomBtns, 40, 0, 80, 80, "UI/btn_rateus", buttons.RateUsOnClick);
		// A plain rect; no click is wired here.
		manager._btnMoreGames = Build.Rect("BtnMoreGames", canvas, 300, 100, 100, 100, "UI/btn_moregames");
		home._arrayUIBtn = new[] { manager._leftBottomBtns.gameObject, manager._rightBottomBtns.gameObject };
	}

	static void Opening()
	{
		Build.Camera();
		RectTransform canvas = Build.Canvas("OpeningCanvas");
		SceneOpeningManager manager = Common.Manager<SceneOpeningManager>("SceneOpeningManager", canvas);
		OpeningCanvasController opening = Common.Canvas<OpeningCanvasController>(canvas, manager);
		manager._canvasController = opening;

		opening._modelParent = new GameObject("Models").transform;
		opening._mcVO = Build.Clip("Sound/VO/mc_story");
		opening._selectArea = Build.SpriteAt("SelectArea", null, 0, -10, "UI/select_area").transform;
		opening._tipBallet = Build.Rect("TipBallet", canvas, -300, 120, 160, 80, "UI/tip_ballet");
		opening._tipHiphop = Build.Rect("TipHiphop", canvas, 60, 120, 160, 80, "UI/tip_hiphop");
		// A fully transparent colour still takes taps, so these act as invisible hit areas over
		// the dancers.
		Build.Button("BtnBallet", canvas, -300, -250, 240, 420, "", opening.SelectBallet).GetComponent<Image>().color = new Color(1, 1, 1, 0);
		Build.Button("BtnHiphop", canvas, 60, -250, 240, 420, "", opening.SelectHiphop).GetComponent<Image>().color = new Color(1, 1, 1, 0);
		// Moved last among its siblings so it draws, and takes taps, above anything made after it
		// under the same parent.
		opening._btnNext.transform.SetAsLastSibling();
	}
}
