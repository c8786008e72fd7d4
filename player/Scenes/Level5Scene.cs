using DragonBones;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Level 5, the doctor: the dancer in the view with the tools' targets (wounds, forehead, top of the head,
/// x-ray, chest, arm) and their tip beside the model parent; the bench of six tools on two pages; the moving
/// images of the thermometer, ice bag, x-ray, heart phone and syringe; the bone popup and the models.
/// The targets sit in the scene, not in the model prefabs: the handlers hold them, and no code hands a
/// model copy's colliders to the handlers at run time.
/// </summary>
public static class Level5Scene
{
	const string Art = "Level5/UI/";
	const string Snd = "Level5/Sound/";

	public static void Register()
	{
		EngineLoop.RegisterScene("SceneLevel5", Scene);
		Resources.RegisterPrefab("Level5/Model/Ballet", () => Model("Ballet"));
		Resources.RegisterPrefab("Level5/Model/Hiphop", () => Model("Hiphop"));
		Resources.RegisterPrefab("Level5/Level5BoneCanvas", BonePopup);
	}

	static GameObject Model(string name)
	{
		UnityArmatureComponent model = Build.Add<UnityArmatureComponent>(name, null);
		foreach (string anim in new[] { "huxi", "cotton", "thermometer", "icebag", "happy", "syringes" })
		{
			model.AddAnimation(anim, 2f);
		}
		Transform slots = Build.Go("Slots", model.transform).transform;
		foreach (string slot in new[] { "hot", "hurt_1", "hurt_2", "hurt_3" })
		{
			Build.Go(slot, slots, typeof(MeshRenderer));
		}
		return model.gameObject;
	}

	static GameObject BonePopup()
	{
		RectTransform popup;
		Level5BoneController bone = Common.Popup<Level5BoneController>("Level5BoneCanvas", out popup);
		Common.YesNo(popup, bone.OnClickYes, bone.OnClickNo);
		return bone.gameObject;
	}

