/*
 * Builds level 1 as a scene file would hold it, and registers the two dancer model prefabs and the
 * done mark. Level1 makes the canvas objects in an order that matters: the sidebar must exist
 * before any brush, because Paint adds each brush's list to it, and the eye bench comes after the
 * main bench so it draws over it. A bench tap focuses one part of the face under its cover and
 * opens a sidebar list. Choices are marked down on Level1Model and reported to MissionController;
 * the eye's three tools report through EyeMakeupController first. The model prefab's painters find
 * the level's canvas controller when they are built, so they can drive its paint progress bar.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Level 1, makeup: five bench tools unlocked in order, each tapped to open its sidebar list and focus its part
/// of the face under a cover; the eye tool's own bench (eyeshadow, eyebrow, eyelash). Also the dancers' makeup
/// prefabs and the shared done mark.
/// </summary>
public static class Level1Scene
{
	/// <summary>
	/// Prefix of Level1's UI sprite paths. Tool appends the parent's name and the tool's name to
	/// it, giving for example Level1/UI/BenchToolEye.
	/// </summary>
	const string UI = "Level1/UI/";
	// Where each part sits on the model (hair, eye, blusher, lip): the point its Focus brings to the mask's centre.
	static readonly float[] BalletParts = { -1.33f, 4.85f, -0.29f, 4.96f, -0.42f, 3.28f, 0.25f, 2.42f };
	/// <summary>
	/// Same layout as BalletParts, an x,y pair per part. Model reads p[0..1] for hair, p[2..3] for
	/// the eye (the eyebrow sits 0.45 higher), p[4..5] for blusher and p[6..7] for lip.
	/// </summary>
	static readonly float[] HiphopParts = { 0.94f, 1.69f, -0.19f, 4.87f, 0.13f, 3.13f, -0.42f, 2.19f };

	public static void Register()
	{
		EngineLoop.RegisterScene("SceneLevel1", Level1);
		// The mark is built with no parent, anchored at (45, 45) and 50 by 50.
		Resources.RegisterPrefab("MissionDoneMark", () => Build.Rect("MissionDoneMark", null, 45, 45, 50, 50, "UI/mission_done").gameObject);
		Resources.RegisterPrefab("Level1/Model/Ballet", () => Model("Ballet", new Vector3(0.53f, -0.94f, 0), BalletParts));
		Resources.RegisterPrefab("Level1/Model/Hiphop", () => Model("Hiphop", new Vector3(0, -0.78f, 0), HiphopParts));
	}

	static void Level1()
	{
		Build.Camera();
		RectTransform canvas = Build.Canvas("Level1Canvas");
		SceneLevel1Manager manager = Common.Manager<SceneLevel1Manager>("SceneLevel1Manager", canvas);
		// next is false, so Common.Canvas makes no BtnNext. The level builds its own further down,
		// wired to level.OnClickNext, and only OnAllDone goes to the manager's next-scene handler.
		Level1CanvasController level = manager._canvasController = Common.Canvas<Level1CanvasController>(canvas, manager, false);
		level.OnAllDone.AddListener(manager.OnClickToNextScene);
		Level1Model model = level._modelHandler = new GameObject("Level1Model").AddComponent<Level1Model>();
		// The model's parent is the Level1Model object's own transform, at the scene root.
		model._modelParent = model.transform;
		MissionController mission = level._missionController = Build.Rect("Mission", canvas, 60, 450, 420, 50, UI + "mission_bg").gameObject.AddComponent<MissionController>();
		mission._progress = Build.Image(Build.Rect("Progress", mission.transform, 0, 0, 400, 36, UI + "mission_fill"));
		// The bar starts empty. There are five tasks, one for each bench tool in tools below.
		mission._progress.fillAmount = 0;
		mission._totalMissionCount = 5;
		mission._missionDoneSound = Build.Clip("Level1/Sound/mission_done");
		GameObject particle = Build.Add<ParticleSystem>("ChangeParticle", canvas).gameObject;
		RectTransform bar = Build.Rect("Sidebar", canvas, 314, 0, 140, 560, UI + "sidebar");
		// The sidebar must be set up here, before the first Brush, because Paint adds its list
		// under level._sidebarController._bar.
		SidebarController sidebar = level._sidebarController = bar.gameObject.AddComponent<SidebarController>();
		sidebar._bar = bar;

		// Declared null so the eye cover's close handler can name it. The lambda reads eye only
		// when tapped, by which time it has been set below.
		EyeMakeupController eye = null;
		// Closing the hair, blusher or lip cover brings the bench back and checks whether the
		// level is done. Closing the eye cover hides the eye bench instead. Every close then
		// refocuses the whole model.
		model._coverHair = level._coverHair = Cover(level, "CoverHair", level.ShowToolBenchAndCheckDone);
		model._coverEyeMakeup = level._coverEyeMakeup = Cover(level, "CoverEye", () => eye.SetShowBenchBar(false));
		model._coverBlusher = level._coverBlusher = Cover(level, "CoverBlusher", level.ShowToolBenchAndCheckDone);
		model._coverLip = level._coverLip = Cover(level, "CoverLip", level.ShowToolBenchAndCheckDone);
		// The three painting brushes sit on their parts' covers; Brush places each at x + 1000 and
		// the given y.
		ToolEyebrow eyebrow = Brush<ToolEyebrow>(level._coverEyeMakeup, "Eyebrow", 190, -100, level);
		ToolBlusher blusher = Brush<ToolBlusher>(level._coverBlusher, "Blusher", 180, -186, level);
		ToolLip lip = Brush<ToolLip>(level._coverLip, "Lip", 170, -209, level);
		// A brush's tool tip animation stops as soon as that brush starts.
		eyebrow.Tool.OnToolStart.AddListener(eyebrow.StopToolTipAnim);
		blusher.Tool.OnToolStart.AddListener(blusher.StopToolTipAnim);
		lip.Tool.OnToolStart.AddListener(lip.StopToolTipAnim);
		level._toolBlusher = blusher.Tool;
		level._toolLip = lip.Tool;
		// The tip finger and the paint progress bar start hidden; Paint shows the bar while a
		// brush works.
		level._tipFinger = Build.Image(Build.Rect("TipFinger", canvas, 0, 0, 80, 80, UI + "finger"));
		level._tipFinger.gameObject.SetActive(false);
		level._paintProgress = Build.Rect("PaintProgress", canvas, 0, 370, 400, 40, UI + "paint_bg").gameObject;
		level._paintProgressBar = Build.Image(Build.Rect("Bar", level._paintProgress.transform, 0, 0, 380, 30, UI + "paint_fill"));
		level._paintProgress.SetActive(false);

		// The eye bench lies over the main bench while it is shown.
		RectTransform bench = Build.Rect("Bench", canvas, 0, -330, 768, 160, UI + "bench");
		RectTransform eyeBench = Build.Rect("EyeBench", canvas, 0, -330, 768, 160, UI + "bench");
		// Its image takes touches, so while the eye bench is shown, taps do not reach the main
		// bench under it.
		Build.Image(eyeBench).raycastTarget = true;
		// Moved last so the sidebar, made before both benches, draws over them and is hit first.
		bar.SetAsLastSibling();
		eye = level._eyeMakeupController = eyeBench.gameObject.AddComponent<EyeMakeupController>();
		eye._missionController = mission;
		eye._sidebarController = sidebar;
		eye._arrayToolBackground = new RectTransform[3];
		// Three slots at x -150, 0 and 150, the places of the eye tools below. Each slot starts
		// with its Select image turned off.
		for (int i = 0; i < 3; i++)
		{
			RectTransform bg = eye._arrayToolBackground[i] = Build.Rect("Bg" + i, eyeBench, 150 * i - 150, 0, 130, 130);
			Build.Rect("Normal", bg, 0, 0, 130, 130, UI + "tool_normal");
			Build.Rect("Select", bg, 0, 0, 130, 130, UI + "tool_select").GetComponent<Image>().enabled = false;
		}
		// Eyeshadow is made by Scribble and Paint directly, not by Brush, so it sits on the eye
		// bench rather than on a cover. Its click runs TriggerClickTool and then opens its sidebar
		// list.
		ToolEyeshadow eyeshadow = eye._toolEyeshadow = Paint<ToolEyeshadow>(Scribble("ToolEyeshadow", eyeBench, -150), "Eyeshadow", level);
		GameObject shadow = eyeshadow.gameObject;
		eyeshadow.Tool.OnToolClick.AddListener(eyeshadow.Tool.TriggerClickTool);
		eyeshadow.Tool.OnToolClick.AddListener(eye.ShowEyeshadowBar);
		// Order matters: indexes 1 and 2 are the tasks that eyebrow and eyelash report in the Task
		// calls below.
		eye._arrayToolObj = new[] { shadow, Tool("ToolEyebrow", eyeBench, 0, eye.ShowEyebrowBar), Tool("ToolEyelash", eyeBench, 150, eye.ShowEyelashBar) };
		eye._toolEyebrow = eyebrow.Tool;
		eye._benchController = Bench(eyeBench, eye._arrayToolObj);

		// Bench order is task order: tools[0..4] are passed to MissionDone by the listeners below.
		// Each tap also focuses its part, and ToolEye opens the eye bench.
		GameObject[] tools = level._arrayMissionObj = new[]
		{
			Tool("ToolHairStyle", bench, -280, level.ShowHairStyleSidebar, level.FocusModelHair),
			Tool("ToolHairColor", bench, -140, level.ShowHairColorSidebar, level.FocusModelHair),
			Tool("ToolEye", bench, 0, () => eye.SetShowBenchBar(true), level.FocusModelEye),
			Tool("ToolBlusher", bench, 140, level.ShowBlusherSidebar, level.FocusModelBlusher),
			Tool("ToolLip", bench, 280, level.ShowLipSidebar, level.FocusModelLip),
		};
		level._benchController = Bench(bench, tools);

		ToolHairStyle hairStyle = level._toolHairStyle = SpriteTool<ToolHairStyle>(bar, "HairStyle", "Level1/Hair/{0}/{1}/0.png", particle);
		ToolHairColor hairColor = level._toolHairColor = SpriteTool<ToolHairColor>(bar, "HairColor", "Level1/Hair/{0}/{1}/{2}.png", particle);
		BaseSpriteUpdateTool eyelash = eye._toolEyelash = SpriteTool<BaseSpriteUpdateTool>(bar, "Eyelash", "Level1/Eyelash/{0}/{1}.png", particle);
		// Collects every list under the bar, including the paint lists that Brush and Paint added
		// earlier, so it must run after all seven lists exist.
		sidebar._arrayBarItem = Enumerable.Range(0, bar.childCount).Select(i => (RectTransform)bar.GetChild(i)).ToArray();
		System.Func<string, RectTransform> list = name => (RectTransform)bar.Find(name);
		level._barItemHairStyle = list("HairStyle");
		level._barItemHairColor = list("HairColor");
		level._barItemBlusher = list("Blusher");
		level._barItemLip = list("Lip");
		eye._barItemEyeshadow = list("Eyeshadow");
		eye._barItemEyebrow = list("Eyebrow");
		eye._barItemEyelash = list("Eyelash");

		// A hair style choice is passed to the hair colour tool, which marks the hair index, and
		// both count as tasks. Eye tool choices go to EyeMakeupController, whose OnToolActionDone
		// counts the single ToolEye task.
		UnityAction<GameObject> done = mission.MissionDone;
		hairStyle.OnTriggerChangeDone.AddListener(hairColor.SetHairStyle);
		hairColor.OnTriggerChangeDone.AddListener(hairColor.SetHairColor);
		hairColor.OnUpdateHairIndex.AddListener(model.MarkDownHairIndex);
		hairStyle.OnTriggerChangeDone.AddListener(i => done(tools[0]));
		hairColor.OnTriggerChangeDone.AddListener(i => done(tools[1]));
		Task(eyeshadow.OnMarkIndex, model.MarkDownEyeshadowIndex, eye.ToolActionDone, shadow);
		Task(eyebrow.OnMarkIndex, model.MarkDownEyebrowIndex, eye.ToolActionDone, eye._arrayToolObj[1]);
		Task(eyelash.OnTriggerChangeDone, model.MarkDownEyelashIndex, eye.ToolActionDone, eye._arrayToolObj[2]);
		Task(blusher.OnMarkIndex, model.MarkDownBlusherIndex, done, tools[3]);
		Task(lip.OnMarkIndex, model.MarkDownLipIndex, done, tools[4]);
		eye.OnToolActionDone.AddListener(() => done(tools[2]));
		eye.OnFirstTip.AddListener(level.ShowTipEye);
		eye.OnHideTip.AddListener(level.HideTipFinger);
		eye.OnDone.AddListener(level.ShowToolBenchAndCheckDone);

		// Placed at (300, -150), above the bench.
		level._btnNext = Build.Button("BtnNext", canvas, 300, -150, 120, 120, "UI/btn_next", level.OnClickNext).gameObject;
		Common.MapButton(manager, level, canvas);
	}

	/// <summary>A cover over the scene while a part is focused: its mask (area and frame) and the button that closes it.</summary>
	static GameObject Cover(Level1CanvasController level, string name, UnityAction close)
	{
		// A full-screen rect with no image, so it takes no touch itself. Area and Frame start at
		// zero size inside a 100 by 100 Mask.
		RectTransform cover = Build.Rect(name, level.transform, 0, 0, Screen.width, Screen.height);
		RectTransform mask = Build.Rect("Mask", cover);
		Build.Rect("Area", mask, 0, 0, 0, 0, UI + "mask_area");
		Build.Rect("Frame", mask, 0, 0, 0, 0, UI + "mask_frame");
		// FocusModel is added after close, so it runs after close.
		Build.Button("BenchClose", cover, -300, -200, 100, 100, UI + "bench_close", close).GetComponent<Button>().onClick.AddListener(level.FocusModel);
		cover.gameObject.SetActive(false);
		return cover.gameObject;
	}

	static BenchController Bench(RectTransform bench, GameObject[] tools)
	{
		BenchController controller = bench.gameObject.AddComponent<BenchController>();
		controller._bench = bench;
		controller._arrayTool = System.Array.ConvertAll(tools, t => (RectTransform)t.transform);
		return controller;
	}

	/// <summary>A tool: a touch area over its icon; a bench tool's tap (which its lock forbids) calls its handlers.</summary>
	static GameObject Tool(string name, Transform parent, float x, params UnityAction[] onTap)
	{
		// The touch area carries an empty image that takes raycasts. Its Icon sprite path is UI +
		// parent name + tool name, for example Level1/UI/EyeBenchToolEyelash.
		RectTransform rt = Build.Rect(name, parent, x, 0, 120, 120, "");
		rt.GetComponent<Image>().raycastTarget = true;
		Build.Rect("Icon", rt, 0, 0, 100, 100, UI + parent.name + name);
		// Only tools given handlers get a Button and a LockItemKit; brushes built through Scribble
		// pass none.
		if (onTap.Length > 0)
		{
			System.Array.ForEach(onTap, rt.gameObject.AddComponent<Button>().onClick.AddListener);
			rt.gameObject.AddComponent<LockItemKit>();
		}
		return rt.gameObject;
	}

	/// <summary>A brush over its icon.</summary>
	static ScribbleTool Scribble(string name, Transform parent, float x)
	{
		GameObject go = Tool(name, parent, x);
		ScribbleTool brush = go.AddComponent<ScribbleTool>();
		brush._imageDefault = go.transform.Find("Icon").GetComponent<Image>();
		return brush;
	}

	/// <summary>A brush dragged over its paint area.</summary>
	static T Brush<T>(GameObject cover, string part, float x, float y, Level1CanvasController level) where T : BaseTexturePaintTool
	{
		// Tool puts the brush at y 0, so its anchored position is set again with the given y; both
		// placements use x + 1000.
		ScribbleTool brush = Scribble("Brush", cover.transform, x + 1000);
		((RectTransform)brush.transform).anchoredPosition = new Vector2(x + 1000, y);
		brush.gameObject.AddComponent<UGUIDrag>();
		brush._soundDragging = Build.Clip("Level1/Sound/brush");
		return Paint<T>(brush, part, level);
	}

	/// <summary>A brush's paint tool and its sidebar list; the paint progress bar shows while it paints.</summary>
	static T Paint<T>(ScribbleTool brush, string part, Level1CanvasController level) where T : BaseTexturePaintTool
	{
		brush.OnToolStart.AddListener(() => level.SetPaintProgressShow(true));
		brush.OnToolEnd.AddListener(() => level.SetPaintProgressShow(false));
		T tool = brush.gameObject.AddComponent<T>();
		// For part Lip this gives Level1/Paint/{0}/Lip/{1}.png, and Items fills the {0} with the
		// role for its icons.
		tool._formatImage = "Level1/Paint/{0}/" + part + "/{1}.png";
		// The list is made under the sidebar, so the sidebar must already exist.
		Items(Build.Rect(part, level._sidebarController._bar, 0, 0, 140, 560), tool.OnClickSidebarItem, tool._formatImage);
		return tool;
	}

	static T SpriteTool<T>(RectTransform bar, string name, string format, GameObject particle) where T : BaseSpriteUpdateTool
	{
		RectTransform list = Build.Rect(name, bar, 0, 0, 140, 560);
		T tool = list.gameObject.AddComponent<T>();
		tool._hasRoleCategory = true;
		tool._formatImage = format;
		tool._particleChange = particle;
		Items(list, tool.OnClickSidebarItem, format);
		return tool;
	}

	/// <summary>A sidebar list: the reset item (0) and two choices, each showing what it loads.</summary>
	static void Items(RectTransform list, UnityAction<int> pick, string format)
	{
		// The role fills {0}, and every later placeholder becomes {0}, so one number names an
		// item. With role R, Level1/Hair/{0}/{1}/{2}.png becomes Level1/Hair/R/{0}/{0}, and item 2
		// loads Level1/Hair/R/2/2. Extra arguments to string.Format are ignored.
		string icon = string.Format(format.Replace(".png", ""), GameManager.Instance.Role, "{0}", "{0}");
		for (int i = 0; i < 3; i++)
		{
			// Copied on each pass because the for variable is shared by every lambda; capturing i
			// directly would hand each item 3.
			int index = i;
			// Items sit at y 170, 0 and -170; item 0 shows the reset icon.
			Build.Button("Item" + i, list, 0, 170 - 170 * i, 120, 120, i == 0 ? UI + "reset" : string.Format(icon, i), () => pick(index));
		}
		list.gameObject.SetActive(false);
	}

	/// <summary>A tool's choice is marked down and its task done.</summary>
	static void Task(UnityEvent<int> change, UnityAction<int> mark, UnityAction<GameObject> done, GameObject task)
	{
		// mark is added first, so it runs before done.
		change.AddListener(mark);
		change.AddListener(i => done(task));
	}

	/// <summary>
	/// The 0.5 scale halves the part offsets in world space: the ballet hair point (-1.33, 4.85)
	/// ends up (-0.665, 2.425) from the model's position.
	/// </summary>
	static GameObject Model(string role, Vector3 pos, float[] p)
	{
		Transform model = new GameObject(role).transform;
		model.localPosition = pos;
		model.localScale = new Vector3(0.5f, 0.5f, 1);
		Build.SpriteAt("Body", model, 0, 3, "Level1/Model/" + role + "/body");
		// Part returns the deepest object, so Base goes under Hair/Color.
		Build.SpriteAt("Base", Part(model, p[0], p[1], "Hair", "Color"), 0, 0, "Level1/Hair/" + role + "/1/0");
		Painters(Part(model, p[2], p[3], "Eyeshadow", "Color"), "eyeshadow");
		Painters(Part(model, p[2], p[3] + 0.45f, "Eyebrow"), "eyebrow");
		// The eyelash pattern starts with no sprite and shares the eye point.
		Build.SpriteAt("Pattern", Part(model, p[2], p[3], "Eyelash"), 0, 0, null);
		Painters(Part(model, p[4], p[5], "Blusher", "Color"), "blusher");
		Painters(Part(model, p[6], p[7], "Lip", "Color"), "lip");
		return model.gameObject;
	}

	/// <summary>
	/// Creates names[0] at (x, y) under the model and each further name as a child of the previous
	/// one, then returns the deepest.
	/// </summary>
	static Transform Part(Transform model, float x, float y, params string[] names)
	{
		Transform t = Build.Go(names[0], model).transform;
		t.localPosition = new Vector3(x, y, 0);
		for (int i = 1; i < names.Length; i++)
		{
			t = Build.Go(names[i], t).transform;
		}
		return t;
	}

	/// <summary>A paint area's two layers; the stroke layer's checker reports to the level's paint progress bar.</summary>
	static void Painters(Transform parent, string area)
	{
		// Both layers' sprite renderers start disabled, and only the stroke layer gets a checker.
		Painter(parent, "MainPainter", area);
		PaintCompleteChecker checker = Painter(parent, "TempPainter", area).gameObject.AddComponent<PaintCompleteChecker>();
		// Found when the prefab is built, so the level's canvas controller must exist at that
		// moment; the listener keeps that instance.
		Level1CanvasController level = Object.FindObjectOfType<Level1CanvasController>();
		checker.OnProgress.AddListener(f => level.SetPaintProgressBar(f));
	}

	static RenderTexturePainter Painter(Transform parent, string name, string area)
	{
		SpriteRenderer sr = Build.SpriteAt(name, parent, 0, 0, "Level1/Model/" + area);
		sr.enabled = false;
		return sr.gameObject.AddComponent<RenderTexturePainter>();
	}
}
