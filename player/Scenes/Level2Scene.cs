/*
 * Builds level 2 as a scene file would hold it. Stage builds the canvas parts that levels 2 and 3
 * share and returns the bench tools, which are also the tasks. Each bench tool opens its part's
 * sidebar list and zooms the view to that part. Each list item picks a cloth, and the matching
 * ToolChangeCloth then marks the choice on the view, plays the change animation, handles the first
 * voice line and completes that tool's task. Stage sets the controller's fields by name, so it
 * works with any GameUICanvas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Level 2, dress-up: the dancer in a view that zooms to the part being changed, five cloth tools; and the canvas
/// that levels 2 and 3 share (progress bar, bench, sidebar, Next).
/// </summary>
public static class Level2Scene
{
	public static void Register()
	{
		EngineLoop.RegisterScene("SceneLevel2", Level2);
	}

	static void Level2()
	{
		Build.Camera();
		RectTransform canvas = Build.Canvas("Level2Canvas");
		SceneLevel2Manager manager = Common.Manager<SceneLevel2Manager>("SceneLevel2Manager", canvas);
		// next is false; Stage adds BtnNext at the top right, wired to ui.OnClickNext.
		Level2CanvasController ui = manager._canvasController = Common.Canvas<Level2CanvasController>(canvas, manager, false);
		ui._allDoneVO = Build.Clip("Sound/VO/level2_done");

		// The view sits at the scene root, apart from the canvas, and the model's parent is one
		// unit below the view's origin.
		Level2ViewController view = ui._viewController = Build.Add<Level2ViewController>("Level2View", null);
		view._view = Build.Go("View", null).transform;
		view._modelParent = Build.Go("ModelParent", view._view).transform;
		view._modelParent.localPosition = new Vector3(0, -1, 0);
		GameObject particle = Build.Go("ParticleChange", view._view, typeof(ParticleSystem));

		string[] parts = { "Top", "Bottom", "Headwear", "Shoe", "Bracelet" };
		ToolChangeCloth[] cloths = new ToolChangeCloth[parts.Length];
		for (int p = 0; p < parts.Length; p++)
		{
			cloths[p] = Build.Add<ToolChangeCloth>("Tool" + parts[p], view.transform);
			cloths[p]._particleChange = particle;
			// Random voice lines are off; each change calls ManualHandleFirstVO instead.
			cloths[p]._isAutoPlayRandomVO = false;
		}
		view._toolTop = cloths[0];
		view._toolBottom = cloths[1];
		view._toolHeadwear = cloths[2];
		view._toolShoe = cloths[3];
		view._toolBracelet = cloths[4];

		UnityAction[] open = {
			() => { ui.ShowBarTop(); view.FocusTop(); }, () => { ui.ShowBarBottom(); view.FocusBottom(); },
			() => { ui.ShowBarHeadwear(); view.FocusHeadwear(); }, () => { ui.ShowBarShoe(); view.FocusShoe(); },
			() => { ui.ShowBarBracelet(); view.FocusBracelet(); } };
		// pick offers only items 0 to 2 of each part. Later indexes return null, so Stage makes no
		// button for them.
		GameObject[] tools = Stage(canvas, ui, manager, "Level2", "Level2/{0}/Icon/", parts, open,
			(p, i) => i > 2 ? null : () => cloths[p].OnClickSidebarItem(i),
			() => { ui.ShowToolBenchAndCheckDone(); view.FocusView(); }, ui.OnClickNext);
		ui.OnAllDone.AddListener(manager.OnClickToNextScene);

		UnityAction<int>[] marks = { view.MarkDownTopIndex, view.MarkDownBottomIndex, view.MarkDownHeadwearIndex, view.MarkDownShoeIndex, view.MarkDownBraceletIndex };
		for (int p = 0; p < parts.Length; p++)
		{
			// task is copied on each pass because the lambdas would otherwise share the loop
			// variable p, which ends at 5. marks[p] is read at once.
			GameObject task = tools[p];
			cloths[p].OnTriggerChangeDone.AddListener(marks[p]);
			cloths[p].OnTriggerChangeDone.AddListener(i => view.ShowChangeAnim());
			cloths[p].OnTriggerChangeDone.AddListener(i => ui.ManualHandleFirstVO());
			cloths[p].OnTriggerChangeDone.AddListener(i => ui._missionController.MissionDone(task));
		}
	}

	/// <summary>
	/// The canvas of the two stage levels: the mission's progress bar; the bench, one tool a part (its icon dimmed
	/// while locked in order) whose tap runs open[part]; the sidebar, one list a part whose items (icons preloaded
	/// from iconPrefix + part/item.png) run pick(part, item) when not null, and its close button; Next. The
	/// controller's fields are set by name, as a scene file's serialized fields. Returns the bench tools (the tasks).
	/// </summary>
	internal static GameObject[] Stage(RectTransform canvas, GameUICanvas ui, GameSceneManager manager, string level, string iconPrefix,
		string[] parts, UnityAction[] open, Func<int, int, UnityAction> pick, UnityAction close, UnityAction next)
	{
		// Adds the map button and sets ui._arrayUIBtn, replacing the empty array from
		// Common.Canvas.
		Common.MapButton(manager, ui, canvas);
		MissionController mission = Build.Add<MissionController>("Mission", canvas);
		mission._progress = Build.Image(Build.Rect("Progress", canvas, 0, 450, 400, 40, "UI/progress"));
		mission._progress.fillAmount = 0;
		// One task per part.
		mission._totalMissionCount = parts.Length;

		RectTransform bench = Build.Rect("Bench", canvas, 0, -330, 740, 150);
		RectTransform bar = Build.Rect("Sidebar", canvas, 314, 0, 140, 900);
		Build.Button("BtnClose", bar, 0, -400, 90, 90, "UI/btn_close", close);
		GameObject[] tools = new GameObject[parts.Length];
		RectTransform[] toolRects = new RectTransform[parts.Length];
		RectTransform[] lists = new RectTransform[parts.Length];
		List<ResPreloadKit> kits = new List<ResPreloadKit>();
		for (int p = 0; p < parts.Length; p++)
		{
			string part = parts[p].ToLower();
			// With five parts the tools sit at x -280, -140, 0, 140 and 280, and a tap runs
			// open[p].
			toolRects[p] = Build.Button("Tool" + parts[p], bench, 140 * p - 280, 0, 120, 120, "", open[p]);
			Build.Rect("Icon", toolRects[p], 0, 0, 100, 100, level + "/Tool/" + part);
			toolRects[p].gameObject.AddComponent<LockItemKit>();
			tools[p] = toolRects[p].gameObject;
			lists[p] = Build.Rect("Bar" + parts[p], bar);
			// Builds names such as _barItemTop, which must match a public field of the
			// controller's own type.
			Set(ui, "_barItem" + parts[p], lists[p]);
			// y drops by 110 before each button, so only items that get a button take a place.
			// Items 0 to 2 sit at 280, 170 and 60; a seventh item would reach -380, just above the
			// close button at -400.
			for (int i = 0, y = 390; i <= 6; i++)
			{
				UnityAction action = pick(p, i);
				if (action != null)
				{
					ResPreloadKit kit = Build.Button("Item" + i, lists[p], 0, y -= 110, 100, 100, "", action).gameObject.AddComponent<ResPreloadKit>();
					// For level 2 this gives Level2/{0}/Icon/top/1.png, with the {0} kept in the
					// path as given.
					kit._asset = new ResManager.Asset(iconPrefix + part + "/" + i + ".png");
					kits.Add(kit);
				}
			}
		}
		BenchController benchController = bench.gameObject.AddComponent<BenchController>();
		benchController._bench = bench;
		benchController._arrayTool = toolRects;
		SidebarController sidebar = bar.gameObject.AddComponent<SidebarController>();
		sidebar._bar = bar;
		sidebar._arrayBarItem = lists;
		manager._preloadManager = canvas.gameObject.AddComponent<ResPreloadManager>();
		ui._btnNext = Build.Button("BtnNext", canvas, 310, 440, 120, 120, "UI/btn_next", next).gameObject;

		Set(ui, "_missionController", mission);
		Set(ui, "_arrayMissionObj", tools);
		Set(ui, "_benchController", benchController);
		Set(ui, "_sidebarController", sidebar);
		Set(ui, "_arrayToolPreloadKit", kits.ToArray());
		return tools;
	}

	static void Set(object target, string field, object value)
	{
		// GetField finds public instance fields of the runtime type. When no field has that name,
		// nothing is set and no error is raised.
		System.Reflection.FieldInfo info = target.GetType().GetField(field);
		if (info != null)
		{
			info.SetValue(target, value);
		}
	}
}