	static void Scene()
	{
		Build.Camera();
		RectTransform canvas = Build.Canvas("Level5Canvas");
		SceneLevel5Manager manager = Common.Manager<SceneLevel5Manager>("SceneLevel5Manager", canvas);
		Level5CanvasController ui = manager._canvasController = Common.Canvas<Level5CanvasController>(canvas, manager);
		Common.MapButton(manager, ui, canvas);
		ui._btnNext.transform.localPosition = new Vector3(300, -180, 0);

		MissionController mission = ui._missionController = canvas.gameObject.AddComponent<MissionController>();
		mission._totalMissionCount = 6;
		mission._progress = Build.Image(Build.Rect("Progress", canvas, 0, 470, 400, 30, "UI/progress"));
		mission._progress.fillAmount = 0;

		// The view (world): the model parent and, in the model's frame, the targets and the tip.
		Level5ViewController view = ui._viewController = Build.Add<Level5ViewController>("Level5View", null);
		view.transform.localPosition = new Vector3(0, -1.5f, 0);
		view._canvasController = ui;
		view._view = Build.Go("View", view.transform).transform;
		view._modelParent = Build.Go("Models", view._view).transform;
		view._bone = Build.Add<UnityArmatureComponent>("Bone", view.transform);
		view._bone.transform.localPosition = new Vector3(1.84f, 1.53f, 0);
		view._bone.AddAnimation("ballet", 2f);
		view._bone.AddAnimation("hiphop", 2f);
		view._iceBagEffect = Build.Clip(Snd + "icebag");
		view._doneHeatParticle = Build.Add<Particle2DSystem>("DoneHeat", view._view);
		view._doneIceBagParticle = Build.Add<Particle2DSystem>("DoneIceBag", view._view);
		view._doneXRayParticle = Build.Add<Particle2DSystem>("DoneXRay", view._view);
		view._doneHeartParticle = Build.Add<Particle2DSystem>("DoneHeart", view._view);
		view._doneInjectParticle = Build.Add<Particle2DSystem>("DoneInject", view._view);
		Transform targets = Build.Go("Targets", view._view).transform;
		targets.localPosition = new Vector3(-4.3f, -2.5f, 0);
		SpriteRenderer tip = Build.SpriteAt("Tip", targets, 0, 0, Art + "tip");
		tip.enabled = false;

		// The bench: a full-screen frame so that the tools' anchored positions are canvas positions on page one.
		RectTransform bench = Build.Rect("Bench", canvas, 0, 0, Screen.width, Screen.height);
		Build.Rect("Bar", bench, 0, -330, 768, 150, Art + "bench");
		ui._benchTool = Build.Rect("Tools", bench);
		ui._btnBenchLeft = Build.Button("BtnLeft", bench, -350, -330, 60, 120, Art + "btn_left", ui.OnClickBenchLeft).gameObject;
		ui._btnBenchRight = Build.Button("BtnRight", bench, 350, -330, 60, 120, Art + "btn_right", ui.OnClickBenchRight).gameObject;
		BenchController benchController = ui._benchController = bench.gameObject.AddComponent<BenchController>();
		benchController._bench = bench;

		// The wounds: rubbed with the cotton.
		ToolScar scar = Tool<ToolScar>(ui, 0, "ToolScar", view.FocusScar);
		scar._tip = tip.transform;
		scar._arrayTarget = new GameObject[3];
		scar._arrayTargetCollider = new Collider2D[3];
		float[] wounds = { 3.4f, 6.6f, 5.2f, 6.3f, 3.3f, 5.3f };
		for (int i = 0; i < 3; i++)
		{
			scar._arrayTargetCollider[i] = Target(targets, "Wound" + (i + 1), wounds[i * 2], wounds[i * 2 + 1], 0.8f);
			scar._arrayTarget[i] = scar._arrayTargetCollider[i].gameObject;
		}
		scar._targetDoneSound = Build.Clip(Snd + "scar_done");
		scar._hurtVO = Build.Clip(Snd + "hurt");
		scar.GetComponent<CollisionTriggerTool>().OnToolStart.AddListener(scar.UpdateTipPos);
		scar.OnAreaTriggerCallback.AddListener(scar.StopTip);
		scar.OnPlayHurtAnim.AddListener(view.JustPlayPainfulAnim);
		scar.OnDoneOne.AddListener(view.DoneScar);
		scar.OnDoneOne.AddListener(i => view.PlayScarAnim());
		Done(scar.OnDone, mission, scar, view.BackToNormal);

		// The thermometer on the forehead.
		ToolHeat heat = Tool<ToolHeat>(ui, 1, "ToolHeat", view.FocusForehead);
		heat._tip = tip.transform;
		heat._arrayTargetCollider = new[] { Target(targets, "Forehead", 4.37f, 7.19f) };
		heat._heat = Moving(canvas, "Heat", 60, 200, false);
		heat._animSound = Build.Clip(Snd + "thermometer");
		Wire(heat, heat.UpdateTipPos, heat.OnRelaseTool, heat.StopTip, heat.OnDone, heat.OnNotDone, view.PlayHeatAnim, mission, view);

		// The ice bag on the top of the forehead.
		ToolIce ice = Tool<ToolIce>(ui, 2, "ToolIce", view.FocusForehead);
		ice._tip = tip.transform;
		ice._arrayTargetCollider = new[] { Target(targets, "ForeheadTop", 4.13f, 8.31f) };
		ice._iceBag = Moving(canvas, "IceBag", 160, 120, false);
		ice._triggerVO = Build.Clip(Snd + "ice_vo");
		Wire(ice, ice.UpdateTipPos, ice.OnRelaseTool, ice.StopTip, ice.OnDone, ice.OnNotDone, view.PlayIceBagAnim, mission, view);

		// The x-ray on the chest, then the bone popup; after a "no" its target takes it again.
		ToolXRay xray = Tool<ToolXRay>(ui, 3, "ToolXRay", view.FocusBone);
		xray._tip = tip.transform;
		BoxCollider2D xrayTarget = Target(targets, "XRay", 6.33f, 4.01f);
		xray._arrayTargetCollider = new[] { xrayTarget };
		xray._dragTarget = (RectTransform)xray.transform;
		xray._xray = Moving(canvas, "XRay", 200, 260, true);
		xray._triggerVO = Build.Clip(Snd + "xray_vo");
		xray.GetComponent<CollisionTriggerTool>().OnToolStart.AddListener(() => xray.SetToolPickup(true));
		xray.OnNotDone.AddListener(() => xrayTarget.enabled = true);
		Wire(xray, xray.UpdateTipPos, xray.OnRelaseTool, xray.StopTip, xray.OnDone, xray.OnNotDone, view.PlayXRayAnim, mission, view);

		// The heart phone on the chest, with its cable and the heart-rate animation.
		ToolHeart heart = Tool<ToolHeart>(ui, 4, "ToolHeart", view.FocusHeart);
		heart._tip = tip.transform;
		heart._arrayTargetCollider = new[] { Target(targets, "Heart", 4.26f, 5.79f) };
		heart._heartPhone = Moving(canvas, "HeartPhone", 160, 240, false);
		heart._heartRateAnim = Build.Add<UnityArmatureComponent>("HeartRate", heart._heartPhone);
		heart._heartRateAnim.AddAnimation("newAnimation", 2f);
		heart._heartRateAnim.gameObject.SetActive(false);
		heart._tail = Build.Rect("Tail", heart.transform, 0, -1098, 16, 2000, Art + "tail");
		heart._triggerVO = Build.Clip(Snd + "heart_vo");
		heart._heartBeatEffect = Build.Clip(Snd + "heartbeat");
		CollisionTriggerTool heartTool = heart.GetComponent<CollisionTriggerTool>();
		heartTool.OnToolStart.AddListener(() => heart.SetShowTail(false));
		heartTool.OnToolEnd.AddListener(() => heart.SetShowTail(true));
		Wire(heart, heart.UpdateTipPos, heart.OnRelaseTool, heart.StopTip, heart.OnDone, heart.OnNotDone, view.PlayHeartAnim, mission, view);

		// The syringe on the arm: three taps empty it; its target takes it again once it is empty.
		ToolInject inject = Tool<ToolInject>(ui, 5, "ToolInject", view.FocusArm);
		inject._tip = tip.transform;
		BoxCollider2D arm = Target(targets, "Arm", 5.22f, 6.08f);
		inject._arrayTargetCollider = new[] { arm };
		inject._injecter = Moving(canvas, "Injecter", 100, 260, true);
		inject._injecter.gameObject.AddComponent<Button>().onClick.AddListener(inject.OnClickInject);
		inject._liquid = Build.Image(Build.Rect("Liquid", inject._injecter, 0, 0, 60, 160, Art + "liquid"));
		inject._injectHandle = Build.Rect("Handle", inject._injecter, 0, 86, 80, 40, Art + "handle");
		inject._tipFinger = Build.Rect("Finger", inject._injecter, 46, 99, 80, 80, Art + "finger");
		inject._tipFinger.gameObject.SetActive(false);
		inject._triggerVO = Build.Clip(Snd + "inject_vo");
		inject.OnInjectOne.AddListener(view.JustPlayPainfulAnim);
		inject.OnDone.AddListener(() => arm.enabled = true);
		Wire(inject, inject.UpdateTipPos, inject.OnRelaseTool, inject.StopTip, inject.OnDone, inject.OnNotDone, view.InjectToNormal, mission, view);

		ui._arrayMissionObj = new[] { scar.gameObject, heat.gameObject, ice.gameObject, xray.gameObject, heart.gameObject, inject.gameObject };
		benchController._arrayTool = new[] { (RectTransform)scar.transform, (RectTransform)heat.transform, (RectTransform)ice.transform,
			(RectTransform)xray.transform, (RectTransform)heart.transform, (RectTransform)inject.transform };
		ui._btnNext.transform.SetAsLastSibling();
	}

