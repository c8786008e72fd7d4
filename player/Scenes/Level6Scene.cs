/*
 * Registers the dance level and its prefabs: the tap prompt, its particle, four rating tips, the
 * game-over popup and the map tip popup. The scene builds the progress bar, six target anchors and
 * the parents that prompts are spawned into. The game-over buttons carry preload kits whose paths
 * keep a "{0}" slot.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 6, dance: the dancer loops poses while tap prompts pop up at the target positions; 30 hits fill the
/// bar and open the game-over popup. Also the prompt, tip and game-over prefabs, and the map tip popup.
/// </summary>
public static class Level6Scene
{
	public static void Register()
	{
		EngineLoop.RegisterScene("SceneLevel6", Level6);
		Resources.RegisterPrefab("Level6/TapBtn", TapBtn);
		Resources.RegisterPrefab("Level6/TapParticle", () => Build.Rect("TapParticle", null).gameObject.AddComponent<Particle2DUGUI>().gameObject);
		// The foreach variable is new on each pass, so each registered lambda builds its own tip.
		foreach (string tip in new[] { "Good", "Cool", "Perfect", "Miss" })
		{
			Resources.RegisterPrefab("Level6/Tip/" + tip, () => Build.Rect(tip, null, 0, 0, 200, 80, "Level6/TipArt/" + tip).gameObject);
		}
		Resources.RegisterPrefab("GameOverCanvas", GameOver);
		Resources.RegisterPrefab("TipToMap", TipToMap);
	}

	static void Level6()
	{
		Build.Camera();
		RectTransform canvas = Build.Canvas("Level6Canvas");
		SceneLevel6Manager manager = Common.Manager<SceneLevel6Manager>("SceneLevel6Manager", canvas);
		Level6CanvasController level = Common.Canvas<Level6CanvasController>(canvas, manager, false);
		manager._canvasController = level;

		// Created with no parent, so the view stays in world space and off the canvas.
		Transform root = new GameObject("Level6View").transform;
		Level6ViewController view = level._viewController = root.gameObject.AddComponent<Level6ViewController>();
		view._view = Build.Go("View", root).transform;
		view._modelParent = Build.Go("Models", view._view).transform;

		level._pBar = Build.Rect("PBar", canvas, 0, 440, 500, 60, "Level6/pbar_bg");
		// The fill starts empty, at fillAmount 0.
		level._progressBar = Build.Image(Build.Rect("Fill", level._pBar, 0, 0, 480, 40, "Level6/pbar_fill"));
		level._progressBar.fillAmount = 0;

		RectTransform dance = Build.Rect("Dance", canvas);
		level._targetPosParent = Build.Rect("TargetPos", dance);
		// Flat x,y pairs; i steps by 2, so i = 0 gives Pos1 at (60, 250) and i = 10 gives Pos6 at
		// (270, -280).
		float[] xy = { 60, 250, 260, 200, 100, 20, 280, -60, 80, -230, 270, -280 };
		for (int i = 0; i < xy.Length; i += 2)
		{
			Build.Rect("Pos" + (i / 2 + 1), level._targetPosParent, xy[i], xy[i + 1]);
		}
		// Made after TargetPos under the same parent, so prompts draw above the anchors.
		level._tapBtnParent = Build.Rect("TapBtns", dance);
		Build.Rect("Tip", dance);

		level._doneParticle = Build.Add<ParticleSystem>("DoneParticle", canvas);
		level._doneSound = Build.Clip("Level6/Sound/done");
		Common.MapButton(manager, level, canvas);
	}

	/// <summary>A prompt: a tap plays its particle (SetTap) and its tap clip, whose end event is OnTap.</summary>
	static GameObject TapBtn()
	{
		RectTransform rt = Build.Rect("TapBtn", null, 0, 0, 120, 120, "");
		DanceTapBtn btn = rt.gameObject.AddComponent<DanceTapBtn>();
		btn._tapParticlePrefab = Resources.Load<GameObject>("Level6/TapParticle");
		Animator animator = rt.gameObject.AddComponent<Animator>();
		// A single 0.4 s "tap" clip whose event at its very end calls OnTap.
		animator.runtimeAnimatorController.animationClips = new[] { new AnimationClip
		{
			name = "tap", length = 0.4f, events = new[] { new AnimationEvent { time = 0.4f, functionName = "OnTap" } }
		} };
		// This expects an Image already on the rect; GetComponent returns null otherwise. With
		// raycastTarget on, the Button gets taps.
		rt.GetComponent<Image>().raycastTarget = true;
		Button button = rt.gameObject.AddComponent<Button>();
		// Listeners run in order: SetTap first, then the clip starts.
		button.onClick.AddListener(btn.SetTap);
		button.onClick.AddListener(() => animator.Play("tap"));
		return rt.gameObject;
	}

	static GameObject GameOver()
	{
		RectTransform popup;
		GameOverController over = Common.Popup<GameOverController>("GameOverCanvas", out popup);
		// Three buttons stacked 120 apart, at y 110, -10 and -130.
		over._arrayBtnPreloadKit = new[]
		{
			Kit(Build.Button("BtnMatch", popup, 0, 110, 360, 100, "", over.OnClickToMatch), "match"),
			Kit(Build.Button("BtnMap", popup, 0, -10, 360, 100, "", over.OnClickToMap), "map"),
			Kit(Build.Button("BtnChange", popup, 0, -130, 360, 100, "", over.OnClickToChange), "change"),
		};
		return over.gameObject;
	}

	static ResPreloadKit Kit(RectTransform btn, string name)
	{
		ResPreloadKit kit = btn.gameObject.AddComponent<ResPreloadKit>();
		// Only the file name is filled here; the "{0}" segment stays in the path, for example
		// "Level6/GameOver/{0}/match.png".
		kit._asset = new ResManager.Asset("Level6/GameOver/{0}/" + name + ".png");
		return kit;
	}

	static GameObject TipToMap()
	{
		RectTransform popup;
		TipToMapController tip = Common.Popup<TipToMapController>("TipToMap", out popup);
		// "No" just closes the popup.
		Common.YesNo(popup, tip.OnClickYes, tip.Close);
		return tip.gameObject;
	}
}
