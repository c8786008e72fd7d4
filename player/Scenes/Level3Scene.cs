/*
 * Builds the third level's stage scene, registered under the name "SceneLevel3". Four changeable
 * parts (backdrop, lighting, the pair of sound boxes and the floor) share one particle object. The
 * sidebar tap handlers go to Level2Scene.Stage, which returns one mission object per part. The
 * music part has an extra locked item. Each part's change-done event then ticks off its mark and
 * that part's mission.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Level 3, stage design: the stage's backdrop, lighting and two sound boxes (world sprites) and its floor (two
/// canvas images, the new one filling over the old); music, backdrop, floor, sound-box and lighting lists.
/// </summary>
public static class Level3Scene
{
	public static void Register()
	{
		EngineLoop.RegisterScene("SceneLevel3", Level3);
	}

	static void Level3()
	{
		Build.Camera();
		RectTransform canvas = Build.Canvas("Level3Canvas");
		SceneLevel3Manager manager = Common.Manager<SceneLevel3Manager>("SceneLevel3Manager", canvas);

		// The stage root has no parent, so it lives in world space, apart from the canvas.
		Transform stage = Build.Go("Stage", null).transform;
		GameObject particle = Build.Go("ParticleChange", stage, typeof(ParticleSystem));
		BaseSpriteUpdateTool backdrop = Sprite("Backdrop", stage, 0, 1, particle);
		BaseSpriteUpdateTool lighting = Sprite("Lighting", stage, 0, 3.5f, particle);
		ToolSoundbox soundbox = Build.Add<ToolSoundbox>("Soundboxes", stage);
		soundbox._formatLeft = "Level3/Soundbox/left/{0}.png";
		soundbox._formatRight = "Level3/Soundbox/right/{0}.png";
		// The two boxes mirror each other at x -2.9 and 2.9 and both start on image 0 of their own
		// folder.
		soundbox._targetLeft = Build.SpriteAt("Left", soundbox.transform, -2.9f, -1, "Level3/Soundbox/left/0");
		soundbox._targetRight = Build.SpriteAt("Right", soundbox.transform, 2.9f, -1, "Level3/Soundbox/right/0");
		soundbox._particleChange = particle;
		ToolFloor floor = Build.Add<ToolFloor>("Floor", canvas);
		floor._formatImage = "Level3/Floor/{0}.png";
		// Bottom and top share one rect (0, -250, 768 by 300). The bottom starts on image 0, and
		// the top starts empty and disabled.
		floor._targetBottom = Build.Image(Build.Rect("FloorBottom", floor.transform, 0, -250, 768, 300, "Level3/Floor/0"));
		floor._targetTop = Build.Image(Build.Rect("FloorTop", floor.transform, 0, -250, 768, 300, ""));
		floor._targetTop.enabled = false;
		floor._particleChange = particle;

		Level3CanvasController ui = manager._canvasController = Common.Canvas<Level3CanvasController>(canvas, manager, false);
		string[] parts = { "Music", "Backdrop", "Floor", "Soundbox", "Lighting" };
		UnityAction<int>[] clicks = { null, backdrop.OnClickSidebarItem, floor.OnClickSidebarItem, soundbox.OnClickSidebarItem, lighting.OnClickSidebarItem };
		// Declared before the call so the lambdas below capture the variable. By the time a tap
		// runs them, tools holds the returned missions.
		GameObject[] tools = null;
		tools = Level2Scene.Stage(canvas, ui, manager, "Level3", "Level3/Icon/", parts,
			new UnityAction[] { ui.ShowBarMusic, ui.ShowBarBackdrop, ui.ShowBarFloor, ui.ShowBarSoundbox, ui.ShowBarLighting },
			(p, i) => p == 0 ? (i == 0 || i == 6 ? null : () => { ui.ChangeMusic(i); ui._missionController.MissionDone(tools[0]); })
				: i > 2 ? null : () => clicks[p](i),
			ui.ShowToolBenchAndCheckDone, ui.OnClickNext);
		ui.OnAllDone.AddListener(manager.OnClickToNextScene);

		// The last song is sold with the full unlock: its item is a tool whose tap, while locked, asks the store.
		RectTransform song = Build.Rect("Item6", canvas.Find("Sidebar/BarMusic"), 0, -270, 100, 100, "");
		Build.Image(song).raycastTarget = true;
		song.gameObject.AddComponent<ResPreloadKit>()._asset = new ResManager.Asset("Level3/Icon/music/6.png");
		song.gameObject.AddComponent<UGUIDrag>();
		BaseTool songTool = song.gameObject.AddComponent<BaseTool>();
		songTool._imageDefault = Build.Image(song);
		songTool.OnToolClick.AddListener(() => { ui.ChangeMusic(6); ui._missionController.MissionDone(tools[0]); });
		LockItemKit kit = song.gameObject.AddComponent<LockItemKit>();
		kit._isLock = true;
		kit._lockIcon = Build.Rect("Lock", song, 35, 35, 40, 40, "UI/lock").gameObject;

		CallbackType.UnityEventI[] done = { null, backdrop.OnTriggerChangeDone, floor.OnTriggerChangeDone, soundbox.OnTriggerChangeDone, lighting.OnTriggerChangeDone };
		UnityAction<int>[] marks = { null, ui.MarkDownBackdrop, ui.MarkDownFloor, ui.MarkDownSoundbox, ui.MarkDownLighting };
		// Starts at 1 because music has no done event or mark; its mission is ticked in the tap
		// handler above.
		for (int p = 1; p < parts.Length; p++)
		{
			// A fresh local for each pass. Capturing p instead would read 5 at call time and index
			// past the array.
			GameObject task = tools[p];
			done[p].AddListener(marks[p]);
			done[p].AddListener(i => ui._missionController.MissionDone(task));
		}
	}

	/// <summary>A stage sprite changed by the sidebar: Level3/NAME/index.png.</summary>
	static BaseSpriteUpdateTool Sprite(string name, Transform stage, float x, float y, GameObject particle)
	{
		SpriteRenderer target = Build.SpriteAt(name, stage, x, y, "Level3/" + name + "/0");
		BaseSpriteUpdateTool tool = target.gameObject.AddComponent<BaseSpriteUpdateTool>();
		tool._target = target;
		tool._formatImage = "Level3/" + name + "/{0}.png";
		tool._particleChange = particle;
		return tool;
	}
}