	/// <summary>A bench tool: its image is the drag target, with the trigger collider, the order lock and its handler.</summary>
	static T Tool<T>(Level5CanvasController ui, int index, string name, UnityAction focus) where T : CollisionTriggerHandler
	{
		RectTransform rt = Build.Rect(name, ui._benchTool, -240 + 160 * index, -330, 120, 120, Art + name.ToLower());
		Build.Image(rt).raycastTarget = true;
		rt.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
		rt.gameObject.AddComponent<UGUIDrag>();
		rt.gameObject.AddComponent<LockItemKit>();
		CollisionTriggerTool tool = rt.gameObject.AddComponent<CollisionTriggerTool>();
		T handler = rt.gameObject.AddComponent<T>();
		tool._handler = handler;
		tool.OnToolStart.AddListener(focus);
		return handler;
	}

	static BoxCollider2D Target(Transform targets, string name, float x, float y, float size = 1.2f)
	{
		BoxCollider2D box = Build.Add<BoxCollider2D>(name, targets);
		box.transform.localPosition = new Vector3(x, y, 0);
		box.size = new Vector2(size, size);
		return box;
	}

	/// <summary>A tool's moving image, parked off the screen (or hidden where the tool shows it).</summary>
	static RectTransform Moving(RectTransform canvas, string name, float w, float h, bool parked)
	{
		RectTransform rt = Build.Rect(name, canvas, parked ? 2000 : 0, parked ? 2000 : 0, w, h, Art + name.ToLower());
		Build.Image(rt).enabled = parked;
		return rt;
	}

	static void Done(UnityEvent onDone, MissionController mission, Component tool, UnityAction anim)
	{
		onDone.AddListener(() => mission.MissionDone(tool.gameObject));
		onDone.AddListener(anim);
	}

	/// <summary>The drop tools: tip on pick-up, release check, tip off on the target, done and not done.</summary>
	static void Wire(CollisionTriggerHandler handler, UnityAction tipPos, UnityAction release, UnityAction stopTip,
		UnityEvent onDone, UnityEvent onNotDone, UnityAction anim, MissionController mission, Level5ViewController view)
	{
		CollisionTriggerTool tool = handler.GetComponent<CollisionTriggerTool>();
		tool.OnToolStart.AddListener(tipPos);
		tool.OnToolEnd.AddListener(release);
		handler.OnAreaTriggerCallback.AddListener(stopTip);
		Done(onDone, mission, handler, anim);
		onNotDone.AddListener(view.BackToNormal);
	}
}
